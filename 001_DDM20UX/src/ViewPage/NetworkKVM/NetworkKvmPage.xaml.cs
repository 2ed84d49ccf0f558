/*
 * Hosts the network KVM flow inside ContentGrid, where the download wizard, the PiP/PbP selection
 * wizard and the main page are each created once and swapped in by Navigate. NavigateToParent
 * leaves the flow by replacing the grandparent frame's content with a KVMPage. Handlers are hooked
 * to wizard and main-page events on load and unhooked on unload. The add-PC page taken from the
 * main page decides which branch the download wizard's Next and Finish take, and closing its
 * window can also advance the flow. Progress is stored in the current monitor's network KVM and
 * USB KVM settings, and a PxP change defers the final switch until the DDM background reports
 * Ready.
 */
using DDMExtension.DDMHandler;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DorreTia.Monitor;
using Page = System.Windows.Controls.Page;
using DorreTia.UISetting;
using DorreTia.Utility;
using static DDM2._0_UX.DorreTia.Utility.MISC;
using System.ComponentModel;
using VelbeBex;
using Window = System.Windows.Window;
using DDM2._0_UX.ViewPage.KVM;
using VelbeBex.Common;
using DDMextension.VelbeBex;
using System.Windows.Threading;
using DDM2._0_UX.UIComponent;
using DorreTia;

namespace DDM2._0_UX.ViewPage.NetworkKVM
{
    /// <summary>
    /// Network KVM Page
    /// </summary>
    public partial class NetworkKvmPage : UserControl
    {
        private Grid _parentFrame;
        /// <summary>
        /// Hosts the new KVMPage whenever NavigateToParent leaves this flow.
        /// </summary>
        private Grid _grandParentFrame;
        /// <summary>
        /// Created once and re-added by Navigate on every visit, so its state carries over between
        /// wizard steps.
        /// </summary>
        private readonly NetworkKvmMain _main = new NetworkKvmMain();
        private bool _canSingleAutoConnect = false;
        private readonly NetworkKvmWizardDownload _wizardDownload;
        private readonly NetworkKvmWizardSelectPxP _wizardSelectPxP;
        /// <summary>
        /// Starts as Undetermined and is set to SingleDisplay by GoToWizardDownload and
        /// FinishWizardSingleDisplay.
        /// </summary>
        private SKvmSetup _setup = SKvmSetup.Undetermined;
        /// <summary>
        /// Null until ShowDownloadWizard or ShowAddPcPage fetches it from the main page. Whether it
        /// is null picks the branch taken in the Next and Finish handlers.
        /// </summary>
        private NetworkKvmAddPCPage _kvmAddPCPage;
        /// <summary>
        /// Set by FinishWizardSingleDisplay when the PxP mode changed. OnReceiveDDMHandlerEvent
        /// ignores every event while this is false.
        /// </summary>
        private bool _do_Post_FinishWizardSingleDisplay = false;
        private CustomWindow window;
        /// <summary>
        /// Window that hosted the add-PC page when Next was clicked, kept so OnKvmAddPCPageClosing
        /// can detach itself from it.
        /// </summary>
        private Window _kvmAddPCPageWindow;
        /// <summary>
        /// Scanning spinner opened by ShowAddPcPage and closed by the Finish, Next, closing and
        /// PxP-finish paths.
        /// </summary>
        private readonly ModernWpf.SampleApp.ControlPages.spinnerContentDialog _progressRingDialog;

        public NetworkKvmPage(Grid parentFrame, Grid grandParentFrame)
        {
            this._parentFrame = parentFrame;
            this._grandParentFrame = grandParentFrame;
            // Emptying the parent frame drops the page it held before this one. Later navigation
            // goes through ContentGrid and the grandparent frame instead.
            _parentFrame.Children.Clear();
            // Both wizards report back through OnChildDelegate, which marks the wizard run and
            // shows the main page.
            _wizardDownload = new NetworkKvmWizardDownload(OnChildDelegate);
            _wizardSelectPxP = new NetworkKvmWizardSelectPxP(OnChildDelegate);
            _progressRingDialog = new ModernWpf.SampleApp.ControlPages.spinnerContentDialog();
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Each subscription here has a matching removal in Page_Unload. The DDMHandler
            // singleton's event keeps a reference to this page until it is removed, so the two
            // lists must stay in step.
            _wizardDownload.BackClicked += GoToWizardEntry;
            _wizardDownload.NextClicked += WizardDownload_NextClicked;
            _wizardDownload.FinishClicked += WizardDownload_FinishClicked;
            _wizardDownload.CancelClicked += GoToNetworkKvmMain;

            _wizardSelectPxP.BackClicked += GoToWizardEntry;
            // The PxP wizard's Next passes a bool telling whether the PxP mode changed, and
            // FinishWizardSingleDisplay uses it to decide whether to defer the final step.
            _wizardSelectPxP.NextClicked += FinishWizardSingleDisplay;
            _wizardSelectPxP.CancelClicked += GoToNetworkKvmMain;

            _main.SetupWizardLinkClicked += ResetWizard;
            _main.UsbKvmModeSelected += GoToUsbKvmPage;
            _main.KVMSettingLinkClicked += GoToKVMSettingPage;
            DDMHandler.GetInstance().RecieveEvent += OnReceiveDDMHandlerEvent;
        }

        /// <summary>
        /// Finish on the download wizard completes setup in single-display mode, and the branch
        /// depends on the add-PC page. With no add-PC page, a plain add-PC view is shown. When
        /// isAllSameMoniter returns false, the scanned page is handed to the main page. When it
        /// returns true, the spinner is closed before navigating and connectAll runs last, without
        /// starting SKVM or showing add-PC again.
        /// </summary>
        private void WizardDownload_FinishClicked(object sender, EventArgs e)
        {
            if(_kvmAddPCPage == null)
            {
                _main.SwitchToSingleDisplay();
                DDMextension.VelbeBex.DDMSKvmSystemManager.GetInstance().TryToStartSKVM();
                _main.ShowAddPC();
                SetIsWizardRuned(true);
                DDMExtension.Utility.MISCEX.SetNetworkKVMOn(true);
                Navigate(_main);
                // Called directly only to refresh the SKVM control UI; sender and e are not read
                // by it.
                Window_Closed(sender, e);
            }
            else if (!_kvmAddPCPage.isAllSameMoniter())
            {
                _main.SwitchToSingleDisplay();
                DDMextension.VelbeBex.DDMSKvmSystemManager.GetInstance().TryToStartSKVM();
                _main.ShowAddPC(_kvmAddPCPage, false);
                SetIsWizardRuned(true);
                DDMExtension.Utility.MISCEX.SetNetworkKVMOn(true);
                Navigate(_main);
                Window_Closed(sender, e);
            }
            else {                
                _progressRingDialog.CloseDialog();
                _main.SwitchToSingleDisplay();
                SetIsWizardRuned(true);
                DDMExtension.Utility.MISCEX.SetNetworkKVMOn(true);
                Navigate(_main);
                Window_Closed(sender, e);
                _kvmAddPCPage.connectAll();
            }
        }

        private void Page_Unload(object sender, RoutedEventArgs e)
        {
            _wizardDownload.BackClicked -= GoToWizardEntry;
            _wizardDownload.NextClicked -= WizardDownload_NextClicked;
            _wizardDownload.FinishClicked -= WizardDownload_FinishClicked;
            _wizardDownload.CancelClicked -= GoToNetworkKvmMain;
            
            _wizardSelectPxP.BackClicked -= GoToWizardEntry;
            _wizardSelectPxP.NextClicked -= FinishWizardSingleDisplay;
            _wizardSelectPxP.CancelClicked -= GoToNetworkKvmMain;

            _main.SetupWizardLinkClicked -= ResetWizard;
            _main.UsbKvmModeSelected -= GoToUsbKvmPage;
            _main.KVMSettingLinkClicked -= GoToKVMSettingPage;
            DDMHandler.GetInstance().RecieveEvent -= OnReceiveDDMHandlerEvent;
        }

        private NetworkKvmSetting GetSetting()
        {
            // Returns null when the monitor list or the entry at iCurrMonitorIndex is null. Every
            // caller returns early on null, so nothing is written without a current monitor.
            var helper = DDMHandler.GetInstance();
            if (helper.monitorInfos == null) return null;
            var monitorInfo = helper.monitorInfos[helper.iCurrMonitorIndex];
            if (monitorInfo == null) return null;

            return ClassNetworkKvmSetting.GetInstance().GetNetworkKvmSetting(monitorInfo);
        }

        private global::DorreTia.UISetting.KVMSetting GetUsbKvmSetting()
        {
            // Same lookup as GetSetting but for the USB KVM setting. Here only a null monitor list
            // makes it return null.
            var helper = DDMHandler.GetInstance();
            if (helper.monitorInfos == null) return null;
            var monitorInfo = helper.monitorInfos[helper.iCurrMonitorIndex];
            KVMSetting kvmSetting = ClassKVMSetting.GetInstance().GetKVMSetting(monitorInfo);
            return kvmSetting;
        }

        /// <summary>
        /// For DDM timing. Jump directly to the download page.
        /// </summary>
        public void ShowDownloadWizard()
        {
            Navigate(_wizardDownload);
            // The add-PC page is fetched after the wizard is shown. Keeping it in _kvmAddPCPage
            // makes Next and Finish take the add-PC branches instead of the bypass.
            NetworkKvmAddPCPage kvmAddPCPage = _main.GetAddpcPageWithScan();
            _kvmAddPCPage = kvmAddPCPage;
         }

        /// <summary>
        /// For DDM timing. Jump directly to the 'Select PiP/PbP Mode' page.
        /// </summary>
        public void ShowSelectPxPWizard()
        {
            Navigate(_wizardSelectPxP);
        }

        /// <summary>
        /// For DDM timing. Jump directly to the 'Add PCs' page.
        /// </summary>
        public void ShowNetworkKVMMainPage()
        {
            Navigate(_main);
        }

        public void ShowAddPcPage()
        {
            // Clears the suspend-for-USB-KVM flag and turns network KVM on in both settings
            // stores, all before SKVM is started and the scan begins.
            global::DorreTia.Utility.DDMNetworkKVMSettings.setNetowrkKVMSuspendForUSBKVM(false);
            global::DorreTia.Utility.DDMNetworkKVMSettings.setNetowrkKVMOn(true);
            global::DorreTia.Utility.DDMNetworkUserSettings.setNetworkKVMOn(true);

            DDMSKvmSystemManager.GetInstance().TryToStartSKVM();

            NetworkKvmAddPCPage kvmAddPCPage = _main.GetAddpcPageWithScan();
            _kvmAddPCPage = kvmAddPCPage;
            _progressRingDialog.ShowWaitDialog(global::DorreTia.Utility.LanguageLibrary.FindResourceString("NetworkKvmAddPCScanning"), 10);
            // ShowWizardDownload_NextClicked is passed as the callback, so the add-PC page can
            // trigger the same Next logic as the download wizard.
            _main.ShowAddPC(_kvmAddPCPage, true, new Action(ShowWizardDownload_NextClicked));
        }
        
        public void ShowWizardDownload_NextClicked() { 
            // The null sender and args reach only Window_Closed, which does not read them.
            WizardDownload_NextClicked(null, null);
        }

        /// <summary>
        /// Skip wizard if the user has completed it in the past.
        /// </summary>
        public void SkipWizard()
        {
            var setting = GetSetting();
            if (setting == null) return;
            // When neither last-setup flag is set, the current display mode is kept and the main
            // page is still shown.
            if (setting.IsLastSetupSingleDisplay) _main.SwitchToSingleDisplay();
            else if (setting.IsLastSetupMultipleDisplays) _main.SwitchToMultipleDisplays();
            Navigate(_main);
        }

        private void GoToWizardEntry(object sender, EventArgs e)
        {
            NavigateToParent(new KVMPage(_grandParentFrame, KVMPageStatus.None));
        }

        private void GoToNetworkKvmMain(object sender, EventArgs e)
        {
            var setting = GetSetting();
            if (setting == null) return;
            // Cancel returns to the main page only if the wizard was completed before; otherwise
            // it goes back to the KVM entry page.
            if (setting.IsWizardRuned) SkipWizard();
            else NavigateToParent(new KVMPage(_grandParentFrame, KVMPageStatus.None));
        }

        private void GoToUsbKvmPage(object sender, EventArgs e)
        {
            NavigateToParent(new KVMPage(_grandParentFrame, KVMPageStatus.UsbKvmPage));
        }

        private void GoToKVMSettingPage(object sender, EventArgs e)
        {
            var setting = GetSetting();
            if (setting == null) return;      

            // Shows the USB8 hotkey page inline when network KVM is not enabled or KVMMode is 0;
            // otherwise a separate modal settings window opens.
            if (!global::DorreTia.Utility.DDMNetworkKVMSettings.isNetworkKVMEnable() || setting.KVMMode == 0)
            {
                KVMPageUSB8 page = new KVMPageUSB8(HotkeyPageDelegate);
                Navigate(page);
            }
            else
            {
                // Queued with BeginInvoke so this handler returns before ShowDialog enters its
                // modal loop.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(() =>
                {
                    window?.Close();
                    var settingWindow = (CustomWindow)DDM2._0_UX.DorreTia.Utility.MISC.InitCustomWindowForShowDialog("NetworkKvmSettingPage", -1);
                    var parent = window?.Parent;
                    parent?.SetValue(ContentPresenter.ContentProperty, null);
                    settingWindow.UserControlContent = new NetworkKvmSettingPage(0);
                    // The main UI form is hidden only after the settings window has rendered.
                    settingWindow.ContentRendered += _window_ContentRendered;
                    settingWindow.ShowDialog();
                }));
            }
        }

        private void _window_ContentRendered(object sender, EventArgs e)
        {
            // SystemIdle priority delays the hide until the dispatcher has no other pending work.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new System.Action(() =>
            {
                // Hide the main page.
                FormHandler.GetInstance().FullUIForm.Hide();
            }));
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            VelbeBex.SKvmControl.GetInstance().UpdateUI();
        }

        /// <summary>
        /// Handles messages from the USB8 hotkey page, acting only on JOB_KVMPAGE from a
        /// KVMPageBase with status KVMPage. A param2 of NetworkKVMPage shows the main page, and
        /// InputSrcPage opens the input source page marked as called from network KVM. It returns
        /// null in every case.
        /// </summary>
        private object HotkeyPageDelegate(global::DorreTia.Communication.MessageObject mo)
        {
            object ret = null;
            switch (mo.job)
            {
                case global::DorreTia.Communication.TargetJob.JOB_KVMPAGE:
                    {
                        if (mo.obj is KVMPageBase)
                        {
                            KVMPageStatus status = (KVMPageStatus)mo.param1;
                            switch (status)
                            {
                                case KVMPageStatus.KVMPage:
                                    switch (mo.param2)
                                    {
                                        case (int)global::DorreTia.Utility.HotkeyFunTable.NetworkKVMPage:
                                            Navigate(_main);
                                            break;
                                        case (int)global::DorreTia.Utility.HotkeyFunTable.InputSrcPage:
                                            InputSourcePage.pageCallByOther = DDMExtension.Utility.PageCallByOther.NetworkKVMPage;
                                            FormHandler.GetInstance()?.FullUIForm.SwitchPageEx("InputSource");
                                            break;
                                    }
                                    break;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            return ret;
        }

        private void GoToWizardDownload(object sender, EventArgs e)
        {
            _setup = SKvmSetup.SingleDisplay;
            // _setup is assigned just before the comparison, so singleDisplaySelected is always
            // true and the single-display check item is always shown.
            bool singleDisplaySelected = (_setup == SKvmSetup.SingleDisplay);
            _wizardDownload.ShowSingleDisplayCheckItem(singleDisplaySelected);
            Navigate(_wizardDownload);

            /* When in the download wizard, always show the client ver. compares */
            if (_kvmAddPCPage != null)
            {
                _kvmAddPCPage.StartScan();
            }
        }

        /// <summary>
        /// Note: Use this._setup if you need the info
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WizardDownload_NextClicked(object sender, EventArgs e)
        {
            // Starts SKVM control, then picks the next page from the add-PC page's state. A null
            // page bypasses the scan; when isAllSameMoniter is false, the scanned page is kept;
            // when it is true, the spinner is closed and connectAll runs after navigating. The PxP
            // wizard is offered only with PiP/PbP support and iMST off, and the first two branches
            // also require a setup other than MultipleDisplays.
            try
            {
                // The lookup is skipped when the add-PC page is null, and Window.GetWindow returns
                // null when the page is not hosted in a window, so the Closing hook is attached
                // only for a live window.
                // OnKvmAddPCPageClosing unhooks itself, so it runs at most once per hook.
                _kvmAddPCPageWindow = _kvmAddPCPage == null ? null : Window.GetWindow(_kvmAddPCPage);
                if (_kvmAddPCPageWindow != null) _kvmAddPCPageWindow.Closing += OnKvmAddPCPageClosing;

                SKvmControl.GetInstance().Start();

                if (_kvmAddPCPage == null)
                {
                    // by pass scan 
                    _main.SwitchToSingleDisplay();
                    _main.ShowAddPC();

                    if (_main.GetSetup() != SKvmSetup.MultipleDisplays
                        && KvmAPI.GetPIPPBPSupported()
                        && !IsiMSTOn())
                    {
                        // The wizard is not marked run on this path; FinishWizardSingleDisplay
                        // does that when the PxP wizard's Next is clicked.
                        Navigate(_wizardSelectPxP);
                    }
                    else
                    {
                        Navigate(_main);
                        SetIsWizardRuned(true);
                        Window_Closed(sender, e);
                    } 
                }
                else if (!_kvmAddPCPage.isAllSameMoniter())
                {
                    // same as above
                    _main.SwitchToSingleDisplay();

                    if (_main.GetSetup() != SKvmSetup.MultipleDisplays
                        && KvmAPI.GetPIPPBPSupported()
                        && !IsiMSTOn())
                    {
                        Navigate(_wizardSelectPxP);
                    } else
                    {
                        Navigate(_main);
                        SetIsWizardRuned(true);
                        Window_Closed(sender, e);
                    }
                }
                else
                {
                    // need to close dialog or error after navigate to main
                    _progressRingDialog.CloseDialog();
                    _main.SwitchToSingleDisplay();

                    if (KvmAPI.GetPIPPBPSupported() && !IsiMSTOn())
                    {
                        Navigate(_wizardSelectPxP);
                    }
                    else
                    {
                        Navigate(_main);
                        SetIsWizardRuned(true);
                        Window_Closed(sender, e);
                    }
                    // Runs after navigation in both inner branches, so it follows either the PxP
                    // wizard or the main page.
                    _kvmAddPCPage.connectAll(); 
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and the flow still ends on the main page with the wizard
                // marked run.
                Logger.LogLine(ex.ToString(), LogLevel.ERROR);
                Navigate(_main);
                SetIsWizardRuned(true);
                Window_Closed(sender, e);
            }
        }

        /// <summary>
        /// Runs when the add-PC page's window starts closing and does not cancel the close.
        /// SingleDisplay and Undetermined setups are treated alike: with PiP/PbP support and iMST
        /// off the PxP wizard opens. Any other setup finishes on the main page.
        /// </summary>
        private void OnKvmAddPCPageClosing(object sender, CancelEventArgs e)
        {
            Logger.LogLine(LogLevel.DEBUG, "[OnKvmAddPCPageClosing]");
            // Unhooking first keeps a later close of the same window from running this handler
            // again.
            if (_kvmAddPCPageWindow != null) _kvmAddPCPageWindow.Closing -= OnKvmAddPCPageClosing;

            try
            {
                _progressRingDialog.CloseDialog();

                if (_main.GetSetup() == SKvmSetup.SingleDisplay
                    && KvmAPI.GetPIPPBPSupported()
                    && !IsiMSTOn())
                {
                    Navigate(_wizardSelectPxP);
                }
                else if (_main.GetSetup() == SKvmSetup.Undetermined
                    && KvmAPI.GetPIPPBPSupported()
                    && !IsiMSTOn())
                {
                    Navigate(_wizardSelectPxP);
                }
                else
                {
                    Navigate(_main);
                    SetIsWizardRuned(true);
                    Window_Closed(sender, e);
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.DEBUG, "[fail in OnKvmAddPCPageClosing]" + ex.ToString());
                Navigate(_main);
                SetIsWizardRuned(true);
                Window_Closed(sender, e);
            }
        }

        private bool IsiMSTOn()
        {
            // Reads the iMST flag from the monitor info returned for the int.MinValue argument. A
            // null result or any exception counts as off, which leaves the PxP wizard available.
            try
            {
                var mstmon = DDMExtension.Utility.MISCEX.GetMonitorInfo(int.MinValue);
                if (mstmon == null) return false;
                return mstmon.iMST;
            }
            catch (Exception ex)
            {
                Logger.LogLine(ex.ToString(), LogLevel.ERROR);
                return false;
            }
        }

        /// <summary>
        /// Completes the single-display setup from the PxP wizard. The settings are marked and the
        /// spinner closed at once. When pxpChanged is true, navigation and the mode switch wait for
        /// OnReceiveDDMHandlerEvent to see the background reach Ready; otherwise they happen here,
        /// and a failed switch is only logged.
        /// </summary>
        private void FinishWizardSingleDisplay(object sender, bool pxpChanged)
        {
            _setup = SKvmSetup.SingleDisplay;

            SetIsWizardRuned(true);
            DDMExtension.Utility.MISCEX.SetNetworkKVMOn(true);

            // need to close dialog or error after navigate to main
            _progressRingDialog.CloseDialogNow();

            if (pxpChanged)
            {
                // Will call OnReceiveDDMHandlerEvent of DDM layer upon SwitchToSingleDisplay instead
                _do_Post_FinishWizardSingleDisplay = true;
            }
            else
            {
                _do_Post_FinishWizardSingleDisplay = false;
                Navigate(_main);
                try
                {
                    _main.SwitchToSingleDisplay();
                }
                catch (Exception ex)
                {
                    Logger.LogLine(LogLevel.DEBUG, "[fail to start nkvm in single display wizard]" + ex.ToString());
                }
            }
        }

        private void SetIsWizardRuned(bool runed)
        {
            // Writes the flag to both the network KVM setting and the USB KVM setting's
            // bIsFinishNetworkKVM. When the network setting is null, neither is written.
            var setting = GetSetting();
            if (setting == null) return;
            setting.IsWizardRuned = runed;
            GetUsbKvmSetting().bIsFinishNetworkKVM = runed;
        }

        private void SetIsAllWizardPage(bool runed)
        {
            // Sets all three wizard-page flags of the USB KVM setting to the same value, looking
            // the setting up again for each.
            GetUsbKvmSetting().bIsSetupWizardPage = runed;
            GetUsbKvmSetting().bIsSelectPxPWizardPage = runed;
            GetUsbKvmSetting().bIsDownloadWizardPage = runed;
        }

        private void ResetWizard(object sender, EventArgs e)
        {
            // Clearing the flag before leaving makes a later cancel return to the KVM entry page
            // instead of skipping the wizard.
            SetIsWizardRuned(false);
            NavigateToParent(new KVMPage(_grandParentFrame, KVMPageStatus.None));
        }

        private void FinishWizardMultipleDisplays()
        {
            // The main page is shown before the mode switch. If switching, starting or showing
            // add-PC throws, the error is logged and the view stays on the main page with the
            // wizard marked run.
            SetIsWizardRuned(true);
            Navigate(_main);
            try
            {
                _main.SwitchToMultipleDisplays();
                SKvmControl.GetInstance().Start();
                _main.ShowAddPC();
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.DEBUG, "[fail to start nkvm in multiple display wizard]" + ex.ToString());
            }
        }

        private void Navigate(UserControl subPage)
        {
            // Dispatcher.Invoke runs the swap synchronously on the UI thread, so callers on other
            // threads find it done when Navigate returns. Clearing first also detaches the reused
            // sub-page instances, since a WPF element can have only one parent.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(() =>
            {
                ContentGrid.Children.Clear();
                ContentGrid.Children.Add(subPage);
            }));
        }

        private void NavigateToParent(UserControl parentPage)
        {
            // Empties this page's grid and replaces what the grandparent frame held with the given
            // page; every caller passes a new KVMPage.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(() =>
            {
                ContentGrid.Children.Clear();
                _grandParentFrame.Children.Clear();
                _grandParentFrame.Children.Add(parentPage);
            }));
        }

        private void OnReceiveDDMHandlerEvent(global::DorreTia.Communication.CommunityDataStruct args)
        {
            // Acts only while a deferred PxP finish is pending. args.Value is read as a dictionary
            // with Job and Status keys, and a failed cast or missing key is caught and logged.
            if (!_do_Post_FinishWizardSingleDisplay) return;

            try
            {
                var job = (global::DorreTia.Communication.TargetJob)((Dictionary<String, object>)args.Value)["Job"];
                switch (job)
                {
                    case global::DorreTia.Communication.TargetJob.JOB_BACKGROUND_STATUS:

                        var mbs = (global::DorreTia.Utility.MainBackgroundStatus)((Dictionary<String, object>)args.Value)["Status"];
                        if (mbs == global::DorreTia.Utility.MainBackgroundStatus.Ready)
                        {
                            if(_do_Post_FinishWizardSingleDisplay)
                            {
                                // Queued on this page's dispatcher, this sends a UI-show request
                                // for the SKVM target. It then shows the main page in
                                // single-display mode if network KVM is enabled and not disabled.
                                this.Dispatcher.BeginInvoke(() => {
                                    global::DorreTia.Communication.CommunityDataStruct cds = new global::DorreTia.Communication.CommunityDataStruct();
                                    cds.AddVal("Job", (byte)global::DorreTia.Communication.TargetJob.JOB_UISHOW);
                                    cds.AddVal("OpenTarget", global::DorreTia.Utility.HotkeyFunTable.SKVM);
                                    cds.AddVal("onMousePosition", false);
                                    DDMHandler.Clinet_RecieveEvent(cds);
                                    ClassMessageBroker.Publish_UIShow(global::DorreTia.Communication.TargetJob.JOB_UISHOW);

                                    if (global::DorreTia.Utility.DDMNetworkKVMSettings.isNetworkKVMEnable())
                                    {
                                        if (!global::DorreTia.Utility.DDMNetworkKVMSettings.isNetworkKVMDisable())
                                        {
                                            Navigate(_main);
                                            _main.SwitchToSingleDisplay();
                                        }
                                    }
                                });                               
                                // Cleared right after queuing rather than inside the queued
                                // action, so further Ready events arriving before it runs do not
                                // queue it again.
                                _do_Post_FinishWizardSingleDisplay = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(e.ToString(), LogLevel.ERROR);
            }
        }


        /// <summary>
        /// Callback shared by both wizards. For JOB_KVMPAGE sent by a NetworkKvmWizardBase, it
        /// marks the wizard run and shows the main page asynchronously; other messages are ignored.
        /// It returns int.MinValue in every case.
        /// </summary>
        private object OnChildDelegate(global::DorreTia.Communication.MessageObject mo)
        {
            object ret = int.MinValue;
            switch (mo.job)
            {
                case global::DorreTia.Communication.TargetJob.JOB_KVMPAGE:
                    {
                        if (mo.obj is NetworkKvmWizardBase)
                        {
                            Dispatcher.BeginInvoke(() => {
                                SetIsWizardRuned(true);
                                Navigate(_main);
                            });
                        }
                    }
                    break;
            }

            return ret;
        }
    }
}
