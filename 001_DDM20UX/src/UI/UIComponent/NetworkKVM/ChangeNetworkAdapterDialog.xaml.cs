/*
 * Lets the user pick a network adapter for scanning and stores its id on the current monitor's
 * network KVM setting. On load, the combo box is filled with adapters that have a gateway first,
 * and then the saved interface is preselected. Scan writes the chosen id into the setting from
 * GetSetting and closes with a true result, while cancel closes with false.
 */
using System;
using System.Collections.Generic;  // List, IEnumerable
using System.Windows;              // RoutedEventArgs, Window
using System.Windows.Controls;     // ComboBox

using DDMExtension.DDMHandler;                      // DDMHandler
using DorreTia.Monitor;                           // MonitorInfo
using DorreTia.UISetting;                         // ClassNetworkKvmSetting, NetworkKvmSetting
using VelbeBex.Utils;      

namespace DDM2._0_UX.UI.UIComponent.NetworkKVM
{
    public partial class ChangeNetworkAdapterDialog : Window
    {
        /// <summary>
        /// Combo box entry that pairs an interface id with a display name; ToString returns the
        /// name, which the combo box shows by default.
        /// </summary>
        private class AdapterItem
        {
            public string InterfaceId;
            public string Name;

            public override string ToString()
            {
                return Name;
            }
        }

        public ChangeNetworkAdapterDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Population must run first, because SelectPreviousInterface searches the items that
        /// PopulateAdapters assigns.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            PopulateAdapters();
            SelectPreviousInterface();
        }

        private void PopulateAdapters()  // Populate the network adapter list
        {
            List<NetworkItem> networks;

            networks = NetworkUtils.GetInstance().GetAvailableNetworks();    // getting available networks
            List<AdapterItem> items = new List<AdapterItem>() { };

            // Two passes keep the original order within each group: adapters without the
            // zerogateway flag come first, then flagged ones.
            foreach (NetworkItem ni in networks)
            {
                if (!ni.zerogateway)
                {
                    items.Add(new AdapterItem() { InterfaceId = ni.Id, Name = ni.Name });
                }
            }

            // Attempt to move those without a gateway down the list
            foreach (NetworkItem ni in networks)
            {
                if (ni.zerogateway)
                {
                    items.Add(new AdapterItem() { InterfaceId = ni.Id, Name = ni.Name });
                }
            }

            NetworkComboBox.ItemsSource = items;
            // The first entry is selected by default, so one adapter stays selected even if no
            // saved interface matches later.
            NetworkComboBox.SelectedIndex = 0;
        }

        private void SelectPreviousInterface()
        {
            string interfaceId = "";
            string ScanInterfaceId = GetSetting()?.ScanInterfaceId;
            bool bIsNullOrEmpty = string.IsNullOrWhiteSpace(ScanInterfaceId);

            List<NetworkItem> networks = NetworkUtils.GetInstance().GetAvailableNetworks();    // getting available networks
            
            if (!bIsNullOrEmpty)
            {
                foreach (NetworkItem ni in networks)
                    if (string.Equals(ni.Id, ScanInterfaceId))
                        interfaceId = ScanInterfaceId;
            }
            // If the saved id is blank or missing from the list, the fallback is the first network
            // in NetworkUtils' order, which can differ from the first combo entry after
            // reordering.
            if (string.IsNullOrEmpty(interfaceId) && networks.Count > 0)
            {
                interfaceId = networks[0].Id;
            }
            // If no entry matches, the index 0 selection from PopulateAdapters remains.
            foreach (object obj in NetworkComboBox.Items)
            {
                AdapterItem item = obj as AdapterItem;
                if (item != null && item.InterfaceId == interfaceId)
                    NetworkComboBox.SelectedItem = obj;
            }
        }

        private NetworkKvmSetting GetSetting()
        {
            DDMHandler ddm = DDMHandler.GetInstance();
            // Without monitor info there is no setting, and callers check for null.
            if (ddm.monitorInfos == null) 
                return null;
            MonitorInfo mi = ddm.monitorInfos[ddm.iCurrMonitorIndex];
            NetworkKvmSetting ns = ClassNetworkKvmSetting.GetInstance().GetNetworkKvmSetting(mi);
            return ns;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)  // Set a flag for later verification
        {
            this.DialogResult = false;
        }

        private void ScanButton_Click(object sender, RoutedEventArgs e)    // Save network ID for later use
        {
            AdapterItem item = NetworkComboBox.SelectedItem as AdapterItem;
            if (item == null)
                return;
            NetworkKvmSetting setting = GetSetting();
            // With no setting, nothing is stored, but the dialog still returns true.
            if (setting != null)
                setting.ScanInterfaceId = item.InterfaceId;

            this.DialogResult = true;
        }
    }
}
