/*
 * Shows one KVM client PC as a WPF list item, with its name, input source, IP address, OS and
 * online state, plus a context menu for connect, disconnect, delete and input switching. A parent
 * calls one of the four SetClient variants, which stores the client in _client and sets the texts
 * and visibilities; the click handlers and the drag start later read that stored client. Connect
 * and disconnect work runs on a background Task held in ReconnectAndDisconnectTask, and a new one
 * starts only after the previous one has finished. A reconnect result can open a PIN entry window
 * or a cluster confirmation dialog, and helper notifications become warning dialogs on the UI
 * thread. A static network flag, updated from the system manager's NetworkChanged event, is shared
 * by all items and decides how local clients are drawn.
 */
using DDM2._0_UX.ViewPage;
using DDM2._0_UX.DorreTia.Utility;
using ModernWpf.SampleApp.ControlPages;
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Controls;
using DDMextension.VelbeBex;
using System.Windows;
using DorreTia;
using static DorreTia.KvmAPI;
using DorreTia.Utility;
using DorreTia.Monitor;
using SKvm = DDMextension.VelbeBex;
using System.Windows.Input;
using VelbeBex;
using VelbeBex.Common;
using Microsoft.Win32;
using System.Security.Principal;
using VelbeBex.Utils;
using DDMextension.VelbeBex;
using System.Security.AccessControl;
using Image = System.Windows.Controls.Image;
using System.Windows.Threading;
using DDM2._0_UX.UIComponent;

namespace DDM2._0_UX.UI.UIComponent.NetworkKVM
{
    /// <summary>
    /// Interaction logic for NetworkKvmClientListItemView.xaml
    /// </summary>
    public partial class NetworkKvmClientListItemView : UserControl
    {
        /// <summary>
        /// When false, OnMouseDown returns at once, so the item cannot be dragged.
        /// </summary>
        public bool AllowDrag = false;
        PopupStyleWindow EnterPinPageWindow;
        /// <summary>
        /// Created in the constructor and shown as a wait dialog by MenuSwitchPC_Click while the
        /// main input source is being changed.
        /// </summary>
        private ModernWpf.SampleApp.ControlPages.spinnerContentDialog progressRingDialog;
        /// <summary>
        /// Static, so it is shared by every item; each call to showWarning replaces it with a new
        /// dialog.
        /// </summary>
        private static ShowMsgDialog dialog;
        /// <summary>
        /// Starts as an empty Client so handlers that read _client before any SetClient call do not
        /// dereference null; each SetClient variant replaces it, but only with a non-null client.
        /// </summary>
        private VelbeBex.Common.SKvmStatusForUi.Client _client = new VelbeBex.Common.SKvmStatusForUi.Client();
        /// <summary>
        /// Holds the last connect or disconnect job; Disconnect and Reconnect start a new job only
        /// when this is null or completed, so clicks made while a job is running are ignored.
        /// </summary>
        private Task ReconnectAndDisconnectTask = null;
        /// <summary>
        /// Static, so one NetworkChanged event updates the value for every item; it starts as true
        /// and is read only when the two local setters run, so an existing item is redrawn only
        /// when it is set again.
        /// </summary>
        private static bool WithNetwork = true;
        /// <summary>
        /// ReconnectNotified is attached to this helper only for the duration of each Reconnect
        /// call and then detached again.
        /// </summary>
        SKvmConnectHelper _connectHelper = new SKvmConnectHelper();

        public NetworkKvmClientListItemView()
        {
            InitializeComponent();
            // Subscribe the network update event
            DDMSKvmSystemManager.GetInstance().NetworkChanged += Network_Updated;
            // Removing before adding keeps the count at one subscription, both on the first load
            // after the constructor's subscription and on a reload after Unloaded.
            Loaded += (s, e) =>
            {
                DDMSKvmSystemManager.GetInstance().NetworkChanged -= Network_Updated;
                DDMSKvmSystemManager.GetInstance().NetworkChanged += Network_Updated;
            };
            // Unsubscribing stops the singleton's event from keeping a reference to this control
            // after it leaves the visual tree.
            Unloaded += (s, e) => DDMSKvmSystemManager.GetInstance().NetworkChanged -= Network_Updated;
            // The spinner is owned by the window currently shown and is closed at once, so it
            // starts hidden until MenuSwitchPC_Click opens it.
            progressRingDialog = new spinnerContentDialog();
            progressRingDialog.SetOwner(FormHandler.GetInstance()?.GetCurrentShowWindow());
            progressRingDialog?.CloseDialog();
        }

        /// <summary>
        /// A null NetworkItem means there is no network; any non-null item counts as network
        /// present.
        /// </summary>
        private void Network_Updated(object sender, NetworkItem networkinterface)
        {
            if (networkinterface != null)
            {
                WithNetwork = true;
            }
            else
            {
                WithNetwork = false;
            }
        }

        /// <summary>
        /// SetClient_Local_Single does not set this menu item itself; it reads the visibility set
        /// here to decide whether the whole context menu is shown.
        /// </summary>
        public void ShowSwitchPC(bool enabled)
        {
            MenuSwitchPC.Visibility = enabled ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Fills the item for the general case and sets the online and offline controls; only when
        /// PxPmode is 0 does it change the switch PC entry, otherwise that entry keeps its earlier
        /// visibility.
        /// </summary>
        public void SetClient(VelbeBex.Common.SKvmStatusForUi.Client client, int PCNumber, int PxPmode)
        {
            if (client == null) return;
            _client = client;
            // Set text info
            string input = string.Empty;
            // The name comes first from the source-name table, then from the
            // InputSelectNameDefault fallback, which is logged as an error, and otherwise is
            // empty; the log writes the source in hex, so source 15 appears as 0Fh.
            if (InputSelectStructure.GetInputSourceNameDefault().TryGetValue(client.MonitorSource, out input))
            {
                InputText.Text = input;
            }
            else if (InputSelectStructure.InputSelectNameDefault.TryGetValue(client.MonitorSource, out input))
            {
                Logger.LogLine(LogLevel.ERROR, $"[SetClient] monitor doesn't have Source port:{client.MonitorSource:X2}h");
                InputText.Text = input;
            }
            else
            {
                Logger.LogLine(LogLevel.ERROR, $"[SetClient] Unknown Source:{client.MonitorSource:X2}h");
                InputText.Text = string.Empty;
            }

            string pcname = string.Empty;
            // PCNumber is zero-based and shown plus one: PCNumber 0, input "A" and name "Desk"
            // give "PC 1 - A - Desk", and an empty input text gives "PC 1 - Desk".
            if (string.IsNullOrEmpty(InputText.Text))
                pcname = "PC " + (PCNumber + 1).ToString() + " - " + client.Name;
            else
                pcname = "PC " + (PCNumber + 1).ToString() + " - " + InputText.Text + " - " + client.Name;

            PCNameText.Text = pcname;
            PC_Tooltip.Content = PCNameText.Text;
            IPText.Text = "IP: " + client.Ip?.Split(":")[0];
            OSText.Text = "OS: " + client.Os;
            SelectedBorder.Visibility = client.IsLocal ? Visibility.Visible : Visibility.Collapsed;

            // The headers are reloaded on every call; a missing resource string becomes an empty
            // header instead of null.
            contextmenu_string();
            // Connect is offered only for offline clients and Disconnect only for online ones, and
            // offline rows are dimmed to half opacity.
            MenuConnect.Visibility = client.IsOnline ? Visibility.Collapsed : Visibility.Visible;
            MenuDisconnect.Visibility = client.IsOnline ? Visibility.Visible : Visibility.Collapsed;
            ClientStackPanel.Opacity = client.IsOnline ? 1 : 0.5;

            // Clicking OnlineButton disconnects the client and clicking OfflineButton reconnects
            // it, so only the action that fits the current state is visible.
            OnlineButton.Visibility = _client.IsOnline ? Visibility.Visible : Visibility.Collapsed;
            OfflineButton.Visibility = !_client.IsOnline ? Visibility.Visible : Visibility.Collapsed;
            if (PxPmode == 0)
            {
                MenuSwitchPC.Visibility = client.IsOnline ? Visibility.Visible : Visibility.Collapsed;

            }
            // The local client has no delete entry; for other clients the entry calls Leave with
            // the client id.
            MenuDelete.Visibility = client.IsLocal ? Visibility.Collapsed : Visibility.Visible;
            ClientContextMenu.Visibility = Visibility.Visible;



        }


        /// <summary>
        /// Sets the four menu headers from the language resources, using an empty string when a key
        /// is not found.
        /// </summary>
        private void contextmenu_string()
        {

            string delete_content = LanguageLibrary.FindResourceString("Delete");
            delete_content = delete_content == null ? "" : delete_content;
            MenuDelete.Header = delete_content;
            string conn_content = LanguageLibrary.FindResourceString("Connect");
            conn_content = conn_content == null ? "" : conn_content;
            MenuConnect.Header = conn_content;
            string disconn_content = LanguageLibrary.FindResourceString("Disconnect");
            disconn_content = disconn_content == null ? "" : disconn_content;
            MenuDisconnect.Header = disconn_content;
            string switchpc_content = LanguageLibrary.FindResourceString("SwitchPC");
            switchpc_content = switchpc_content == null ? "" : switchpc_content;
            MenuSwitchPC.Header = switchpc_content;

        }


        /// <summary>
        /// Differs from SetClient in four ways: it uses only the InputSelectNameDefault table, it
        /// logs an error even when the lookup succeeds, it appends "1" to the input name (so "A"
        /// shows as "A1"), and it always hides the switch PC entry.
        /// </summary>
        public void SetClient_Multiple(VelbeBex.Common.SKvmStatusForUi.Client client, int PCNumber)
        {
            if (client == null) return;
            _client = client;
            // Set text info
            string input = string.Empty;
            if (InputSelectStructure.InputSelectNameDefault.TryGetValue(client.MonitorSource, out input))
            {
                Logger.LogLine(LogLevel.ERROR, $"[SetClient_Multiple] monitor doesn't have Source port:{client.MonitorSource:X2}h");
                InputText.Text = input + "1";
            }
            else
            {
                Logger.LogLine(LogLevel.ERROR, $"[SetClient_Multiple] Unknown Source:{client.MonitorSource:X2}h");
                InputText.Text = string.Empty;
            }

            string pcname = string.Empty;
            if (string.IsNullOrEmpty(InputText.Text))
                pcname = "PC " + (PCNumber + 1).ToString() + " - " + client.Name;
            else
                pcname = "PC " + (PCNumber + 1).ToString() + " - " + InputText.Text + " - " + client.Name;

            PCNameText.Text = pcname;
            PC_Tooltip.Content = PCNameText.Text;
            IPText.Text = "IP: " + client.Ip?.Split(":")[0];
            OSText.Text = "OS: " + client.Os;

            SelectedBorder.Visibility = client.IsLocal ? Visibility.Visible : Visibility.Collapsed;
            contextmenu_string();
            MenuConnect.Visibility = client.IsOnline ? Visibility.Collapsed : Visibility.Visible;
            MenuDisconnect.Visibility = client.IsOnline ? Visibility.Visible : Visibility.Collapsed;
            ClientStackPanel.Opacity = client.IsOnline ? 1 : 0.5;

            OnlineButton.Visibility = _client.IsOnline ? Visibility.Visible : Visibility.Collapsed;
            OfflineButton.Visibility = !_client.IsOnline ? Visibility.Visible : Visibility.Collapsed;
            MenuSwitchPC.Visibility = Visibility.Collapsed;
            MenuDelete.Visibility = client.IsLocal ? Visibility.Collapsed : Visibility.Visible;
            ClientContextMenu.Visibility = Visibility.Visible;
        }
        
        /// <summary>
        /// Used for the local-PC layout: it hides the online and offline buttons and the connect
        /// and disconnect entries, and for the local client the shared network flag decides
        /// opacity, tooltip and IP text; a non-local client keeps its previous opacity and tooltip.
        /// </summary>
        public void SetClient_Local_Single(VelbeBex.Common.SKvmStatusForUi.Client client, int PCNumber)
        {
            if (client == null) return;
            _client = client;
            // Set text info
            string input = string.Empty;
            if (InputSelectStructure.GetInputSourceNameDefault().TryGetValue(client.MonitorSource, out input))
            {
                InputText.Text = input;
            }
            else if (InputSelectStructure.InputSelectNameDefault.TryGetValue(client.MonitorSource, out input))
            {
                Logger.LogLine(LogLevel.ERROR, $"[SetClient_Local_Single] monitor doesn't have Source port:{client.MonitorSource:X2}h");
                InputText.Text = input;
            }
            else
            {
                Logger.LogLine(LogLevel.ERROR, $"[SetClient_Local_Single] Unknown Source:{client.MonitorSource:X2}h");
                InputText.Text = string.Empty;
            }

            string pcname = string.Empty;
            if (string.IsNullOrEmpty(InputText.Text))
                pcname = "PC " + (PCNumber + 1).ToString() + " - " + client.Name;
            else
                pcname = "PC " + (PCNumber + 1).ToString() + " - " + InputText.Text + " - " + client.Name;

            PCNameText.Text = pcname;
            // Fetched before the branch and used only when the local client has no network.
            string withoutNetworkTooltip = LanguageLibrary.FindResourceString("NetworkKVM_NO_Network");
            IPText.Text = "IP: " + client.Ip?.Split(":")[0];
            OSText.Text = "OS: " + client.Os;
            SelectedBorder.Visibility = client.IsLocal ? Visibility.Visible : Visibility.Collapsed;

            contextmenu_string();
            if (client.IsLocal)
            {
                if (WithNetwork)
                {
                    ClientStackPanel.Opacity = 1;
                    PC_Tooltip.Content = PCNameText.Text;
                }
                else
                {
                    // Without a network the local row is dimmed, its tooltip shows the no-network
                    // text, and the IP text is replaced by "-".
                    ClientStackPanel.Opacity = 0.5;
                    PC_Tooltip.Content = withoutNetworkTooltip;
                    IPText.Text = "-";
                }
            }
            OnlineButton.Visibility = Visibility.Collapsed;
            OfflineButton.Visibility = Visibility.Collapsed;
            MenuDelete.Visibility = client.IsLocal ? Visibility.Collapsed : Visibility.Visible;
            MenuConnect.Visibility = Visibility.Collapsed;
            MenuDisconnect.Visibility = Visibility.Collapsed;

            // This method never sets MenuSwitchPC, so the context menu follows whatever
            // ShowSwitchPC or an earlier setter left: hidden when that entry is collapsed, shown
            // otherwise.
            if (MenuSwitchPC.Visibility == Visibility.Collapsed)
            {
                ClientContextMenu.Visibility = Visibility.Collapsed;                
            }
            else
            {
                ClientContextMenu.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Same as SetClient_Local_Single, except that the context menu is always collapsed
        /// whatever the switch PC entry shows.
        /// </summary>
        public void SetClient_Local_Multiple(VelbeBex.Common.SKvmStatusForUi.Client client, int PCNumber)
        {
            if (client == null) return;
            _client = client;
            // Set text info
            string input = string.Empty;
            if (InputSelectStructure.GetInputSourceNameDefault().TryGetValue(client.MonitorSource, out input))
            {
                InputText.Text = input;
            }
            else if (InputSelectStructure.InputSelectNameDefault.TryGetValue(client.MonitorSource, out input))
            {
                Logger.LogLine(LogLevel.ERROR, $"[SetClient_Local_Multiple] monitor doesn't have Source port:{client.MonitorSource:X2}h");
                InputText.Text = input;
            }
            else
            {
                Logger.LogLine(LogLevel.ERROR, $"[SetClient_Local_Multiple] Unknown Source:{client.MonitorSource:X2}h");
                InputText.Text = string.Empty;
            }

            string pcname = string.Empty;
            if (string.IsNullOrEmpty(InputText.Text))
                pcname = "PC " + (PCNumber + 1).ToString() + " - " + client.Name;
            else
                pcname = "PC " + (PCNumber + 1).ToString() + " - " + InputText.Text + " - " + client.Name;

            PCNameText.Text = pcname;
            string withoutNetworkTooltip = LanguageLibrary.FindResourceString("NetworkKVM_NO_Network");
            IPText.Text = "IP: " + client.Ip?.Split(":")[0];
            OSText.Text = "OS: " + client.Os;
            SelectedBorder.Visibility = client.IsLocal ? Visibility.Visible : Visibility.Collapsed;

            contextmenu_string();
            if (client.IsLocal)
            {
                if (WithNetwork)
                {
                    ClientStackPanel.Opacity = 1;
                    PC_Tooltip.Content = PCNameText.Text;
                }
                else
                {
                    ClientStackPanel.Opacity = 0.5;
                    PC_Tooltip.Content = withoutNetworkTooltip;
                    IPText.Text = "-";
                }
            }
            OnlineButton.Visibility = Visibility.Collapsed;
            OfflineButton.Visibility = Visibility.Collapsed;
            MenuConnect.Visibility = Visibility.Collapsed;
            MenuDisconnect.Visibility = Visibility.Collapsed;
            MenuDelete.Visibility = client.IsLocal ? Visibility.Collapsed : Visibility.Visible;
            ClientContextMenu.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Builds the drag payload from the stored client, which needs at least one entry in
        /// SingleDisplayPositions, and registers it under a format named after the type's full name
        /// so a drop target can fetch it by that same name; the drag starts only while the left
        /// button is pressed.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (!AllowDrag)
                return;
            var dragData = new NetworkKvmDragData();
            dragData.DragSource = NetworkKvmDragData.Source.ClientList;
            dragData.ClientId = _client.Id;
            dragData.SingleDisplayPosition = _client.SingleDisplayPositions[0];
            dragData.MonitorSource = _client.MonitorSource;
            DataFormat dataFormat = DataFormats.GetDataFormat(typeof(NetworkKvmDragData).FullName);
            var dragDataObject = new System.Windows.DataObject();
            dragDataObject.SetData(dataFormat.Name, dragData, false);

            if (e.LeftButton == MouseButtonState.Pressed)
                DragDrop.DoDragDrop(this, dragDataObject, System.Windows.DragDropEffects.Move);
        }

        /// <summary>
        /// The hover highlight is dark gray, and OnDragLeave sets plain white instead of restoring
        /// the earlier background.
        /// </summary>
        protected override void OnDragEnter(System.Windows.DragEventArgs e)
        {
            Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.DarkGray);
        }

        protected override void OnDragLeave(System.Windows.DragEventArgs e)
        {
            Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
        }

        private void OnlineButton_Click(object sender, RoutedEventArgs e)
        {
            Disconnect();
        }

        /// <summary>
        /// Does nothing for an empty or whitespace id; otherwise it runs SKvmControl.Disconnect on
        /// the thread pool so the UI does not block, unless an earlier job is still running.
        /// </summary>
        private void Disconnect()
        {
            if (!string.IsNullOrWhiteSpace(_client.Id))
                if ((ReconnectAndDisconnectTask == null) || (ReconnectAndDisconnectTask.IsCompleted == true))
                {
                    ReconnectAndDisconnectTask = Task.Run(() =>
                    {
                        SKvmControl.GetInstance().Disconnect(_client.Id);
                    });
                }
        }

        private void OfflineButton_Click(object sender, RoutedEventArgs e)
        {
            Reconnect();
        }
        /// <summary>
        /// Centers the dialog on the window that hosts this item: with owner Left 100 and Width 800
        /// and a dialog Width of 200, Left becomes 100 + 400 - 100 = 400.
        /// </summary>
        private void CenterDialog(Window dialog)
        {
            Window owner = System.Windows.Window.GetWindow(this);
            dialog.Left = owner.Left + (owner.Width / 2) - (dialog.Width / 2);
            dialog.Top = owner.Top + (owner.Height / 2) - (dialog.Height / 2);
        }
        /// <summary>
        /// The argument is a resource key; its text gets the client name in place of "xxx" for the
        /// four listed keys, and in place of "PC" for all others, where every occurrence is
        /// replaced, and it is then shown in an OK dialog on the UI thread.
        /// </summary>
        async private void showWarning(string error)
        {
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(async () =>
            {
                dialog = new ShowMsgDialog();
                string content = FindResource(error) as string;
                if (error == "ERRAuthenticationFailure" || error == "ERRSdpNotTheSameMonitor" || error == "ERRDifferentSetup" || error == "ERRSingleDisplayUnsupport")
                    content = content?.Replace("xxx", _client.Name);
                else
                    content = content?.Replace("PC", _client.Name);
                dialog.SetButton("OK", "");
                var res = await dialog.ShowDialog("", content, false, "", "OK");
            }));

        }

        /// <summary>
        /// The task is created cold and started afterwards. It tries a reconnect with the third
        /// argument false and, depending on the result, goes on to the PIN flow or the cluster
        /// confirmation; any other result ends the task, and warnings for it arrive through
        /// ReconnectNotified.
        /// </summary>
        private void Reconnect()
        {
            if ((ReconnectAndDisconnectTask == null) || (ReconnectAndDisconnectTask.IsCompleted == true))
            {
                ReconnectAndDisconnectTask = new Task(() =>
                {
                    _connectHelper.Notified += ReconnectNotified;
                    SKvmConnectHelper.ConnectResult res = _connectHelper.Reconnect(_client.Id, true, false);
                    _connectHelper.Notified -= ReconnectNotified;
                    if (res == SKvmConnectHelper.ConnectResult.EnterPin)
                    {
                        try
                        {
                            // Only the address part before the colon is parsed; a null or
                            // malformed Ip makes Split or Parse throw, which is caught and logged
                            // below.
                            string[] ips = _client.Ip.Split(":");
                            IPAddress address = IPAddress.Parse(ips[0]);
                            ReconnectWithPinCode(address);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogLine(LogLevel.ERROR, $"[Reconnect] reconnect with PIN failed, {ex}");
                        }
                    }
                    else if (res == SKvmConnectHelper.ConnectResult.AlreadyInCluster)
                    {
                        // The confirmation runs on the UI thread, and the reconnect with the
                        // cluster flag set to true runs on a worker thread once the user answers
                        // Yes.
                        Dispatcher.BeginInvoke(new Action(async () =>
                        {
                            ShowMsgDialog confirmDialog = new ShowMsgDialog();
                            string content = FindResource("NetworkKvmAddPCAlreadyInCluster") as string;
                            confirmDialog.Owner = FormHandler.GetInstance()?.GetCurrentShowWindow();
                            confirmDialog.SetButton("Yes", "No");
                            MyResult dialogResult = await confirmDialog.ShowDialog("", content, false, "Yes", "No");
                            // Any answer other than Yes closes the dialog and ends without a
                            // second reconnect.
                            if (dialogResult != MyResult.Yes)
                            {
                                confirmDialog.CloseDialog();
                                return;
                            }
                            // The second reconnect runs off the UI thread and is not stored in
                            // ReconnectAndDisconnectTask; notifications are still routed to
                            // warnings while it runs.
                            await Task.Run(() =>
                            {
                                _connectHelper.Notified += ReconnectNotified;
                                _connectHelper.Reconnect(_client.Id, true, true);
                                _connectHelper.Notified -= ReconnectNotified;
                            });
                        }));
                    }
                });
                ReconnectAndDisconnectTask.Start();
            }
            else
            {

            }

        }
        /// <summary>
        /// Runs on the reconnect worker; it tries ConnectIP while keeping the current host mode,
        /// and opens the PIN window only when that attempt also asks for a PIN.
        /// </summary>
        private void ReconnectWithPinCode(IPAddress address)
        {
            if (address == null)
                return;

            SKvmConnectHelper.ConnectResult res = _connectHelper.ConnectIP(address, VelbeBex.Common.SKvmSetup.KeepCurrentHostMode);
            if (res == SKvmConnectHelper.ConnectResult.EnterPin)
                ReConnectWithPinCodestep2(address, (s, e) =>
                {
                });
        }
        /// <summary>
        /// Invoke blocks the calling worker until the window has been created and shown; Show does
        /// not wait for the window to close, so the worker then continues. The page is set to
        /// resume mode with the client's id and name and is given the address to connect to.
        /// </summary>
        private void ReConnectWithPinCodestep2(IPAddress address, EventHandler connectedHandler)
        {
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                if (address == null)
                    return;

                if (EnterPinPageWindow != null)
                    EnterPinPageWindow.Close();
                CustomWindow customWindow = (CustomWindow)MISC.InitCustomWindowForShowDialog("NetworkKvmEnterPinPage1");
                DDM2._0_UX.ViewPage.NetworkKVM.NetworkKvmEnterPinPage enterPinPage = new DDM2._0_UX.ViewPage.NetworkKVM.NetworkKvmEnterPinPage(customWindow);
                enterPinPage.IsResume(_client.Id, _client.Name);

                enterPinPage.IpToConnect = address;
                if (connectedHandler != null)
                    enterPinPage.Connected += connectedHandler;
                customWindow.PageContent = enterPinPage;
                customWindow.Show();
            }), DispatcherPriority.Normal);
        }
        /// <summary>
        /// Raised on the reconnect worker thread, so it switches to the UI thread before showing
        /// the warning whose resource key is e.
        /// </summary>
        private void ReconnectNotified(object sender, string e)
        {
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                showWarning(e);
            }), DispatcherPriority.Normal);
        }
        private void MenuConnect_Click(object sender, RoutedEventArgs e)
        {
            Reconnect();
        }

        private void MenuDisconnect_Click(object sender, RoutedEventArgs e)
        {
            Disconnect();
        }

        /// <summary>
        /// Runs on the UI thread and does nothing when the id is empty or whitespace.
        /// </summary>
        private void MenuDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(_client.Id))
                SKvmControl.GetInstance().Leave(_client.Id);
        }

        /// <summary>
        /// A negative source means there is nothing to switch to. The current main input of the
        /// current monitor is read, and only if it differs is the spinner shown and SetMainSource
        /// run in the background, with any exception logged.
        /// </summary>
        private void MenuSwitchPC_Click(object sender, RoutedEventArgs e)
        {
            if (_client.MonitorSource < 0)
                return;

            int monitorIdx = ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx;
            int currentSetting = KvmAPI.GetMainInput(monitorIdx, true);

            if (currentSetting != _client.MonitorSource)
            {
                progressRingDialog.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 3, FormHandler.GetInstance()?.GetCurrentShowWindow());
                Task.Run(() =>
                {
                    try
                    {
                        DDMSKvmSystemManager.GetInstance().SetMainSource(_client.MonitorSource);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogLine(LogLevel.ERROR, $"[MenuSwitchPC_Click] failed, {ex}");
                    }
                });
            }
        }
        private void Item_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void Item_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void ClientContextGrid_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // When the sender is not a Grid or its DataContext is not a Client, e.Handled is left
            // unchanged and the menu opens as usual.
            Grid control = sender as Grid;
            if (control == null) return;
            VelbeBex.Common.SKvmStatusForUi.Client isLocalDevice = control.DataContext as VelbeBex.Common.SKvmStatusForUi.Client;
            if (isLocalDevice == null) return;

            // If it is local device then right click menu is disabled
            if (isLocalDevice.IsLocal)
                e.Handled = true;
            else
                e.Handled = false;
        }
    }

}
