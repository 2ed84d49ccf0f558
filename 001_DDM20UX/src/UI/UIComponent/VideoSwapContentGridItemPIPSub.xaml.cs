/*
 * Draws one picture-in-picture sub-window tile, sized as a fraction of its parent, and lets the
 * parent drive it through a single delegate. On load and on every size change, the control asks
 * the delegate for the parent size and scaled metrics. It then sizes itself by PIP mode, applies
 * border, font and icon sizes, sets its input name and asks whether to show as focused. Clicks are
 * reported back through the same delegate with a job code. VideoSwapContentViewParams derives
 * every metric from the parent size relative to a 780 by 380 base.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;
using ModernWpf.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DDM2._0_UX.UI.UIComponent
{
    /// <summary>
    /// Interaction logic for VideoSwapContentGridItemPIPSub.xaml
    /// </summary>
    public partial class VideoSwapContentGridItemPIPSub : UserControl
    {
        /// <summary>
        /// Metrics from the parent's latest answer; initLayoutParams reads it, so it is valid only
        /// after initUIComponent sets it.
        /// </summary>
        VideoSwapContentViewParams vp;
        internal delegate Object onDelegateHandler(MessageObject mo);
        /// <summary>
        /// A single channel to the parent for queries and notifications, whose return value depends
        /// on the job. A handler must be attached before the control loads or resizes, because init
        /// calls Invoke directly and a null event throws NullReferenceException.
        /// </summary>
        internal event onDelegateHandler? onDelegate;
        private PIPPBPStructure ps { get; set; }
        private int inputId { get; set; }
        private int[] inputIds { get; set; }
        /// <summary>
        /// The array needs at least two elements, since element 1 becomes the input whose name is
        /// shown and whose click is reported.
        /// </summary>
        public VideoSwapContentGridItemPIPSub(PIPPBPStructure ps, int[] inputId)
        {
            this.ps = ps;
            this.inputId = inputId[1];
            this.inputIds = inputId;
            InitializeComponent();
        }
        /// <summary>
        /// Rebuilds the whole layout so that size, borders and font track the parent.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            init();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }

        /// <summary>
        /// Shows the corner icon for the PIP position and swaps the thin border for the thick focus
        /// border; any other position only swaps borders.
        /// </summary>
        private void Grid_GotFocus()
        {
            switch (ps.PIPPosition)
            {
                case PIPPosition.DownLeft:
                    imgLeftDown.Visibility = Visibility.Visible;
                    break;
                case PIPPosition.UpLeft:
                    imgLeftUp.Visibility = Visibility.Visible;
                    break;
                case PIPPosition.UpRight:
                    imgRightUp.Visibility = Visibility.Visible;
                    break;
                case PIPPosition.DownRight:
                    imgRightDown.Visibility = Visibility.Visible;
                    break;
            }
            borderGroup.Visibility = Visibility.Collapsed;
            borderGroupFocus.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// The parent can call this to clear the highlight; it hides all four icons whatever the
        /// position.
        /// </summary>
        internal void Grid_LostFocus()
        {
            imgLeftUp.Visibility = Visibility.Collapsed;
            imgRightUp.Visibility = Visibility.Collapsed;
            imgRightDown.Visibility = Visibility.Collapsed;
            imgLeftDown.Visibility = Visibility.Collapsed;
            borderGroupFocus.Visibility = Visibility.Collapsed;
            borderGroup.Visibility = Visibility.Visible;
        }
        private void init()
        {
            initUIComponent();
        }
        private void initUIComponent()
        {
            MessageObject mo = new MessageObject()
            {
                job = TargetJob.GetParentWidthHeight
            };
            // The parent answers this job with a VideoSwapContentViewParams, and any other answer
            // makes the cast throw.
            vp = (VideoSwapContentViewParams)onDelegate.Invoke(mo);
            double parentWidth = vp.parentWidth;
            double parentHeight = vp.parentHeight;
            double h = 0d;
            // Mode 33 gives 35% and mode 34 gives 50% of the parent, while any other mode leaves h
            // at zero and the tile at zero size. For example, a 780 by 380 parent in mode 33 gives
            // a 273 by 133 tile.
            switch (ps.mode)
            {
                case 33:
                    h = VideoSwapContentViewParams.PIP_SCALE_FACTOR_0x21;
                    break;
                case 34:
                    h = VideoSwapContentViewParams.PIP_SCALE_FACTOR_0x22;
                    break;
            }
            this.Width = parentWidth * h;
            this.Height = parentHeight * h;
            initLayoutParams();
            initName();
            mo = new MessageObject()
            {
                job = TargetJob.getInputFresh
            };
            // A nonzero answer marks this tile as focused, so the highlight survives the rebuild
            // on each resize.
            int res = (int)onDelegate.Invoke(mo);
            if (res != 0)
            {
                Grid_GotFocus();
            }
            else
            {
                Grid_LostFocus();
            }
        }
        private void initName()
        {
            // Only inputs in the default name table get a label; any other input keeps the current
            // text.
            if (InputSelectStructure.InputSelectNameDefault.ContainsKey(inputId))
                tbInputName.Text = InputSelectStructure.GetInputSourceNameDefault(null)[inputId];
        }

        /// <summary>
        /// Left and right edges take the height-derived widths and top and bottom take the
        /// width-derived ones. Each corner icon gets margins only on its two outer sides.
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
            imgLeftUp.Width = vp.imgWidth;
            imgLeftUp.Height = vp.imgHeight;
            imgRightUp.Width = vp.imgWidth;
            imgRightUp.Height = vp.imgHeight;
            imgRightDown.Width = vp.imgWidth;
            imgRightDown.Height = vp.imgHeight;
            imgLeftDown.Width = vp.imgWidth;
            imgLeftDown.Height = vp.imgHeight;
            imgLeftUp.Margin = new Thickness(vp.imgMarginLeftRight, vp.imgMarginTopBottom, 0, 0);
            imgRightUp.Margin = new Thickness(0, vp.imgMarginTopBottom, vp.imgMarginLeftRight, 0);
            imgRightDown.Margin = new Thickness(0, 0, vp.imgMarginLeftRight, vp.imgMarginTopBottom);
            imgLeftDown.Margin = new Thickness(vp.imgMarginLeftRight, 0, 0, vp.imgMarginTopBottom);
        }

        /// <summary>
        /// The tile highlights itself before notifying, so focus shows even if the parent does
        /// nothing. The message carries param1 1, the input id and this control.
        /// </summary>
        private void UserControl_click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;//避免冒泡
            Grid_GotFocus();
            MessageObject mo = new MessageObject()
            {
                job = TargetJob.VideoSwapContentGridItemPIPSub_callback,
                param1 = 1,
                param2 = inputId,
                obj = this
            };
            onDelegate.Invoke(mo);
        }
        /// <summary>
        /// Reports an icon click with param2 fixed at 0; marking the event handled stops it from
        /// bubbling to enclosing handlers.
        /// </summary>
        private void img_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            MessageObject mo = new MessageObject
            {
                job = TargetJob.VideoSwapContentGridItemPIPSub_imgCallback,
                param1 = 1,
                param2 = 0,
                obj = this
            };
            Logger.LogLine(LogLevel.VERBOSE, $"{GetType().Name} {System.Reflection.MethodBase.GetCurrentMethod().Name} mo.param1={mo.param1}, mo.param2={mo.param2}");
            onDelegate.Invoke(mo);
        }
    }
    /// <summary>
    /// Holds the parent size and the metrics scaled from it, and is handed to tiles through the
    /// GetParentWidthHeight job.
    /// </summary>
    internal class VideoSwapContentViewParams
    {
        internal double parentWidth { get; private set; }
        internal double parentHeight { get; private set; }
        internal double scaleFactorWidth { get; private set; }
        internal double scaleFactorHeight { get; private set; }
        internal double borderHWidth { get; private set; }
        internal double borderVWidth { get; private set; }
        internal double borderFocusHWidth { get; private set; }
        /// <summary>
        /// An extra amount added to the scale only for font and icon size; it must be set before
        /// SetWidth or SetHeight to take effect.
        /// </summary>
        internal double specialScaleFactorWidth { get; private set; } = 0d;
        internal double specialScaleFactorHeight { get; private set; } = 0d;
        internal void setSpecialScaleFactor(double sfWidth, double sfHeight)
        {
            specialScaleFactorWidth = sfWidth;
            specialScaleFactorHeight = sfHeight;
        }
        internal double borderFocusVWidth { get; private set; }
        internal double fontSize = 16d;
        internal double imgWidth { get; private set; }
        internal double imgHeight { get; private set; }
        internal double imgMarginLeftRight { get; private set; }
        internal double imgMarginTopBottom { get; private set; }
        internal const double WIDTH_BASE = 780;
        internal const double HEIGHT_BASE = 380;
        /// <summary>
        /// For example, w 1560 gives scale 2, border 2, focus border 18 and margin 40. With no
        /// special factor the font is 32 and the icon width is 52; with 0.5 they become 40 and 65.
        /// </summary>
        internal void SetWidth(double w)
        {
            parentWidth = w;
            scaleFactorWidth = w / WIDTH_BASE;
            // Border widths are whole pixels and never thinner than 1.
            borderHWidth = Math.Max((int)Math.Round(BORDER_WIDTH * scaleFactorWidth), 1);
            borderFocusHWidth = Math.Max((int)Math.Round(BORDER_WIDTH_FOCUS * scaleFactorWidth), 1);
            imgMarginLeftRight = IMG_MARGIN * scaleFactorWidth;

            // The special factor is added after borders and margins, so it enlarges only font and
            // icon, and scaleFactorWidth keeps the sum afterwards.
            scaleFactorWidth += specialScaleFactorWidth;
            fontSize = 16d * scaleFactorWidth;
            imgWidth = IMG_WIDTH * scaleFactorWidth;
        }
        /// <summary>
        /// For example, h 190 gives scale 0.5. Math.Round rounds half to even, so 0.5 becomes 0 and
        /// is raised to 1, and 4.5 gives a focus border of 4. The margin is 10 and, with no special
        /// factor, the icon height is 12.
        /// </summary>
        internal void SetHeight(double h)
        {
            parentHeight = h;
            scaleFactorHeight = h / HEIGHT_BASE;
            borderVWidth = Math.Max((int)Math.Round(BORDER_WIDTH * scaleFactorHeight), 1);
            borderFocusVWidth = Math.Max((int)Math.Round(BORDER_WIDTH_FOCUS * scaleFactorHeight), 1);
            imgMarginTopBottom = IMG_MARGIN * scaleFactorHeight;
            scaleFactorHeight += specialScaleFactorHeight;
            imgHeight = IMG_HEIGHT * scaleFactorHeight;
        }
        internal void SetWidthHeight(double w, double h){
            SetWidth(w);
            SetHeight(h);
        }
        internal const double BORDER_WIDTH_FOCUS = 9;
        internal const double BORDER_WIDTH = 1;
        /// <summary>
        /// Tile size as a fraction of the parent for modes 33 and 34 in initUIComponent.
        /// </summary>
        internal const double PIP_SCALE_FACTOR_0x21 = 0.35;
        internal const double PIP_SCALE_FACTOR_0x22 = 0.50;
        /*內嵌圖示*/
        internal const double IMG_WIDTH = 26;
        /// <summary>
        /// Icon size and margin in pixels at the 780 by 380 base, scaled per axis.
        /// </summary>
        internal const double IMG_HEIGHT = 24;
        internal const double IMG_MARGIN = 20;
    }
}
