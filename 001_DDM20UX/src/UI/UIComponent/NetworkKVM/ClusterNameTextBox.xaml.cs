/*
 * User control that wraps a name text box and an error text block. Every text change raises
 * ClusterNameChanged with the current text, including a change made through the ClusterName
 * setter, and pressing Enter raises ClusterNameEntered.
 */
using System;
using System.Windows;          // RoutedEventArgs
using System.Windows.Controls; // UserControl
using System.Windows.Input;    // KeyEventArgs

namespace DDM2._0_UX.UI.UIComponent.NetworkKVM
{
    public partial class ClusterNameTextBox : UserControl
    {
        public event EventHandler<string> ClusterNameChanged;
        public event EventHandler ClusterNameEntered;
        
        public string ClusterName  // getter/setter for ClusterName
        {
            get => NameTextBox.Text;
            // A null value is stored as an empty string.
            set => NameTextBox.Text = value ?? string.Empty;
        }

        public string ClusterNameError  // getter/setter for ClusterNameError
        {
            get => ErrorTextBlock.Text;
            set
            {
                ErrorTextBlock.Text = value ?? string.Empty;
                // A null or empty message also collapses the block, so clearing the error hides
                // it.
                ErrorTextBlock.Visibility = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public ClusterNameTextBox()  // constructor
        {
            InitializeComponent();
        }

        private void NameTextBox_TextChanged(object sender, TextChangedEventArgs e)  // executed whenever the text changes
        {
            ClusterNameChanged?.Invoke(this, NameTextBox.Text);
        }

        private void NameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter raises the event, and the key event is not marked handled.
            if (e.Key == Key.Enter) ClusterNameEntered?.Invoke(this, e);
        }
    }
}
