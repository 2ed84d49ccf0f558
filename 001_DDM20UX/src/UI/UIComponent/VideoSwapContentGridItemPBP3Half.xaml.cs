/*
 * A WPF user control for one cell of a three-cell video-swap layout: it shows the cell's default
 * input name inside a border and, while focused, a pair of arrows on one side. Like
 * VideoSwapContentGridItem, it reaches the owner only through onDelegate with the same message
 * jobs, reading view params and the focused index and reporting focus changes and moves. Unlike
 * that control, it takes the name from a default table with no monitor lookup, and it picks the
 * arrow side from ps.mode instead of an edges array.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.Utility;
using System.Windows;
using System.Windows.Controls;

namespace DDM2._0_UX.UI.UIComponent
{
    /// <summary>
    /// VideoSwapContentGridItemPBP3Half.xaml 的互動邏輯
    /// </summary>
    public partial class VideoSwapContentGridItemPBP3Half : UserControl
    {
        /// <summary>
        /// Refetched on every init, so layout always uses the owner's latest values.
        /// </summary>
        private VideoSwapContentViewParams vp;

        /// <summary>
        /// The owner returns an object that the caller casts to the type expected for the job.
        /// </summary>
        internal delegate object onDelegateHandler(MessageObject mo);

        /// <summary>
        /// Needs a subscriber before Loaded, a size change or a click, since each invokes it
        /// directly.
        /// </summary>
        internal event onDelegateHandler? onDelegate;

        private PIPPBPStructure ps { get; set; }

        public int index { get; set; }

        /// <summary>
        /// Input ids of all cells; this cell's own id is read as inputIds[index] where needed, so
        /// index must lie inside the array.
        /// </summary>
        private int[] inputIds { get; set; }

        public VideoSwapContentGridItemPBP3Half(PIPPBPStructure ps, int index, int[] inputIds)
        {
            // set private parameters
            this.ps = ps;
            this.index = index;
            this.inputIds = inputIds;

            // init component
            InitializeComponent();
        }

        /// <summary>
        /// Every render size change re-requests the view params and reapplies layout and the name.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            init();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.init();

            // check is current index?
            MessageObject mo0 = new MessageObject();
            mo0.job = TargetJob.VSCGRID_GET_VALUE_OF_CURRENT_INDEX;
            // The owner must return a boxed int for this job.
            int index = (int)onDelegate.Invoke(mo0);
            if (index == this.index)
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
            initUIComponent();
        }

        private void initUIComponent()
        {
            MessageObject mo0 = new MessageObject();
            mo0.job = TargetJob.VSCGRID_VIEW_PARAMS;
            // The owner must return a VideoSwapContentViewParams for this job.
            vp = (VideoSwapContentViewParams)onDelegate.Invoke(mo0);

            initLayoutParams();

            // The name is set only when this cell's id is a key of InputSelectNameDefault;
            // otherwise the text keeps its earlier value.
            if (InputSelectStructure.InputSelectNameDefault.ContainsKey(inputIds[index]))
            {
                tbInputName.Text = InputSelectStructure.GetInputSourceNameDefault(null)[inputIds[index]];
            }
        }

        /// <summary>
        /// Same border scheme as the other grid item; each side has two arrows with identical size
        /// and margin, and up and down arrows take transposed dimensions.
        /// </summary>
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

            // arrowhead
            imgLeft1.Width = vp.imgWidth; imgLeft1.Height = vp.imgHeight;
            imgLeft2.Width = vp.imgWidth; imgLeft2.Height = vp.imgHeight;
            imgUp1.Width = vp.imgHeight; imgUp1.Height = vp.imgWidth;
            imgUp2.Width = vp.imgHeight; imgUp2.Height = vp.imgWidth;
            imgRight1.Width = vp.imgWidth; imgRight1.Height = vp.imgHeight;
            imgRight2.Width = vp.imgWidth; imgRight2.Height = vp.imgHeight;
            imgDown1.Width = vp.imgHeight; imgDown1.Height = vp.imgWidth;
            imgDown2.Width = vp.imgHeight; imgDown2.Height = vp.imgWidth;

            // arrowhead margin
            imgLeft1.Margin = new Thickness(vp.imgMarginLeftRight, 0, 0, 0);
            imgLeft2.Margin = new Thickness(vp.imgMarginLeftRight, 0, 0, 0);
            imgUp1.Margin = new Thickness(0, vp.imgMarginTopBottom, 0, 0);
            imgUp2.Margin = new Thickness(0, vp.imgMarginTopBottom, 0, 0);
            imgRight1.Margin = new Thickness(0, 0, vp.imgMarginLeftRight, 0);
            imgRight2.Margin = new Thickness(0, 0, vp.imgMarginLeftRight, 0);
            imgDown1.Margin = new Thickness(0, 0, 0, vp.imgMarginTopBottom);
            imgDown2.Margin = new Thickness(0, 0, 0, vp.imgMarginTopBottom);
        }

        /// <summary>
        /// ps.mode picks the one side whose two arrows show; for example, mode 51 shows imgDown1
        /// and imgDown2. Any mode other than 49, 50, 51 or 53 shows no arrows but still switches to
        /// the focus border.
        /// </summary>
        private void Grid_GotFocus()
        {
            switch (ps.mode)
            {
                case 49:
                    imgRight1.Visibility = Visibility.Visible;
                    imgRight2.Visibility = Visibility.Visible;
                    break;
                case 50:
                    imgLeft1.Visibility = Visibility.Visible;
                    imgLeft2.Visibility = Visibility.Visible;
                    break;
                case 51:
                    imgDown1.Visibility = Visibility.Visible;
                    imgDown2.Visibility = Visibility.Visible;
                    break;
                case 53:
                    imgUp1.Visibility = Visibility.Visible;
                    imgUp2.Visibility = Visibility.Visible;
                    break;
            }
            borderGroup.Visibility = Visibility.Hidden;
            borderGroupFocus.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hides all eight arrows and restores the plain border; internal, so code outside the
        /// class can call it.
        /// </summary>
        internal void Grid_LostFocus()
        {
            imgLeft1.Visibility = Visibility.Hidden;
            imgLeft2.Visibility = Visibility.Hidden;
            imgUp1.Visibility = Visibility.Hidden;
            imgUp2.Visibility = Visibility.Hidden;
            imgRight1.Visibility = Visibility.Hidden;
            imgRight2.Visibility = Visibility.Hidden;
            imgDown1.Visibility = Visibility.Hidden;
            imgDown2.Visibility = Visibility.Hidden;
            borderGroup.Visibility = Visibility.Visible;
            borderGroupFocus.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Marks the click handled, shows the focused look, and sends the owner the index, the
        /// input id at that index, and itself.
        /// </summary>
        private void UserControl_click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            this.Grid_GotFocus();

            MessageObject mo = new MessageObject();
            mo.job = TargetJob.VSCGRID_VIEW_FOCUS_CHANGED;
            mo.param1 = this.index;
            mo.param2 = this.inputIds[this.index];
            mo.obj = this;

            onDelegate.Invoke(mo);
        }

        /// <summary>
        /// The target in param2 depends only on the button, not on index or mode: imgLeft1, imgUp2,
        /// imgRight2 and imgDown1 give 2, and imgLeft2, imgUp1, imgRight1 and imgDown2 give 1.
        /// </summary>
        private void img_Click(object sender, RoutedEventArgs e)
        {
            if (sender == null) return;
            e.Handled = true;

            MessageObject mo = new MessageObject();
            mo.job = TargetJob.VSCGRID_VIEW_MOVED;
            mo.param1 = this.index;
            mo.obj = this;

            var img = sender as Button;
            // A non-Button sender or an unlisted name leaves param2 unset by this switch.
            switch (img?.Name)
            {
                case "imgLeft1":
                    mo.param2 = 2;
                    break;
                case "imgLeft2":
                    mo.param2 = 1;
                    break;
                case "imgUp1":
                    mo.param2 = 1;
                    break;
                case "imgUp2":
                    mo.param2 = 2;
                    break;
                case "imgRight1":
                    mo.param2 = 1;
                    break;
                case "imgRight2":
                    mo.param2 = 2;
                    break;
                case "imgDown1":
                    mo.param2 = 2;
                    break;
                case "imgDown2":
                    mo.param2 = 1;
                    break;
            }
            // Debug log of the button name and both parameters.
            Logger.LogLine(LogLevel.DEBUG, string.Format("{0} {1} index={2}, img?.Name={3}, mo.param1={4}, mo.param2={5}", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod()?.Name, this.index, img?.Name, mo.param1, mo.param2));
            // Sent even when no case matched.
            onDelegate.Invoke(mo);
        }
    }
}
