/*
 * Arranges up to four client views in a vertical stack, each tied to one screen position, and
 * fills them from a list of connected clients. SetClients hides every view, then shows and fills
 * only those whose client reports a valid position. The network interface to scan is taken from
 * the current monitor's saved settings, falling back to the first available interface. The spinner
 * dialog's cancel button is shown while the control is loaded and collapsed when it unloads.
 */
using DDM2._0_UX.DorreTia.Utility;
using DDM2._0_UX.ViewPage.NetworkKVM;
using DDMExtension.DDMHandler;
using DorreTia;
using DorreTia.Monitor;
using DorreTia.UISetting;
using ModernWpf.SampleApp.ControlPages;
using VelbeBex;
using VelbeBex.Common;
using static VelbeBex.Common.SKvmStatusForUi;
using VelbeBex.Utils;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Key = System.Windows.Input.Key;
using Panel = System.Windows.Controls.Panel;

namespace DDM2._0_UX.UI.UIComponent.NetworkKVM;

/// <summary>
///     NetworkKvm page
/// </summary>
public partial class NetworkKvmMultipleDisplaysLayout : UserControl
{
    /// <summary>
    /// Holds Item1 to Item4 in order, so a client's position is used directly as an index into this
    /// array.
    /// </summary>
    private readonly NetworkKvmMultipleDisplaysItemView[] _items;
    public EventHandler ClusterName;
    private readonly SKvmControl _skvmControl;

    /// <summary>
    /// Returns null when there is no monitor list or the current monitor's entry is null; otherwise
    /// asks the setting store for that monitor's settings.
    /// </summary>
    private NetworkKvmSetting GetSetting()
    {
        DDMHandler vDdm = DDMHandler.GetInstance();

        if (vDdm.monitorInfos == null)
            return null;
        MonitorInfo vMonitorInfo = vDdm.monitorInfos[vDdm.iCurrMonitorIndex];
        return vMonitorInfo == null ? null : ClassNetworkKvmSetting.GetInstance().GetNetworkKvmSetting(vMonitorInfo);
    }

    public NetworkKvmMultipleDisplaysLayout()
    {
        InitializeComponent();
        _skvmControl = SKvmControl.GetInstance();
        _items = new[]
        {
            Item1, Item2, Item3, Item4
        };
    }

    /// <summary>
    /// Created once per control, so the Loaded and Unloaded handlers change the same dialog
    /// instance.
    /// </summary>
    private readonly spinnerContentDialog _waitingDialog = new();

    /// <summary>
    /// Gives Item1 to Item4 the positions 0 to 3, matching the indexing used in SetClients.
    /// </summary>
    private void Page_Loaded(object sender, RoutedEventArgs e)
    {
        int index = 0;
        foreach (NetworkKvmMultipleDisplaysItemView item in _items)
        {
            item.Position = index;
            index++;
        }

        // Invoke runs the change on the UI thread and waits for it to finish before returning.
        Application.Current.Dispatcher.Invoke(() =>
        {
            _waitingDialog.btnCancel_SpinnerDialog.Visibility = Visibility.Visible;
        }, DispatcherPriority.Normal);
    }

    private void Page_Unloaded(object sender, RoutedEventArgs e)
    {
        Application.Current.Dispatcher.Invoke(() =>
        {
            _waitingDialog.btnCancel_SpinnerDialog.Visibility = Visibility.Collapsed;
        }, DispatcherPriority.Normal);
    }

    public void SetClients(List<Client> clients)
    {
        foreach (NetworkKvmMultipleDisplaysItemView view in _items)
            view.Visibility = Visibility.Collapsed;

        // Every view gets the full list count, including clients that are later skipped for an
        // invalid position.
        Item1.ClientAmount = clients.Count;
        Item2.ClientAmount = clients.Count;
        Item3.ClientAmount = clients.Count;
        Item4.ClientAmount = clients.Count;
        Item1.Expander = false;
        Item2.Expander = false;
        Item3.Expander = false;
        Item4.Expander = false;
        foreach (Client client in clients)
        {
            int position = client.MultipleDisplaysPosition;
            // Clients with an invalid position are left out, so their slot stays collapsed.
            if (!CommonUtils.IsValidPosition(position))
                continue;
            NetworkKvmMultipleDisplaysItemView view = _items[position];
            view.SetClient(client);
            view.Visibility = Visibility.Visible;
        }
    }

    private void ManageClusterButton_Click(object sender, RoutedEventArgs e)
    {
        var dialog = MISC.InitPopupStyleWindowForShowDialog();
        dialog.Content = new NetworkKvmManageClusterPage();
        dialog.Show();
    }

    /// <summary>
    /// For example, with a saved id of B and available interfaces A and B, the result is B; with a
    /// saved id of C, or none, it is A; with no settings or no interfaces, it is null.
    /// </summary>
    private string GetScanNetworkInterface()
    {
        NetworkKvmMultipleDisplaysLayout ctl = this;
        NetworkKvmSetting settings = ctl.GetSetting();
        if (settings == null)
            return null;
        List<NetworkItem> availableNetworks = NetworkUtils.GetInstance().GetAvailableNetworks();
        string interfaceId = settings.ScanInterfaceId;
        string result = string.Empty;
        if (availableNetworks.Count == 0)
        {
            return null;
        }

        if (!string.IsNullOrEmpty(interfaceId))
        {
            foreach (var item in availableNetworks)
            {
                if (item.Id.Equals(interfaceId))
                {
                    result = item.Id;
                    break;
                }
            }
        }

        if (string.IsNullOrEmpty(result))
            result = availableNetworks[0].Id;

        return result;
    }
}
