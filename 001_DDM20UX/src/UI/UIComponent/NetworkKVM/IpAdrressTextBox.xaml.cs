/*
 * A text entry user control with a hint panel that hides while the box has focus and reappears on
 * focus loss only when the text is empty or whitespace. Each edit is forwarded through
 * IPTextChanged, Enter raises IPAddressEntered, and FinishInput clears the box and shows the hint
 * again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DDM2._0_UX.UI.UIComponent.NetworkKVM
{
    public partial class IPAddressTextBox : UserControl
    {
        public event EventHandler<string>? IPTextChanged;
        public event EventHandler? IPAddressEntered;

        public IPAddressTextBox()
        {
            InitializeComponent();
        }

        private void InputTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            IPAddressHintPanel.Visibility = Visibility.Collapsed;
        }

        private void InputTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            IPAddressHintPanel.Visibility = string.IsNullOrWhiteSpace(IPTextBox.Text) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void InputTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string? text = IPTextBox.Text;
            // Subscribers always receive a non-null string.
            text ??= string.Empty;

            IPTextChanged?.Invoke(this, text);
        }

        private void InputTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // The key event is not marked handled, so it keeps routing after this.
            if (e.Key == Key.Enter)
                IPAddressEntered?.Invoke(this, e);
        }

        public void FinishInput()
        {
            IPTextBox.Text = "";
            IPAddressHintPanel.Visibility = Visibility.Visible;
        }
    }
}
