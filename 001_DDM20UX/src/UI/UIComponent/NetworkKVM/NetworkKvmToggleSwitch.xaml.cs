/*
 * A two-state switch control that shows its enabled on/off buttons when on and its disabled pair
 * when off. Clicks only raise OnClick or OffClick and never change the state, so a subscriber must
 * call SetToggle to move the switch.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DDM2._0_UX.UI.UIComponent.NetworkKVM
{
    /// <summary>
    /// Interaction logic for NetworkKvmToggleSwitch.xaml
    /// </summary>
    public partial class NetworkKvmToggleSwitch : UserControl
    {
        public delegate void ClickHandler();
        public event ClickHandler? OnClick;
        public event ClickHandler? OffClick;

        public bool _isOn = true;

        public NetworkKvmToggleSwitch()
        {
            InitializeComponent();
        }

        public void SetToggle(bool isOn)
        {
            // Both enabled buttons share one state and both disabled buttons share the other; for
            // example, SetToggle(false) collapses EnabledOnButton and EnabledOffButton and shows
            // the two disabled buttons.
            EnabledOnButton.Visibility = (isOn) ? Visibility.Visible : Visibility.Collapsed;
            EnabledOffButton.Visibility = (isOn) ? Visibility.Visible : Visibility.Collapsed;
            DisabledOnButton.Visibility = (isOn) ? Visibility.Collapsed : Visibility.Visible;
            DisabledOffButton.Visibility = (isOn) ? Visibility.Collapsed : Visibility.Visible;
            _isOn = isOn;
        }

        private void OnButton_Click(object sender, RoutedEventArgs e)
        {
            // With no subscribers, the null-conditional invoke makes the click do nothing.
            OnClick?.Invoke();
        }

        private void OffButton_Click(object sender, RoutedEventArgs e)
        {
            OffClick?.Invoke();
        }
    }
}
