using System.Collections.ObjectModel;
using System.Windows;
using DorreTia.Utility;
using ModernWpf.Controls;

namespace DDM2._0_UX.ViewPage.NetworkKVM
{
    /// <summary>
    /// Asks to add the PCs of clientList (by client id, each drawn by PCItemWithStatus) to this
    /// PC's cluster: OK adds them, Cancel does not. No caller of the first commit opens it.
    /// </summary>
    public partial class NetworkKvmServerAddPCDialog : ContentDialog
    {
        public class PCItem
        {
            public string ClientId { get; set; }
            /// <summary>The theme the item is drawn in (null: the program's).</summary>
            public object ThemeTag { get; set; }
        }

        public static string OK => LanguageLibrary.FindResourceString("OK");
        public static string Cancel => LanguageLibrary.FindResourceString("Cancel");
        public static string AddToCluster => LanguageLibrary.FindResourceString("NetworkKVMAddToCluster");
        public static string NoPCSelected => LanguageLibrary.FindResourceString("NetworkKVMNoPCSelected");

        public ObservableCollection<PCItem> clientList { get; } = new ObservableCollection<PCItem>();

        public NetworkKvmServerAddPCDialog()
        {
            InitializeComponent();
        }

        private void ContentDialog_Loaded(object sender, RoutedEventArgs e)
        {
            DataContext = this;
            IsSecondaryButtonEnabled = clientList.Count > 0;
            tbNoPCSelected.Visibility = clientList.Count > 0 ? Visibility.Hidden : Visibility.Visible;
        }
    }
}
