/*
 * Draws the main-video tile of a picture-in-picture layout: a WPF control that outlines its area
 * with two sets of borders, normal and focused, labels it with an input name and shows one corner
 * image when focused. All of its data comes from whoever handles onDelegate. On load and on every
 * render-size change, init asks the handler for view parameters and for the current focus id, then
 * sizes the control and lays out borders, label and images from those values and from ps. Clicks
 * go back the same way, as MessageObject jobs sent through onDelegate. The handler must be
 * attached before the control loads, because every path invokes it without a null check.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using DorreTia.Communication;
using DDM2._0_UX.UIComponent;
using DorreTia;
using DorreTia.Utility;
using DorreTia.Monitor;

namespace DDM2._0_UX.UI.UIComponent
{
    /// <summary>
    /// VideoSwapContentGridItemPIPMain.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class VideoSwapContentGridItemPIPMain : UserControl
    {
        /// <summary>
        /// Latest view parameters returned by the handler. They are replaced on each init and read
        /// by every layout method, so those methods must run only after initUIComponent has set
        /// this field.
        /// </summary>
        private VideoSwapContentViewParams vp;
        /// <summary>
        /// Every request and notification uses this signature. The MessageObject's job says what is
        /// wanted, and the caller casts the returned object to the type that job yields, such as
        /// VideoSwapContentViewParams or a boxed int.
        /// </summary>
        internal delegate Object onDelegateHandler(MessageObject mo);
        internal event onDelegateHandler onDelegate;

        /// <summary>
        /// inputId must hold at least one element. Index 0 is read here, so an empty array throws
        /// IndexOutOfRangeException and null throws NullReferenceException. The array reference
        /// itself is kept in inputIds. The properties are set before InitializeComponent so they
        /// already hold values when the XAML is loaded.
        /// </summary>
        public VideoSwapContentGridItemPIPMain(PIPPBPStructure ps, int[] inputId)
        {
            this.ps = ps;
            this.inputId = inputId[0];
            this.inputIds = inputId;
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the whole layout after each render-size change. The sizes come from the
        /// handler's parentWidth and parentHeight, not from sizeInfo.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            this.init();
        }

        /// <summary>
        /// Loaded runs the same init as a size change, so the first layout happens once the control
        /// is in the tree.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.init();
        }

        /// <summary>
        /// Shows the focused look: one corner image chosen by ps.PIPPosition, plus the focus border
        /// set in place of the normal one. Only the chosen image is turned on; the other three keep
        /// their current visibility, and Grid_LostFocus is what hides all four. The image picked
        /// sits in the same corner that initBorder carves out for that position. For example,
        /// UP_LEFT shows imgRightUp and carves the top-right corner.
        /// </summary>
        private void Grid_GotFocus()
        {
            switch(ps.PIPPosition)
            {
                case global::DorreTia.Utility.PIPPosition.UP_LEFT: imgRightUp.Visibility = Visibility.Visible; break;
                case global::DorreTia.Utility.PIPPosition.UP_RIGHT: imgRightDown.Visibility = Visibility.Visible; break;
                case global::DorreTia.Utility.PIPPosition.DOWN_LEFT: imgLeftDown.Visibility = Visibility.Visible; break;
                case global::DorreTia.Utility.PIPPosition.DOWN_RIGHT: imgLeftUp.Visibility = Visibility.Visible; break;
            }
            // Both border groups share one layout, so swapping Visibility switches the look.
            // Hidden, unlike Collapsed, keeps the hidden group's space reserved.
            this.borderGroup.Visibility = Visibility.Hidden;
            this.borderGroupFocus.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Internal so a parent can clear this tile's focus. It restores the normal look by hiding
        /// all four corner images and the focus borders.
        /// </summary>
        internal void Grid_LostFocus()
        {
            this.imgLeftUp.Visibility = Visibility.Hidden;
            this.imgRightUp.Visibility = Visibility.Hidden;
            this.imgRightDown.Visibility = Visibility.Hidden;
            this.imgLeftDown.Visibility = Visibility.Hidden;
            this.borderGroupFocus.Visibility = Visibility.Hidden;
            this.borderGroup.Visibility = Visibility.Visible;
        }

        private PIPPBPStructure ps { get; set; }

        private int inputId { get; set; }

        private int[] inputIds { get; set; }

        private void init()
        {
            this.initUIComponent();
        }

        /// <summary>
        /// Order matters here. vp must be fetched first because every init step reads it, and the
        /// focus query comes last so the focused or normal look is applied on top of the finished
        /// layout. A null handler throws NullReferenceException. A handler that returns another
        /// type for either job makes the cast throw InvalidCastException, and a null return for the
        /// focus job throws NullReferenceException on unboxing.
        /// </summary>
        private void initUIComponent()
        {
            MessageObject mo = new MessageObject();
            mo.job = TargetJob.JOB_GET_VIDEO_VIEW_SET_PARAMS;
            this.vp = (VideoSwapContentViewParams)onDelegate(mo);
            this.Width = vp.parentWidth;
            this.Height = vp.parentHeight;
            this.initLayoutParams();
            this.initBorder();
            this.initName();
            this.initImage();

            mo = new MessageObject();
            mo.job = TargetJob.JOB_GET_VIDEO_FOCUS;
            int focusId = (int)onDelegate(mo);

            // Focus id 0 selects the focused look; any other id selects the normal one.
            if(focusId == 0)
            {
                Grid_GotFocus();
            }
            else
            {
                Grid_LostFocus();
            }

        }

        /// <summary>
        /// Applies thicknesses and sizes from vp. Each border draws only one side: borderV and
        /// borderRight their right edge, borderH and borderUp their top, borderLeft its left and
        /// borderDown its bottom. Vertical lines use the V width and horizontal lines the H width,
        /// and the focus set mirrors this with the focus widths.
        /// </summary>
        private void initLayoutParams()
        {
            this.borderV.BorderThickness = new Thickness(0, 0, vp.borderVWidth, 0);
            this.borderH.BorderThickness = new Thickness(0, vp.borderHWidth, 0, 0);
            this.borderLeft.BorderThickness = new Thickness(vp.borderVWidth, 0, 0, 0);
            this.borderUp.BorderThickness = new Thickness(0, vp.borderHWidth, 0, 0);
            this.borderRight.BorderThickness = new Thickness(0, 0, vp.borderVWidth, 0);
            this.borderDown.BorderThickness = new Thickness(0, 0, 0, vp.borderHWidth);

            this.borderVFocus.BorderThickness = new Thickness(0, 0, vp.borderFocusVWidth, 0);
            this.borderHFocus.BorderThickness = new Thickness(0, vp.borderFocusHWidth, 0, 0);
            this.borderLeftFocus.BorderThickness = new Thickness(vp.borderFocusVWidth, 0, 0, 0);
            this.borderUpFocus.BorderThickness = new Thickness(0, vp.borderFocusHWidth, 0, 0);
            this.borderRightFocus.BorderThickness = new Thickness(0, 0, vp.borderFocusVWidth, 0);
            this.borderDownFocus.BorderThickness = new Thickness(0, 0, 0, vp.borderFocusHWidth);

            this.tbInputName.FontSize = vp.fontSize;

            // All four corner images share one size from vp.
            this.imgLeftUp.Width = vp.imgWidth;
            this.imgLeftUp.Height = vp.imgHeight;
            this.imgRightUp.Width = vp.imgWidth;
            this.imgRightUp.Height = vp.imgHeight;
            this.imgRightDown.Width = vp.imgWidth;
            this.imgRightDown.Height = vp.imgHeight;
            this.imgLeftDown.Width = vp.imgWidth;
            this.imgLeftDown.Height = vp.imgHeight;

            this.imgLeftUp.Margin = new Thickness(vp.imgMarginLeftRight, vp.imgMarginTopBottom, 0, 0);
            this.imgRightUp.Margin = new Thickness(0, vp.imgMarginTopBottom, vp.imgMarginLeftRight, 0);
            this.imgRightDown.Margin = new Thickness(0, 0, vp.imgMarginLeftRight, vp.imgMarginTopBottom);
            this.imgLeftDown.Margin = new Thickness(vp.imgMarginLeftRight, 0, 0, vp.imgMarginTopBottom);
        }

        /// <summary>
        /// Positions the six normal and six focus borders with margins so they trace the control's
        /// edge around a corner rectangle that is targetScale times parentWidth wide and
        /// targetScale times parentHeight tall. The PIPPosition case picks the corner. Example,
        /// 800x600 with mode 0x21 (scale 0.35) and UP_LEFT: borderUp's right margin of 280 ends the
        /// top edge at x=520, and borderRight's top margin of 210 starts the right edge at y=210.
        /// borderV and borderH then draw the inner edges at x=520 and y=210.
        /// </summary>
        private void initBorder()
        {
            double parentWidth = vp.parentWidth;
            double parentHeight = vp.parentHeight;
            double targetScale = 0d;
            // Mode 0x21 gives 0.35 and 0x22 gives 0.5. Any other mode leaves 0, which shrinks the
            // corner rectangle to zero size so the outline follows the full edge.
            switch(ps.mode)
            {
                case 0x21: targetScale = 0.35; break;
                case 0x22: targetScale = 0.5; break;
            }
            double borderFocusHWidth = vp.borderFocusHWidth;
            double borderFocusVWidth = vp.borderFocusVWidth;
            double borderHWidth = vp.borderHWidth;
            double borderVWidth = vp.borderVWidth;
            switch (ps.PIPPosition)
            {
                case PIPPosition.UP_LEFT: 
                    this.borderVFocus.Margin = new Thickness(0, 0, parentWidth * targetScale, parentHeight * (1 - targetScale) - borderFocusHWidth);
                    this.borderHFocus.Margin = new Thickness(parentWidth * (1 - targetScale), parentHeight * targetScale, 0, 0);
                    this.borderLeftFocus.Margin = new Thickness(0, 0, 0, 0);
                    this.borderUpFocus.Margin = new Thickness(0, 0, parentWidth * targetScale, 0);
                    this.borderRightFocus.Margin = new Thickness(0, parentHeight * targetScale, 0, 0);
                    this.borderDownFocus.Margin = new Thickness(0, 0, 0, 0);

                    this.borderV.Margin = new Thickness(0, 0, parentWidth * targetScale, parentHeight * (1 - targetScale) - borderHWidth);
                    this.borderH.Margin = new Thickness(parentWidth * (1 - targetScale), parentHeight * targetScale, 0, 0);
                    this.borderLeft.Margin = new Thickness(0, 0, 0, 0);
                    this.borderUp.Margin = new Thickness(0, 0, parentWidth * targetScale, 0);
                    this.borderRight.Margin = new Thickness(0, parentHeight * targetScale, 0, 0);
                    this.borderDown.Margin = new Thickness(0, 0, 0, 0);
                    
                    break;
                // UP_RIGHT carves the bottom-right corner. In the 800x600 example, borderRight
                // stops 210 above the bottom and borderDown stops 280 short of the right edge.
                case PIPPosition.UP_RIGHT: 
                    this.borderVFocus.Margin = new Thickness(0, parentHeight * (1 - targetScale) - borderFocusHWidth, parentWidth * targetScale, 0);
                    this.borderHFocus.Margin = new Thickness(parentWidth * (1 - targetScale) - borderFocusVWidth, parentHeight * (1 - targetScale) - borderFocusHWidth, 0, 0);
                    this.borderLeftFocus.Margin = new Thickness(0, 0, 0, 0);
                    this.borderUpFocus.Margin = new Thickness(0, 0, 0, 0);
                    this.borderRightFocus.Margin = new Thickness(0, 0, 0, parentHeight * targetScale);
                    this.borderDownFocus.Margin = new Thickness(0, 0, parentWidth * targetScale, 0);

                    this.borderV.Margin = new Thickness(0, parentHeight * (1 - targetScale) - borderHWidth, parentWidth * targetScale, 0);
                    this.borderH.Margin = new Thickness(parentWidth * (1 - targetScale) - borderVWidth, parentHeight * (1 - targetScale) - borderHWidth, 0, 0);
                    this.borderLeft.Margin = new Thickness(0, 0, 0, 0);
                    this.borderUp.Margin = new Thickness(0, 0, 0, 0);
                    this.borderRight.Margin = new Thickness(0, 0, 0, parentHeight * targetScale);
                    this.borderDown.Margin = new Thickness(0, 0, parentWidth * targetScale, 0);
                    
                    break;
                // DOWN_LEFT carves the bottom-left corner. borderLeft stops 210 above the bottom,
                // and borderDown starts 280 from the left.
                case PIPPosition.DOWN_LEFT: 
                    this.borderVFocus.Margin = new Thickness(0, parentHeight * (1 - targetScale) - borderFocusVWidth, parentWidth * (1 - targetScale) - borderFocusHWidth, 0);
                    this.borderHFocus.Margin = new Thickness(0, parentHeight * (1 - targetScale) - borderFocusVWidth, parentWidth * (1 - targetScale) - borderFocusHWidth, 0);
                    this.borderLeftFocus.Margin = new Thickness(0, 0, 0, parentHeight * targetScale);
                    this.borderUpFocus.Margin = new Thickness(0, 0, 0, 0);
                    this.borderRightFocus.Margin = new Thickness(0, 0, 0, 0);
                    this.borderDownFocus.Margin = new Thickness(parentWidth * targetScale ,0, 0, 0);

                    this.borderV.Margin = new Thickness(0, parentHeight * (1 - targetScale) - borderVWidth, parentWidth * (1 - targetScale) - borderHWidth, 0);
                    this.borderH.Margin = new Thickness(0, parentHeight * (1 - targetScale) - borderVWidth, parentWidth * (1 - targetScale) - borderHWidth, 0);
                    this.borderLeft.Margin = new Thickness(0, 0, 0, parentHeight * targetScale);
                    this.borderUp.Margin = new Thickness(0, 0, 0, 0);
                    this.borderRight.Margin = new Thickness(0, 0, 0, 0);
                    this.borderDown.Margin = new Thickness(parentWidth * targetScale, 0, 0, 0);
                    

                    break;
                // DOWN_RIGHT carves the top-left corner. borderLeft starts 210 down, and borderUp
                // starts 280 from the left.
                case PIPPosition.DOWN_RIGHT: 
                    this.borderVFocus.Margin = new Thickness(0, 0, parentWidth * (1 - targetScale) - borderFocusHWidth, parentHeight * (1 - targetScale) - borderFocusVWidth);
                    this.borderHFocus.Margin = new Thickness(0, parentHeight * targetScale, parentWidth * (1 - targetScale) - borderFocusHWidth, 0);
                    this.borderLeftFocus.Margin = new Thickness(0, parentHeight * targetScale, 0, 0);
                    this.borderUpFocus.Margin = new Thickness(parentWidth * targetScale, 0, 0, 0);
                    this.borderRightFocus.Margin = new Thickness(0, 0, 0, 0);
                    this.borderDownFocus.Margin = new Thickness(0, 0, 0, 0);

                    this.borderV.Margin = new Thickness(0, 0, parentWidth * (1 - targetScale) - borderHWidth, parentHeight * (1 - targetScale) - borderVWidth);
                    this.borderH.Margin = new Thickness(0, parentHeight * targetScale, parentWidth * (1 - targetScale) - borderHWidth, 0);
                    this.borderLeft.Margin = new Thickness(0, parentHeight * targetScale, 0, 0);
                    this.borderUp.Margin = new Thickness(parentWidth * targetScale, 0, 0, 0);
                    this.borderRight.Margin = new Thickness(0, 0, 0, 0);
                    this.borderDown.Margin = new Thickness(0, 0, 0, 0);

                    break;
            }
        }

        /// <summary>
        /// Sets the label text only when inputId is a key of InputSelectNameDefault; otherwise the
        /// text stays as it was. The right margin depends on mode alone: for an 800-wide parent,
        /// 0x21 gives 267.2 and 0x22 gives 400. Other modes keep the previous margin.
        /// </summary>
        private void initName()
        {
            if (InputSelectStructure.InputSelectNameDefault.ContainsKey(inputId))
            {
                this.tbInputName.Text = InputSelectStructure.GetInputSourceNameDefault((MonitorInfo)null)[inputId];
            }
            double parentWidth = vp.parentWidth;
            double parentHeight = vp.parentHeight;
            switch (ps.mode)
            {
                case 0x21:
                    this.tbInputName.Margin = new Thickness(0, 0, parentWidth * 0.334, 0);
                    break;
                case 0x22:
                    this.tbInputName.Margin = new Thickness(0, 0, parentWidth * 0.5, 0);
                    break;
            }
        }

        /// <summary>
        /// Offsets each corner image from its own corner by the scaled rectangle plus vp's image
        /// margin. Example: 800x600 with mode 0x21 and margins of 10 and 8 gives imgLeftUp a left
        /// margin of 290 and a top margin of 218. With an unknown mode, targetScale is 0 and the
        /// offset is just the margin.
        /// </summary>
        private void initImage()
        {
            double parentWidth = vp.parentWidth;
            double parentHeight = vp.parentHeight;
            double targetScale = 0d;
            switch (ps.mode)
            {
                case 0x21: targetScale = 0.35; break;
                case 0x22: targetScale = 0.5; break;
            }
            double imgMarginLeftRight = vp.imgMarginLeftRight;
            double imgMarginTopBottom = vp.imgMarginTopBottom;

            this.imgLeftUp.Margin = new Thickness(parentWidth * targetScale + imgMarginLeftRight, parentHeight * targetScale + imgMarginTopBottom, 0, 0);
            this.imgRightUp.Margin = new Thickness(0, parentHeight * targetScale + imgMarginTopBottom, parentWidth * targetScale + imgMarginLeftRight, 0);
            this.imgRightDown.Margin = new Thickness(0, 0, parentWidth * targetScale + imgMarginLeftRight, parentHeight * targetScale + imgMarginTopBottom);
            this.imgLeftDown.Margin = new Thickness(parentWidth * targetScale + imgMarginLeftRight, 0, 0, parentHeight * targetScale + imgMarginTopBottom);

        }

        /// <summary>
        /// Marks the routed event handled so it stops bubbling, and shows the focused look at once.
        /// It then reports the selection, with param2 carrying the first input id and obj this
        /// control; the handler's return value is ignored.
        /// </summary>
        private void UserControl_click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            Grid_GotFocus();
            MessageObject mo = new MessageObject();
            mo.job = TargetJob.JOB_PBP_SELECTED_INPUT;
            mo.param1 = 0;
            mo.param2 = this.inputId;
            mo.obj = this;
            onDelegate(mo);
        }

        /// <summary>
        /// Marking the click handled keeps it from bubbling further up the tree. Unlike the tile
        /// click, this sends JOB_SET_MAIN_VIDEO with fixed values param1 0 and param2 1 rather than
        /// the input id, and it does not change the focus look.
        /// </summary>
        private void img_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            MessageObject mo = new MessageObject();
            mo.job = TargetJob.JOB_SET_MAIN_VIDEO;
            mo.param1 = 0;
            mo.param2 = 1;
            mo.obj = this;
            // Debug trace of the job's parameters, prefixed with the class and method names.
            Logger.LogLine(LogLevel.DEBUG, string.Format("{0} {1} mo.param1={2}, mo.param2={3}", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, mo.param1, mo.param2));
            onDelegate(mo);
        }
    }
}
