/*
 * A modal yes/no window. Description sets the message text, and each button sets DialogResult,
 * which in WPF closes a window shown with ShowDialog and returns that value to its caller.
 */
using System.Windows;
using System.Windows.Controls;

namespace DDM2._0_UX.UI.UIComponent.NetworkKVM
{
    public partial class SKvmYesNoDialog : Window
    {
        public string Description
        {
            get => DescriptionTextBlock.Text;
            set => DescriptionTextBlock.Text = value;
        }

        public SKvmYesNoDialog()
        {
            InitializeComponent();
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
