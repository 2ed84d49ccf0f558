/*
 * Runs the first page of the KVM setup flow, where the user picks the USB or network KVM option.
 * On load it hooks the SKvmControl status event and, if the network KVM is already running and
 * online, reports a network mode change to the host straight away. It then shows the link panel
 * for the current language and runs init, which lays out the two option grids, sets the highlight
 * border and fills in the IP text. The network handlers are attached only while network KVM is
 * enabled and not disabled, and onUnloaded detaches both under the same test. Mode changes reach
 * the host as TargetJob.KVM_MODE_CHANGED through DoDelegate or OnBaseDelegate.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDMextension.VelbeBex;
using DDM2._0_UX.DorreTia.Utility;
using DDMExtension;
using VelbeBex;
using VelbeBex.Utils;
using System;
using System.Net;
using System.Runtime.Intrinsics.Arm;
using System.Runtime.Intrinsics.X86;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DorreTia.Utility.KVM;
using VelbeBex.Common;

namespace DDM2._0_UX.ViewPage.KVM
{
    /// <summary>
    /// KVMPageMain.xaml 的互動邏輯
    /// </summary>
    public partial class KVMPageMain : KVMPageBase
    {
        /// <summary>
        /// Latest client IP text set by Network_Updated. The queued dispatcher action reads this
        /// field only when it runs, so a newer event can overwrite it first; in that case only the
        /// newest address is shown.
        /// </summary>
        private string IPAddress;
        /// <summary>
        /// Chooses which option carries the highlight border. It starts at NETWORK, is forced by
        /// updateGridFocus when only one grid is visible, and otherwise changes when spNetwork or
        /// spUSB is clicked.
        /// </summary>
        public KVMType CurrentFocus { get; set; } = KVMType.NETWORK;

        public KVMPageMain(onDelegateHandler dh)
        {
            OnDelegate += dh;
            this.InitializeComponent();
        }

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                KVMSetting setting = GetSetting();
                // Network KVM must be enabled and also not disabled. These are two separate
                // settings checks, and the same nested pair guards every network step in this
                // page.
                if (DDMNetworkKVMSettings.isNetworkKVMEnable())
                {
                    if (!DDMNetworkKVMSettings.isNetworkKVMDisable())
                    {
                        // Added here and removed in onUnloaded under the same test, so a page that
                        // is unloaded stops receiving status updates from the singleton.
                        SKvmControl.GetInstance().StatusUpdated += SKvm_StatusUpdated;

                        // If the network KVM is already running and online, the host is told at
                        // once to switch to network mode. param1 is 0 here, as in Btn_Click, and
                        // param2 is the network type.
                        if (SKvmControl.GetInstance().IsRunning() &&
                            SKvmControl.GetInstance().IsOnline())
                        {
                            DoDelegate(TargetJob.KVM_MODE_CHANGED, 0, (int)KVMType.NETWORK, this);
                        }
                    }
                }

                // JP, KR, TC, SC and FR use the second link panel and every other language uses
                // the first. Only the links in the visible panel are made focusable, so keyboard
                // focus never lands on a hidden link.
                switch (DDMUserSettings.getLanguage())
                {
                    case LocalizationEnum.JP:
                    case LocalizationEnum.KR:
                    case LocalizationEnum.TC:
                    case LocalizationEnum.SC:
                    case LocalizationEnum.FR:
                        {
                            Language1.Visibility = Visibility.Hidden;
                            Language2.Visibility = Visibility.Visible;
                            hlDDPM.Focusable = hlDDM.Focusable = false;
                            hlDDM2.Focusable = hlDDPM2.Focusable = true;
                        }
                        break;
                    default:
                        {
                            Language1.Visibility = Visibility.Visible;
                            Language2.Visibility = Visibility.Hidden;
                            hlDDPM.Focusable = hlDDM.Focusable = true;
                            hlDDM2.Focusable = hlDDPM2.Focusable = false;
                        }
                        break;
                }
            }
            catch (InvalidOperationException ex)
            {
                Logger.LogLine(LogLevel.LOG_SEVERE, $"{GetType().Name} {System.Reflection.MethodInfo.GetCurrentMethod().Name} exception, e = {ex.Message}");
            }
            // Only InvalidOperationException is caught above, and init runs after the block either
            // way. The grids and IP text are therefore still laid out when the network setup fails
            // partway.
            init();
        }

        private void onUnloaded(object sender, RoutedEventArgs e)
        {
            if (DDMNetworkKVMSettings.isNetworkKVMEnable())
            {
                if (!DDMNetworkKVMSettings.isNetworkKVMDisable())
                {
                    SKvmControl.GetInstance().StatusUpdated -= SKvm_StatusUpdated;
                    DDMSKvmSystemManager.GetInstance().NetworkChanged -= Network_Updated;
                }
            }
        }

        /// <summary>
        /// Offline updates are ignored. Every online update reports the network mode change again,
        /// so the host can receive it more than once while the page is loaded.
        /// </summary>
        private void SKvm_StatusUpdated(object sender, SKvmStatusForUi status)
        {
            if (DDMNetworkKVMSettings.isNetworkKVMEnable())
            {
                if (!DDMNetworkKVMSettings.isNetworkKVMDisable())
                {
                    if (!SKvmControl.GetInstance().IsOnline()) return;

                    DoDelegate(TargetJob.KVM_MODE_CHANGED, 0, (int)KVMType.NETWORK, this);
                }
            }
        }

        /// <summary>
        /// Order matters here. initUIComponent sets grid visibility before updateGridFocus reads
        /// it, and the IP text is written once before the network-change handler begins rewriting
        /// it.
        /// </summary>
        private void init()
        {
            initSetting();
            initUIComponent();

            LocalIPAddress_textblock();

            if (DDMNetworkKVMSettings.isNetworkKVMEnable())
            {
                if (!DDMNetworkKVMSettings.isNetworkKVMDisable())
                {
                    DDMSKvmSystemManager.GetInstance().NetworkChanged += Network_Updated;
                }
            }
        }

        private void initSetting()
        {

        }

        private void initUIComponent()
        {
            initSpKVMMode();
            updateGridFocus();
        }

        /// <summary>
        /// Decides which KVM options are visible and usable, and enables Next only when at least
        /// one option can be chosen.
        /// </summary>
        private void initSpKVMMode()
        {
            DDM2._0_UX.DorreTia.Utility.MISC nMISC = new DDM2._0_UX.DorreTia.Utility.MISC();
            bool bLimitedSW = false;
            try
            {
                    global::DorreTia.Monitor.MonitorInfo mInfo = DDMExtension.Utility.MISCEX.GetMonitorInfo();
                    // This is true for LIMITED_3 only. On an exception it stays false, so the USB
                    // option then depends on port support alone.
                    bLimitedSW = mInfo.bLimitedSW == global::DorreTia.Monitor.LimitedSWType.LIMITED_3;
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.LOG_SEVERE, $"{GetType().Name} {System.Reflection.MethodInfo.GetCurrentMethod().Name} exception, e = {ex.Message}");
                bLimitedSW = false;
            }

            // The USB option needs three things: not LIMITED_3, USB upstream support, and at least
            // two upstream ports. With one port, or any failed test, this method leaves
            // gridUSB.Visibility untouched.
            if (!bLimitedSW && nMISC.isMonitorSupportUSBUpStream() && nMISC.parseSupportUSBUpstreamPortList().Count >= 2)
            {
                gridUSB.Visibility = Visibility.Visible;
            }
            // IsEnabled is queued on the dispatcher, so it is set after this method returns. It is
            // off for LIMITED_3; otherwise it is off while iMST is on.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                if (bLimitedSW) gridUSB.IsEnabled = false;
                else gridUSB.IsEnabled = !IsiMSTOn();
            }));
            // In both branches the network grid and IP row are shown only if the monitor supports
            // network KVM. When disabled, the grid is dimmed to half opacity and the wizard
            // tooltip is shown instead of hiding the grid. When network KVM is not enabled,
            // nothing here touches the network controls.
            if (DDMNetworkKVMSettings.isNetworkKVMEnable())
            {
                if (!DDMNetworkKVMSettings.isNetworkKVMDisable())
                {
                    gridNetwork.Opacity = 1;
                    NetworkKVMWizard_Tooltip.Visibility = Visibility.Hidden;
                    if (new MISC().isMonitorSupportNetworkKVM())
                    {
                        gridNetwork.Visibility = Visibility.Visible;
                        Setup_IPAddress.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        Setup_IPAddress.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    gridNetwork.Opacity = 0.5;
                    NetworkKVMWizard_Tooltip.Visibility = Visibility.Visible;
                    if (new MISC().isMonitorSupportNetworkKVM())
                    {
                        gridNetwork.Visibility = Visibility.Visible;
                        Setup_IPAddress.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        Setup_IPAddress.Visibility = Visibility.Hidden;
                    }
                }
            }
                // Next is turned off when the network option shows its disabled tooltip and USB is
                // hidden, which leaves nothing selectable. This test reads visibility, not the
                // IsEnabled value still queued above.
                if (NetworkKVMWizard_Tooltip.Visibility == Visibility.Visible && gridUSB.Visibility == Visibility.Hidden)
                {
                    btnNext.IsEnabled = false;
                }
                else
                {
                    btnNext.IsEnabled = true;
                }

                // The divider border appears only when both options are visible.
                if (gridUSB.Visibility == Visibility.Visible && gridNetwork.Visibility == Visibility.Visible)
                {
                    gridBorder.Visibility = Visibility.Visible;
                }
                
        }

        /// <summary>
        /// Places the highlight border from grid visibility and CurrentFocus. A single visible
        /// option always takes the highlight, whatever CurrentFocus held before.
        /// </summary>
        private void updateGridFocus()
        {
            if (gridUSB.Visibility == Visibility.Hidden)
            {
                CurrentFocus = KVMType.NETWORK;
                borderNetwork.Visibility = Visibility.Visible;
                borderUSB.Visibility = Visibility.Hidden;
            }
            else if (gridNetwork.Visibility == Visibility.Hidden)
            {
                CurrentFocus = KVMType.USB;
                borderNetwork.Visibility = Visibility.Hidden;
                borderUSB.Visibility = Visibility.Visible;
            }
            else
            {
                // With both grids visible and network allowed, the border follows CurrentFocus
                // exactly.
                if (!DDMNetworkKVMSettings.isNetworkKVMDisable())
                {
                    switch (CurrentFocus)
                    {
                        case KVMType.NETWORK:
                            borderNetwork.Visibility = Visibility.Visible;
                            borderUSB.Visibility = Visibility.Hidden;
                            break;
                        case KVMType.USB:
                            borderNetwork.Visibility = Visibility.Hidden;
                            borderUSB.Visibility = Visibility.Visible;
                            break;
                    }
                }
                else
                {
                    // With network disabled, its border is never shown. For example, with the
                    // default CurrentFocus of NETWORK both borders stay hidden until the user
                    // clicks spUSB.
                    switch (CurrentFocus)
                    {
                        case KVMType.NETWORK:
                            borderNetwork.Visibility = Visibility.Hidden;
                            borderUSB.Visibility = Visibility.Hidden;
                            break;
                        case KVMType.USB:
                            borderNetwork.Visibility = Visibility.Hidden;
                            borderUSB.Visibility = Visibility.Visible;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Clicks are told apart by the StackPanel's Name, and any other name leaves CurrentFocus
        /// as it was before the border is redrawn.
        /// </summary>
        private void StackPanel_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!DDMNetworkKVMSettings.isNetworkKVMDisable())
            {
                if (sender is StackPanel)
                {
                    StackPanel s = sender as StackPanel;
                    switch (s.Name)
                    {
                        case "spNetwork":
                            {
                                CurrentFocus = KVMType.NETWORK;
                            }
                            break;
                        case "spUSB":
                            {
                                CurrentFocus = KVMType.USB;
                            }
                            break;
                    }

                    updateGridFocus();
                }
            }
            else
            {
                // With network disabled, a click on spNetwork changes nothing, so focus can only
                // move to USB.
                if (sender is StackPanel)
                {
                    StackPanel s = sender as StackPanel;
                    KVMSetting setting = GetSetting();
                    switch (s.Name)
                    {
                        case "spNetwork":
                            {
                            }
                            break;
                        case "spUSB":
                            {
                                CurrentFocus = KVMType.USB;
                            }
                            break;
                    }

                    updateGridFocus();
                }
            }
        }

        /// <summary>
        /// Every button sends KVM_MODE_CHANGED with param1 0 through OnBaseDelegate. Only btnNext
        /// sets param2 to 0; other button names leave param2 as MessageObject sets it.
        /// </summary>
        private void Btn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (sender is Button)
            {
                Button b = sender as Button;

                MessageObject m = new MessageObject();
                m.job = TargetJob.KVM_MODE_CHANGED;
                m.param1 = 0;
                m.obj = this;

                switch (b.Name)
                {
                    case "btnNext":
                        m.param2 = 0;
                        break;
                }

                OnBaseDelegate(m);
            }
        }

        /// <summary>
        /// Returns false when monitor info is null or reading it throws; the exception is logged
        /// through TryCacheLogger.
        /// </summary>
        private bool IsiMSTOn()
        {
            bool bRet = false;
            try
            {
                global::DorreTia.Monitor.MonitorInfo mi = DDMExtension.Utility.MISCEX.GetMonitorInfo();
                if (mi == null) return bRet;
                bRet = mi.iMST;
            }
            catch (Exception ex)
            {
                TryCacheLogger.LogLine(ex.ToString());
                return false;
            }
            return bRet;
        }

        /// <summary>
        /// 實作當前Monitor Local IP的UI
        /// </summary>
        private void LocalIPAddress_textblock()
        {
            // When network KVM is off or disabled, the IP row and its border are hidden and no
            // address is read.
            if (DDMNetworkKVMSettings.isNetworkKVMEnable())
            {
                if (!DDMNetworkKVMSettings.isNetworkKVMDisable())
                {
                    // The localized template has its "xxx" placeholder replaced by the address. If
                    // the resource lookup returns null, Setup_IPAddress.Text is left unchanged.
                    var address = GetLocalIPAddress();
                    if (address != null)
                    {
                        string? ipAddress = LanguageLibrary.FindResourceString("KVMPageMainNetwork5");
                        if (ipAddress != null)
                        {
                            ipAddress = ipAddress?.Replace("xxx", address);
                            Setup_IPAddress.Text = ipAddress;
                        }
                    }
                    else
                    {
                        // With no client IP, the KVMPageMainNetwork6 text is shown as is.
                        string? ipAddress = LanguageLibrary.FindResourceString("KVMPageMainNetwork6");
                        if (ipAddress != null)
                        {
                            Setup_IPAddress.Text = ipAddress;
                        }
                    }
                }
                else
                {
                    expIPBorder.Visibility = Visibility.Hidden;
                    Setup_IPAddress.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                expIPBorder.Visibility = Visibility.Hidden;
                Setup_IPAddress.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Get the IP address
        /// </summary>
        public static string? GetLocalIPAddress()
        {
            // Returns null when SKvmControl has no local client IP; LocalIPAddress_textblock
            // answers that case with its fallback text.
            return SKvmControl.GetInstance().GetLocalClientIP()?.ToString();
        }

        /// <summary>
        /// 監聽網路變化事件
        /// </summary>
        private void Network_Updated(object? sender, NetworkItem? networkinterface)
        {
            // The address comes from SKvmControl, not from the event argument. It is used only
            // when both the event's interface and the current client IP are non-null; otherwise
            // the fallback text is shown.
            var address = SKvmControl.GetInstance().GetLocalClientIP();
            if (networkinterface != null && address != null)
            {
                IPAddress = address.ToString();
                // Text changes are queued to the WPF dispatcher so they run on the UI thread,
                // whatever thread raised NetworkChanged.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    string? ipAddress = LanguageLibrary.FindResourceString("KVMPageMainNetwork5");
                    if (ipAddress != null)
                    {
                        ipAddress = ipAddress?.Replace("xxx", IPAddress);
                        Setup_IPAddress.Text = ipAddress;
                    }
                }));
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    string? ipAddress = LanguageLibrary.FindResourceString("KVMPageMainNetwork6");
                    if (ipAddress != null)
                    {
                        Setup_IPAddress.Text = ipAddress;
                    }
                }));
            }
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The click is marked handled so it does not route on to parent elements.
            e.Handled = true;

            Hyperlink? hyperlink = sender as Hyperlink;
            if (hyperlink != null)
            {
                // hlDDM and hlDDM2, and hlDDPM and hlDDPM2, are the same two links in the two
                // language panels chosen in onLoaded, so each pair opens the same target. Only
                // InvalidOperationException from the open call is caught and logged.
                switch (hyperlink.Name)
                {
                    case "hlDDM":
                        {
                            #region DDM Support Form
                            string strCurDirectory = $@"https://support.example/display-manager";
                            try
                            {
                                global::DorreTia.Utility.MISCLibrary.OpenPathbyExplorer(strCurDirectory);
                            }
                            catch (InvalidOperationException ex)
                            {
                                Logger.LogLine(LogLevel.LOG_SEVERE, $"{GetType().Name} {System.Reflection.MethodInfo.GetCurrentMethod().Name} exception, e = {ex.Message}");
                            }
                            #endregion
                        }
                        break;
                    case "hlDDM2":
                        {
                            #region DDM Support Form
                            string strCurDirectory = $@"https://support.example/display-manager";
                            try
                            {
                                global::DorreTia.Utility.MISCLibrary.OpenPathbyExplorer(strCurDirectory);
                            }
                            catch (InvalidOperationException ex)
                            {
                                Logger.LogLine(LogLevel.LOG_SEVERE, $"{GetType().Name} {System.Reflection.MethodInfo.GetCurrentMethod().Name} exception, e = {ex.Message}");
                            }
                            #endregion
                        }
                        break;
                    case "hlDDPM":
                        {
                            #region DDM Support Form
                            string strCurDirectory = $@"https://support.example/peripheral-manager";
                            try
                            {
                                global::DorreTia.Utility.MISCLibrary.OpenPathbyExplorer(strCurDirectory);
                            }
                            catch (InvalidOperationException ex)
                            {
                                Logger.LogLine(LogLevel.LOG_SEVERE, $"{GetType().Name} {System.Reflection.MethodInfo.GetCurrentMethod().Name} exception, e = {ex.Message}");
                            }
                            #endregion
                        }
                        break;
                    case "hlDDPM2":
                        {
                            #region DDM Support Form
                            string strCurDirectory = $@"https://support.example/peripheral-manager";
                            try
                            {
                                global::DorreTia.Utility.MISCLibrary.OpenPathbyExplorer(strCurDirectory);
                            }
                            catch (InvalidOperationException ex)
                            {
                                Logger.LogLine(LogLevel.LOG_SEVERE, $"{GetType().Name} {System.Reflection.MethodInfo.GetCurrentMethod().Name} exception, e = {ex.Message}");
                            }
                            #endregion
                        }
                        break;
                }
            }
        }
    }
}
