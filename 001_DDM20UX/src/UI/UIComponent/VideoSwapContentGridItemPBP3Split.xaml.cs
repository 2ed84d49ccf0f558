/*
 * Draws one pane of a three-way split video layout, with a normal border, a focus border and four
 * edge buttons. It gets its sizes and the current selection from its owner by raising onDelegate
 * with a MessageObject job and casting the returned object. On load and on every render-size
 * change it reapplies sizes and the input name label. On load it also asks which pane is selected
 * and shows the focus or normal look. Clicking the pane or an edge button sends a job back to the
 * owner carrying this pane's index.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.Utility;
using ModernWpf.Controls;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace DDM2._0_UX.UI.UIComponent
{
    public partial class VideoSwapContentGridItemPBP3Split : UserControl
    {
        /// <summary>
        /// The handler's return value is the answer to the job, and each caller casts it to the
        /// type it expects. Every call site invokes onDelegate directly, so a handler must be
        /// attached before the control loads or renders, or the call throws NullReferenceException.
        /// </summary>
        internal delegate object onDelegateHandler(MessageObject mo);
        internal event onDelegateHandler onDelegate;

        /// <summary>
        /// Flags in the order left, up, right, down (indices 0 to 3); true shows that edge's button
        /// on focus, and entries past index 3 are ignored. The array must be set before load, since
        /// Grid_GotFocus reads its Length.
        /// </summary>
        public bool[] edges;

        private PIPPBPStructure ps { get; set; }
        public int index { get; set; }
        /// <summary>
        /// Indexed by index, so it needs at least index + 1 entries.
        /// </summary>
        private int[] inputIds { get; set; }

        /// <summary>
        /// Fetched again on every init call, so sizes follow the owner's current values.
        /// </summary>
        private VideoSwapContentViewParams vp;

        public VideoSwapContentGridItemPBP3Split(PIPPBPStructure ps, int index, int[] inputIds)
        {
            this.ps = ps;
            this.index = index;
            this.inputIds = inputIds;

            InitializeComponent();
        }

        /// <summary>
        /// Reapplies borders, font and button sizes each time the control is resized.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            init();
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            init();
            MessageObject mo;
            mo = new MessageObject();
            mo.job = TargetJob.GetVideoSwapState;
            // Unboxes the reply as an int, which is compared with this pane's index; for example,
            // a reply of 1 on the pane with index 1 shows the focus look.
            int ret = (int)onDelegate(mo);
            if (ret == index)
            {
                this.Grid_GotFocus();
            }
            else
            {
                this.Grid_LostFocus();
            }
        }

        private void init()
        {
            this.initUIComponent();
        }

        private void initUIComponent()
        {
            MessageObject mo = new MessageObject();
            mo.job = TargetJob.GetVideoSwapContentViewParams;
            vp = (VideoSwapContentViewParams)onDelegate(mo);

            this.initLayoutParams();
            // The label is set only when the default name table has this input id; otherwise it
            // keeps its earlier text.
            if (InputSelectStructure.InputSelectNameDefault.ContainsKey(inputIds[index]))
            {
                tbInputName.Text = InputSelectStructure.GetInputSourceNameDefault(null)[inputIds[index]];
            }
        }

        private void initLayoutParams()
        {
            borderLeft.BorderThickness = new Thickness(vp.borderVWidth, 0, 0, 0);
            borderUp.BorderThickness = new Thickness(0, vp.borderHWidth, 0, 0);
            borderRight.BorderThickness = new Thickness(0, 0, vp.borderVWidth, 0);
            borderDown.BorderThickness = new Thickness(0, 0, 0, vp.borderHWidth);

            borderLeftFocus.BorderThickness = new Thickness(vp.borderFocusVWidth, 0, 0, 0);
            borderUpFocus.BorderThickness = new Thickness(0, vp.borderFocusHWidth, 0, 0);
            borderRightFocus.BorderThickness = new Thickness(0, 0, vp.borderFocusVWidth, 0);
            borderDownFocus.BorderThickness = new Thickness(0, 0, 0, vp.borderFocusHWidth);

            tbInputName.FontSize = vp.fontSize;

            // Left and right buttons get imgWidth by imgHeight, while up and down swap the two, so
            // 10 by 30 on the left becomes 30 by 10 on top.
            this.imgLeft.Width = vp.imgWidth;
            this.imgLeft.Height = vp.imgHeight;
            this.imgUp.Width = vp.imgHeight;
            this.imgUp.Height = vp.imgWidth;
            this.imgRight.Width = vp.imgWidth;
            this.imgRight.Height = vp.imgHeight;
            this.imgDown.Width = vp.imgHeight;
            this.imgDown.Height = vp.imgWidth;
            // Each margin is on the outer side only, moving the button in from its own edge.
            this.imgLeft.Margin = new Thickness(vp.imgMarginLeftRight, 0, 0, 0);
            this.imgUp.Margin = new Thickness(0, vp.imgMarginTopBottom, 0, 0);
            this.imgRight.Margin = new Thickness(0, 0, vp.imgMarginLeftRight, 0);
            this.imgDown.Margin = new Thickness(0, 0, 0, vp.imgMarginTopBottom);
        }

        /// <summary>
        /// Only shows buttons whose flag is true; the others keep their current visibility, which
        /// Grid_LostFocus sets to Hidden.
        /// </summary>
        private void Grid_GotFocus()
        {
            for (int i = 0; i < edges.Length; i++)
            {
                if (edges[i])
                {
                    switch (i)
                    {
                        case 0:
                            this.imgLeft.Visibility = Visibility.Visible;
                            break;
                        case 1:
                            this.imgUp.Visibility = Visibility.Visible;
                            break;
                        case 2:
                            this.imgRight.Visibility = Visibility.Visible;
                            break;
                        case 3:
                            this.imgDown.Visibility = Visibility.Visible;
                            break;
                    }
                }
            }
            this.borderGroup.Visibility = Visibility.Hidden;
            this.borderGroupFocus.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hides all four buttons whatever edges holds, and switches back to the normal border. It
        /// is internal, so code outside this class can call it.
        /// </summary>
        internal void Grid_LostFocus()
        {
            this.imgLeft.Visibility = Visibility.Hidden;
            this.imgUp.Visibility = Visibility.Hidden;
            this.imgRight.Visibility = Visibility.Hidden;
            this.imgDown.Visibility = Visibility.Hidden;
            this.borderGroup.Visibility = Visibility.Visible;
            this.borderGroupFocus.Visibility = Visibility.Hidden;
        }

        private void UserControl_click(object sender, RoutedEventArgs e)
        {
            // Marks the routed event handled so it does not bubble up to parent elements.
            e.Handled = true;
            this.Grid_GotFocus();
            MessageObject mo = new MessageObject();
            mo.job = TargetJob.SetVideoSwapView;
            // param1 is this pane's index, param2 the input id it shows, and obj this control.
            mo.param1 = index;
            mo.param2 = inputIds[index];
            mo.obj = this;
            onDelegate(mo);
        }

        private void img_Click(object? sender, RoutedEventArgs e)
        {
            // Also returns when sender is null, before the event is marked handled.
            if (sender == null)
                return;

            e.Handled = true;
            MessageObject mo = new MessageObject();
            mo.job = TargetJob.SetVideoSwapState;
            mo.param1 = index;
            mo.obj = this;

            Button? img = sender as Button;
            // The button's Name picks the direction, then ps.mode picks the pane number 0 to 2 put
            // in param2; for example, imgLeft with mode 49 gives 0, and imgUp with mode 51 also
            // gives 0. Each direction lists three mode values, and any other mode leaves param2
            // unassigned here. A sender that is not a Button gives a null name, no case matches,
            // and the job is still sent.
            switch (img?.Name)
            {
                case "imgLeft":
                    switch (ps.mode)
                    {
                        case 49:
                            mo.param2 = 0;
                            break;
                        case 53:
                            mo.param2 = 1;
                            break;
                        case 51:
                            mo.param2 = 2;
                            break;
                    }
                    break;
                case "imgUp":
                    switch (ps.mode)
                    {
                        case 49:
                            mo.param2 = 1;
                            break;
                        case 50:
                            mo.param2 = 2;
                            break;
                        case 51:
                            mo.param2 = 0;
                            break;
                    }
                    break;
                case "imgRight":
                    switch (ps.mode)
                    {
                        case 50:
                            mo.param2 = 0;
                            break;
                        case 51:
                            mo.param2 = 1;
                            break;
                        case 53:
                            mo.param2 = 2;
                            break;
                    }
                    break;
                case "imgDown":
                    switch (ps.mode)
                    {
                        case 49:
                            mo.param2 = 2;
                            break;
                        case 50:
                            mo.param2 = 1;
                            break;
                        case 53:
                            mo.param2 = 0;
                            break;
                    }
                    break;
            }

            // Logs the class and method name, index, button name and both parameters at Debug
            // level before the job is sent.
            Logger.LogLine(LogLevel.Debug, string.Format("{0} {1} index={2}, img?.Name={3}, mo.param1={4}, mo.param2={5}",
                this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod()?.Name, index, img?.Name, mo.param1, mo.param2));
            onDelegate(mo);
        }
    }
}
