/*
 * A WPF info icon that shows its Tips text in a ToolTip when clicked, instead of on hover. Tips
 * and Narration are dependency properties whose change callbacks also raise
 * INotifyPropertyChanged, and the control is its own DataContext, so the XAML can bind to both. A
 * left click fills the ToolTip's TextBlock and toggles the ToolTip open or shut. Leaving the icon
 * closes it. When IsWorkaroundEnabled is true, the font is scaled by the ratio of two DPI values.
 */
using DorreTia.Utility;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DDM2._0_UX.UI.UIComponent
{
    /// <summary>
    /// Interaction logic for InfoIcon.xaml
    /// </summary>
    public partial class InfoIcon : UserControl, INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler? PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// The callback raises PropertyChanged as well, so bindings that go through the DataContext
        /// also see changes made through SetValue. The default value is an empty string.
        /// </summary>
        public static readonly DependencyProperty TipsProperty =
    DependencyProperty.Register(
        nameof(Tips),
        typeof(string),
                    typeof(InfoIcon),
        new PropertyMetadata("", (sender, e) =>
        {
            InfoIcon ctrl = (InfoIcon)sender;
            ctrl.OnPropertyChanged(nameof(Tips));
        })
    );

        public static readonly DependencyProperty NarrationProperty =
    DependencyProperty.Register(
        nameof(Narration),
        typeof(string),
                    typeof(InfoIcon),
        new PropertyMetadata("", (sender, e) =>
        {
            InfoIcon ctrl = (InfoIcon)sender;
            ctrl.OnPropertyChanged(nameof(Narration));
        })
    );
        
        public string Tips
        {
            get { return (string)GetValue(TipsProperty); }
            set { SetValue(TipsProperty, value); }
        }

        public string Narration
        {
            get { return (string)GetValue(NarrationProperty); }
            set { SetValue(NarrationProperty, value); }
        }

        private bool IsWorkaroundEnabled = false;


        private const double expectedFontSize = 14;

        public InfoIcon()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this control's own Tips and Narration
            // properties.
            this.DataContext = this; // 设置数据上下文
        }


        /// <summary>
        /// The sender's ToolTip must be a ToolTip whose Content is a TextBlock, or the casts throw.
        /// </summary>
        private void InfoIcon_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                // The text is copied from Tips only while it is empty, so later clicks keep the
                // text from the first fill.
                if (String.IsNullOrEmpty(((TextBlock)((ToolTip)element.ToolTip).Content).Text))
                    ((TextBlock)((ToolTip)element.ToolTip).Content).Text = Tips;

                if (IsWorkaroundEnabled)
                {
                    int iMonitorOrientation = 0;
                    float screen_dpi_Y = 1.0f;
                    float screen_dpi_Y_primary = 1.0f;
                    Point ptScreen_DPII = new Point(0, 0);
                    Point topLeft = new Point(0, 0);
                    // The values are passed by ref so the call can fill screen_dpi_Y for the
                    // monitor under the mouse.
                    ptScreen_DPII = CalMouseLocation.CurrentMonitorWorkingAreaDPI(ref iMonitorOrientation, ref screen_dpi_Y, ref topLeft);



                    ptScreen_DPII = CalMouseLocation.PrimaryScreenWorkingArea(ref iMonitorOrientation, ref screen_dpi_Y_primary);

                    // Ensure the initial font size is set before evaluating
                    ((TextBlock)((ToolTip)element.ToolTip).Content).FontSize = expectedFontSize;

                    // Check if the ToolTip is open, if not, set the font size; otherwise, skip the change.
                    if (!((ToolTip)element.ToolTip).IsOpen && screen_dpi_Y != screen_dpi_Y_primary)
                    {
                        // For example, screen_dpi_Y 1.5 and a primary value of 1.0 give 14 × 1.5 /
                        // 1.0 = 21.
                        double fontsize = expectedFontSize * screen_dpi_Y / screen_dpi_Y_primary;
                        ((TextBlock)((ToolTip)element.ToolTip).Content).FontSize = fontsize;
                    }
                }


                ((ToolTip)element.ToolTip).IsOpen = !((ToolTip)element.ToolTip).IsOpen; // Toggle visibility on click
            }
        }
        /// <summary>
        /// Closing the ToolTip and resetting the font to 14 means the next click scales again from
        /// the base size.
        /// </summary>
        private void InfoIcon_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                ((ToolTip)element.ToolTip).IsOpen = false; // Hide the ToolTip when the mouse leaves
                if (IsWorkaroundEnabled)
                {
                    ((TextBlock)((ToolTip)element.ToolTip).Content).FontSize = expectedFontSize;
                }
            }
        }
    }


}
