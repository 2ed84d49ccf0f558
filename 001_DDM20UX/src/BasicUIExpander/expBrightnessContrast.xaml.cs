using System.Windows;
using System.Windows.Controls;
using DorreTia.Monitor;

namespace DDM2._0_UX.BasicUIExpander
{
    /// <summary>The menu launcher's panel of brightness and contrast (BasicUI shows it in the user's order).</summary>
    public partial class expBrightnessContrast : UserControl
    {
        public expBrightnessContrast()
        {
            InitializeComponent();
            SliderBri.ValueChanged += SliderBri_ValueChanged;
        }

        /// <summary>Shows the brightness read from the monitor without writing it back.</summary>
        public void ShowBrightness(int data, int max)
        {
            SliderBri.ValueChanged -= SliderBri_ValueChanged;
            SliderBri.Maximum = max;
            SliderBri.Value = data;
            SliderBri.ValueChanged += SliderBri_ValueChanged;
        }

        /// <summary>The user's value goes to the shown monitor through the broker's VCP queue.</summary>
        private void SliderBri_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ClassMessageBroker.Publish_SetVcp(VcpTypes.VcpBrightness, e.NewValue);
        }
    }
}
