/*
 * A WPF user control for one cell of a video-swap grid: it shows the cell's input name inside a
 * border and, while focused, arrow buttons whose clicks name another position. It reaches the rest
 * of the view only through onDelegate, sending MessageObject requests to read the layout
 * parameters and the focused index, and reporting clicks as focus-changed or moved messages that
 * carry its own index. Layout is reapplied on load and on every render size change, and Loaded
 * then picks the focused or unfocused look. The edges array given to the constructor decides which
 * arrows appear when the cell has focus.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.Utility;
using DDMExtension.Utility;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DDM2._0_UX.UI.UIComponent
{
    /// <summary>
    /// VideoSwapContentGridItem.xaml 的互動邏輯
    /// </summary>
    public partial class VideoSwapContentGridItem : UserControl
    {
        /// <summary>
        /// One flag per side, read by Grid_GotFocus as 0 left, 1 up, 2 right, 3 down; a set flag
        /// shows that side's arrow, and two set flags on adjacent sides also show the corner arrow
        /// between them.
        /// </summary>
        private bool[] edges;

        /// <summary>
        /// Refetched from the owner on every init, so initLayoutParams always reads the values
        /// returned by the latest request.
        /// </summary>
        private VideoSwapContentViewParams vp;

        /// <summary>
        /// The owner gets a MessageObject whose job says what is wanted and returns an object that
        /// the caller casts to the type expected for that job; notification jobs ignore the return
        /// value.
        /// </summary>
        internal delegate object onDelegateHandler(MessageObject mo);

        /// <summary>
        /// Needs a subscriber before Loaded, a size change or a click, since each of these invokes
        /// it directly.
        /// </summary>
        internal event onDelegateHandler? onDelegate;

        private PIPPBPStructure ps { get; set; }

        public int index { get; set; }

        private int inputId { get; set; }

        private int[] inputIds { get; set; }

        /// <summary>
        /// inputId holds the input ids of all cells and index picks this cell's entry, so index
        /// must lie inside it; for example, index 1 with {5, 7, 9} stores 7.
        /// </summary>
        public VideoSwapContentGridItem(PIPPBPStructure ps, int index, int[] inputId, bool[] edges)
        {
            // set private parameters
            this.ps = ps;
            this.index = index;
            this.inputId = inputId[index];
            this.inputIds = inputId;
            this.edges = edges;

            // init component
            InitializeComponent();
        }

        /// <summary>
        /// For each set side, shows that side's arrow and the corner clockwise from it when the
        /// next side is also set. For example, edges {true, false, true, true} shows left, right
        /// and down, hides left-up, and shows right-down and left-down. Nothing is hidden first, so
        /// this relies on Grid_LostFocus having cleared earlier arrows.
        /// </summary>
        private void Grid_GotFocus()
        {
            for (int i = 0; i < edges.Length; i++)
            {
                var isPressed = edges[i];
                if (isPressed)
                {
                    switch (i)
                    {
                        case 0:
                            imgLeft.Visibility = Visibility.Visible;
                            imgLeftUp.Visibility = edges[1] ? Visibility.Visible : Visibility.Hidden;
                            break;
                        case 1:
                            imgUp.Visibility = Visibility.Visible;
                            imgRightUp.Visibility = edges[2] ? Visibility.Visible : Visibility.Hidden;
                            break;
                        case 2:
                            imgRight.Visibility = Visibility.Visible;
                            imgRightDown.Visibility = edges[3] ? Visibility.Visible : Visibility.Hidden;
                            break;
                        case 3:
                            imgDown.Visibility = Visibility.Visible;
                            imgLeftDown.Visibility = edges[0] ? Visibility.Visible : Visibility.Hidden;
                            break;
                    }
                }
            }
            // Swaps the plain border group for the focus border group.
            borderGroup.Visibility = Visibility.Hidden;
            borderGroupFocus.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hides all eight arrows whatever edges holds and restores the plain border; internal, so
        /// code outside the class can unfocus this cell.
        /// </summary>
        internal void Grid_LostFocus()
        {
            imgLeftUp.Visibility = Visibility.Hidden;
            imgUp.Visibility = Visibility.Hidden;
            imgRightUp.Visibility = Visibility.Hidden;
            imgRight.Visibility = Visibility.Hidden;
            imgRightDown.Visibility = Visibility.Hidden;
            imgDown.Visibility = Visibility.Hidden;
            imgLeftDown.Visibility = Visibility.Hidden;
            imgLeft.Visibility = Visibility.Hidden;
            borderGroup.Visibility = Visibility.Visible;
            borderGroupFocus.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Each render size change re-requests the view params and reapplies sizes and the input
        /// name.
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
            // The owner must return a boxed int for this job, or the cast throws.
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
            mo0.job = global::DorreTia.Communication.TargetJob.VSCGRID_VIEW_PARAMS;
            // The cast requires the owner to return a VideoSwapContentViewParams for this job.
            vp = (VideoSwapContentViewParams)onDelegate.Invoke(mo0);

            // Layout is applied before the name lookup, so an early return or a caught exception
            // below still leaves sizes set.
            initLayoutParams();

            try
            {
                // get monitorInfo
                var monitorInfo = MISCEX.GetMonitorInfo(int.MinValue);
                // Without monitor info the name text is left as it was.
                if (monitorInfo == null) return;

                // get display Input Name
                var inputSelectSetting = global::DorreTia.UISetting.ClassInputSelect.GetInstance()?.GetInputSelectSetting(monitorInfo);
                if (inputSelectSetting == null) return;

                // get inputSourceName
                if (InputSelectStructure.GetInputSourceNameDefault(monitorInfo).ContainsKey(inputId))
                {
                    // The per-monitor display name is used only when this monitor's default name
                    // table holds inputId; otherwise the text keeps its earlier value.
                    tbInputName.Text = inputSelectSetting.getDisplayInputName(inputId);
                }
            }
            catch (Exception ex)
            {
                // Lookup failures are logged with the type name and swallowed, so layout stays
                // applied and the name is unchanged.
                TryCacheLogger.LogLine(string.Format("{0} BasicRecieveEvent exception, e = {1}", new object[2]
                {
                    GetType().Name,
                    ex.ToString()
                }));
            }
        }

        /// <summary>
        /// Each border side is its own element with one nonzero side: vertical width for left and
        /// right, horizontal width for top and bottom, with separate widths for the focus borders.
        /// </summary>
        private void initLayoutParams()
        {
            borderLeft.BorderThickness = new Thickness(vp.borderVWidth, 0, 0, 0);
            borderTop.BorderThickness = new Thickness(0, vp.borderHWidth, 0, 0);
            borderRight.BorderThickness = new Thickness(0, 0, vp.borderVWidth, 0);
            borderBottom.BorderThickness = new Thickness(0, 0, 0, vp.borderHWidth);

            borderLeftFocus.BorderThickness = new Thickness(vp.borderFocusVWidth, 0, 0, 0);
            borderTopFocus.BorderThickness = new Thickness(0, vp.borderFocusHWidth, 0, 0);
            borderRightFocus.BorderThickness = new Thickness(0, 0, vp.borderFocusVWidth, 0);
            borderBottomFocus.BorderThickness = new Thickness(0, 0, 0, vp.borderFocusHWidth);

            tbInputName.FontSize = vp.fontSize;

            // arrowhead 
            imgLeftUp.Width = vp.imgWidth; imgLeftUp.Height = vp.imgHeight;
            imgRightUp.Width = vp.imgWidth; imgRightUp.Height = vp.imgHeight;
            imgRightDown.Width = vp.imgWidth; imgRightDown.Height = vp.imgHeight;
            imgLeftDown.Width = vp.imgWidth; imgLeftDown.Height = vp.imgHeight;
            imgLeft.Width = vp.imgWidth; imgLeft.Height = vp.imgHeight;
            // Up and down arrows take imgHeight as width and imgWidth as height, the transpose of
            // the side and corner arrows.
            imgUp.Width = vp.imgHeight; imgUp.Height = vp.imgWidth;
            imgRight.Width = vp.imgWidth; imgRight.Height = vp.imgHeight;
            imgDown.Width = vp.imgHeight; imgDown.Height = vp.imgWidth;

            // arrowhead margin
            imgLeftUp.Margin = new Thickness(vp.imgMarginLeftRight, vp.imgMarginTopBottom, 0, 0);
            imgRightUp.Margin = new Thickness(0, vp.imgMarginTopBottom, vp.imgMarginLeftRight, 0);
            imgRightDown.Margin = new Thickness(0, 0, vp.imgMarginLeftRight, vp.imgMarginTopBottom);
            imgLeftDown.Margin = new Thickness(vp.imgMarginLeftRight, 0, 0, vp.imgMarginTopBottom);
            imgLeft.Margin = new Thickness(vp.imgMarginLeftRight, 0, 0, 0);
            imgUp.Margin = new Thickness(0, vp.imgMarginTopBottom, 0, 0);
            imgRight.Margin = new Thickness(0, 0, vp.imgMarginLeftRight, 0);
            imgDown.Margin = new Thickness(0, 0, 0, vp.imgMarginTopBottom);
        }

        /// <summary>
        /// Marks the click handled, shows the focused look at once, and tells the owner this cell's
        /// index, its input id and itself.
        /// </summary>
        private void UserControl_click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            this.Grid_GotFocus();

            MessageObject mo = new MessageObject();
            mo.job = TargetJob.VSCGRID_VIEW_FOCUS_CHANGED;
            mo.param1 = this.index;
            mo.param2 = this.inputId;
            mo.obj = this;

            onDelegate.Invoke(mo);
        }

        /// <summary>
        /// Sends a moved message with this cell's index and, in param2, a target chosen by button
        /// name. Corner buttons map to fixed positions 0 to 3. Side buttons use a fixed table when
        /// ps.mode is 65 and otherwise this index plus or minus one; for example, with index 2 in
        /// another mode, imgRight gives 3 and imgLeft gives 1.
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
            // A sender that is not a Button, or an unlisted name, leaves param2 unset by this
            // switch.
            switch (img?.Name)
            {
                case "imgLeftUp":
                    mo.param2 = 0;
                    break;
                case "imgRightUp":
                    mo.param2 = 1;
                    break;
                case "imgRightDown":
                    mo.param2 = 2;
                    break;
                case "imgLeftDown":
                    mo.param2 = 3;
                    break;
                case "imgLeft":
                    switch (ps.mode)
                    {
                        case 65:
                            // With mode 65, index 2 gives 3 and any other index gives 0.
                            mo.param2 = this.index == 2 ? 3 : 0;
                            break;
                        default:
                            mo.param2 = this.index - 1;
                            break;
                    }
                    break;
                case "imgUp":
                    switch (ps.mode)
                    {
                        case 65:
                            mo.param2 = this.index == 2 ? 1 : 0;
                            break;
                        default:
                            mo.param2 = this.index - 1;
                            break;
                    }
                    break;
                case "imgRight":
                    switch (ps.mode)
                    {
                        case 65:
                            // With mode 65, index 0 gives 1 and any other index gives 2.
                            mo.param2 = this.index == 0 ? 1 : 2;
                            break;
                        default:
                            mo.param2 = this.index + 1;
                            break;
                    }
                    break;
                case "imgDown":
                    switch (ps.mode)
                    {
                        case 65:
                            mo.param2 = this.index == 0 ? 3 : 2;
                            break;
                        default:
                            mo.param2 = this.index + 1;
                            break;
                    }
                    break;
            }
            // Debug log of the button name and both parameters, for tracing which target a click
            // produced.
            Logger.LogLine(LogLevel.DEBUG, string.Format("{0} {1} index={2}, img?.Name={3}, mo.param1={4}, mo.param2={5}", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod()?.Name, this.index, img?.Name, mo.param1, mo.param2));
            // Sent even when no case matched.
            onDelegate.Invoke(mo);
        }
    }
}
