/*
 * Code-behind for a license page shown inside a host window. When the page loads, it hides the
 * host window's owner. The close button closes the host window, and the hyperlink passes a fixed
 * web address to MISCLibrary.OpenPathbyExplorer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DorreTia.Utility;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// ThirdPartyLicensesPage.xaml 的互動邏輯
    /// </summary>
    public partial class ThirdPartyLicensesPage : Page
    {
        private Window parentWindow;

        public ThirdPartyLicensesPage(Window _parentWindow)
        {
            InitializeComponent();
            parentWindow = _parentWindow;
            Loaded += ThirdPartyLicensesPage_Loaded;
        }

        private void ThirdPartyLicensesPage_Loaded(object sender, RoutedEventArgs e)
        {
            // SystemIdle is the lowest dispatcher priority, so the owner is hidden only after
            // queued work such as layout and rendering of this page has run.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new Action(() =>
                {
                    parentWindow.Owner.Hide();
                }));
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            parentWindow?.Close();
        }

        private void OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the feedback handled stops WPF from shifting the whole window when a touch
            // pan runs past the scroll limits.
            e.Handled = true;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            _ = MISCLibrary.OpenPathbyExplorer("http://www.microsoft.com/exporting");
        }
    }
}
