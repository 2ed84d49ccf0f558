/*
 * A search box that hides its hint while focused. It shows the hint again on losing focus only if
 * the text is empty or whitespace, and on every edit it raises SearchTextChanged with the trimmed
 * text.
 */
using System.Windows;
using System.Windows.Controls;

namespace DDM2._0_UX.UI.UIComponent.NetworkKVM
{
    public partial class SearchTextBox : UserControl
    {
        public event EventHandler<string> SearchTextChanged;

        public SearchTextBox()
        {
            InitializeComponent();
        }

        private void InputTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // 隱藏提示
            HintPanel.Visibility = Visibility.Collapsed;
        }

        private void InputTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // 如果是空的，就顯示提示
            HintPanel.Visibility = string.IsNullOrWhiteSpace(InputTextBox.Text)
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        private void InputTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Null becomes empty before Trim, so subscribers always get a non-null string: "  abc
            // " arrives as "abc", and whitespace alone arrives as "".
            string text = InputTextBox.Text ?? string.Empty;
            text = text.Trim();
            SearchTextChanged?.Invoke(this, text);
        }
    }
}
