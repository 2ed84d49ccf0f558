/*
 * Runs the compact, borderless monitor-control window: a stack of collapsible panels for the
 * selected monitor, a monitor picker, and a dispatcher for background messages. The constructor
 * subscribes to the message broker and application-settings events; UnLoad removes the same set.
 * BasicRecieveEvent reads a "Job" value from each message dictionary and acts on the UI. It may
 * rebuild the monitor list (ReloadUI), rebuild the panels (InitExpander), show toasts, or open
 * other windows. BasicShow sizes, places and shows the window, then reopens the last used panel.
 * Most methods read the shared monitor array and current index on hDDM and the page state on the
 * FormHandler singleton, and do nothing useful while the monitor array is null.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.Data;
using DorreTia.Data.TelemEventData;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDM2._0_UX.BasicUIExpander;
using DDM2._0_UX.DorreTia.Utility;
using ApplicationSettings = DDM2._0_UX.DorreTia.Utility.ApplicationSettings;
using DDM2._0_UX.UI;
using DDM2._0_UX.UI.UIComponent;
using DDM2._0_UX.UIComponent;
using DDM2._0_UX.ViewPage;
using DDMExtension;
using DDMExtension.DDMHandler;
using DDMExtension.Utility;
using DDMextension.BackGroundWorker;
using DDMextension.BrightContrastHotkey;
using DDMextension.EasyArrange;
using ModernWpf.SampleApp.ControlPages;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace DDM2._0_UX
{
    /// <summary>
    /// BasicUI.xaml 的互動邏輯
    /// </summary>
    public partial class BasicUI : Window
    {
        /// <summary>
        /// Shared by every BasicUI instance. The PresetContentDialog job starts it, and its Tick
        /// handler stops it before doing anything else. It works as a one-shot that moves the
        /// auto-brightness dialog onto the timer's dispatcher about 1 ms later.
        /// </summary>
        static DispatcherTimer timerDialog = new DispatcherTimer();

        /// <summary>
        /// Raised before a new monitor index is published, both from the combo box and from a
        /// "MonitorId" entry in a SendContentDialogInfo/UpdateAll message, so subscribers run while
        /// the old selection is still current.
        /// </summary>
        public delegate void OnMonitorChangeHandler();
        public event OnMonitorChangeHandler PreviewOnMonitorChangeEvent;

        public int EAPerlineCt { get; set; }


        #region ***** Local Variable ***** 

        /// <summary>
        /// Cached reference to the handler singleton. Several jobs refresh it from GetInstance
        /// before use. A null monitorInfos on it means no monitor list is ready, and most methods
        /// then return early.
        /// </summary>
        DDMExtension.DDMHandler.DDMHandler hDDM;
        EAInfo EA;
        /// <summary>
        /// Replaced wholesale: by initThemePage with the stored personalization, and by
        /// CheckTelemetry with a freshly read object.
        /// </summary>
        PersonalizeSetting personalizeSetting = new PersonalizeSetting();
        /// <summary>
        /// Starts empty; initSetting replaces it with the stored menu order for the current
        /// monitor. InitExpander builds the panel stack in the order of its MenuFuncOrder list.
        /// </summary>
        MenuLauncherOrderSetting MenuOrderSetting = new MenuLauncherOrderSetting("", "");

        List<int> lsEARecentUseId = new List<int>();
        List<int> lsEAFavoritesId = new List<int>(); 
        #endregion ***** Local Variable ***** 
        bool showNotfound = false;
		/// <summary>
		/// Native window handle, filled at the end of the constructor by EnsureHandle.
		/// MoveThisWindow and CheckVirtualDesktop pass it to native calls, so it is zero until
		/// construction finishes.
		/// </summary>
		IntPtr _hwnd;


        #region Basic UI Expander : check the _expander.cs file for the source code of individual Expander

        /// <summary>
        /// The panels currently placed in stkBasicUI, in menu order. LoadRecordExpander checks
        /// membership here before opening a remembered panel, so a panel hidden for lack of
        /// capability is never expanded.
        /// </summary>
        public List<UserControl> BasicExps = new List<UserControl>();
		/// <summary>
		/// Each panel is created once with the window and reused. InitExpander only re-adds these
		/// same instances, which is why it must detach their handlers before attaching them again.
		/// </summary>
		public expBrightnessContrast expBriCont = new expBrightnessContrast();
        expColor expColor = new expColor();
        expDisplay expDisplay = new expDisplay();
        expEA expEA = new expEA();
        expGaming expGaming = new expGaming();
        expKVM expKVM = new expKVM();
        expAudio expAudio = new expAudio();
        #endregion Basic UI Expander : check the _expander.cs file for the source code of individual Expander

        /// <summary>
        /// Set by the resize thread started for a UI-size message, and cleared at the start of
        /// onMonitorChange's dispatcher work.
        /// </summary>
        bool changeSize = false;
        /// <summary>
        /// Closed when an UpdateAll, SendContentDialogInfo or UpdateStatus message arrives.
        /// </summary>
        spinnerContentDialog WaitingDialog = new spinnerContentDialog();

        /// <summary>
        /// The scale and monitor index of the last BasicShow. The sentinels -1 and -2 make the
        /// first show always count as a monitor change. On a second show with the same scale and
        /// index, no change is flagged and the window is only repositioned.
        /// </summary>
        float curDPI = -1;
        float targetId = -2;

        /// <summary>
        /// Set when the window lost activation while the foreground app still matched this app. A
        /// later MouseReLocationUI message reads it, closes the UI once and clears it.
        /// </summary>
        bool deavtiveLoss = false;
        /// <summary>
        /// Brightness value carried by the last PresetContentDialog message. If the user answers
        /// Yes in showALSDiablog, it is synced to the auto-brightness monitors and force-set on one
        /// monitor.
        /// </summary>
        int iDialogValue = -1;

        /// <summary>
        /// Set to true on closing and on each deactivation. It is public, so it can be read from
        /// outside the class.
        /// </summary>
        public bool bWindowClose = false;


        /// <summary>
        /// Time stamp refreshed whenever the window closes or is deactivated.
        /// </summary>
        public DateTime _lastTabSwitch = DateTime.Now;

        /// <summary>
        /// Set when InitExpander adds the gaming panel, which happens only if the capability check
        /// for key "EC" passes.
        /// </summary>
        public bool bGamingContain = false;
        /// <summary>
        /// BasicUI Constructor
        /// </summary>
        public BasicUI()
        {
            // Any exception during construction is logged and swallowed, so a failure leaves a
            // window with only the steps before the failing one done.
            try
            {
                // WPF requires WindowStyle.None whenever AllowsTransparency is true, and both must
                // be set before the window is first shown, so they come before
                // InitializeComponent.
                this.WindowStyle = WindowStyle.None;
                this.AllowsTransparency = true;
                this.InitializeComponent();
                
                this.Title = Logger.Assemblytitle + "_Basic";
                this.ShowInTaskbar = false;
                // The window starts hidden, with the page marker set to "Basic". BasicShow later
                // sets APPVisable true, and the close paths set it false again.
                FormHandler.GetInstance().curPage = "Basic";
                FormHandler.GetInstance().APPVisable = false;

                // Every subscription made here has a matching removal in UnLoad. Keep the two
                // lists paired, or the static broker keeps calling into a discarded window.
                ClassMessageBroker.OnMonitorChangeEvent += onMonitorChange;
                ClassMessageBroker.Subscribe_RecvVcpData(VCPEngine_GetDataEvent);
                ClassMessageBroker.UIEvent += UIEvent;
                ApplicationSettings.OnImportStatusChangeEvent += OnApplicationSettingsImportStatusChange;
                ApplicationSettings.OnExportFinishEvent += OnApplicationSettingsExportFinish;

                // Register BasicUI BasicRecieveEvent
                DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;
                // A scan that ended before this window existed left its status with the engine.
                if (ClassMainBackground.LastStatus != null)
                    BasicRecieveEvent(ClassMainBackground.LastStatus);


                // init must run first: it sets hDDM, which ReloadUI dereferences at once.
                // Reversed, ReloadUI would throw on a null hDDM, and the outer catch would skip
                // the rest of the constructor.
                init();
                ReloadUI();

                Logger.LogLine(LogLevel.Information, "New BasicUI Finish");

                // in order for init the DPI idx, and left top location by call 'CurrentMonitorInfoDPI' !
                onMonitorChange();

                // EnsureHandle creates the native window without showing it, so MoveThisWindow can
                // position it before the first Show.
                WindowInteropHelper helper = new WindowInteropHelper(this);
                helper.EnsureHandle();
                _hwnd = helper.Handle;

                // Tick is attached on every construction while the timer is static. The 1 ms
                // interval makes the deferral nearly immediate once Start is called.
                timerDialog.Interval = TimeSpan.FromMilliseconds(1);
                timerDialog.Tick += showALSDiablog;
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "BasicUI(): " + ex.ToString());
             }
			
 
        }

        /// <summary>
        /// Asks whether to turn off automatic brightness. First it brings the UI into view and
        /// builds the dialog at idle priority, then it awaits the answer. Yes disables auto
        /// brightness, waits one second, copies iDialogValue to every auto-brightness monitor and
        /// force-sets it on one monitor. Both answers reset the total count kept by the brightness
        /// hotkey handler.
        /// </summary>
        private async void showALSDiablog (object sender, object e) 
        {
            try
            {
                // Stopping first turns the repeating DispatcherTimer into a single call per Start.
                timerDialog.Stop();
                // If nothing is visible, the basic UI is opened through the startup path.
                // Otherwise the page already on screen is re-shown, so the dialog gets a visible
                // owner.
                if (!FormHandler.GetInstance().APPVisable)
                    ApplicationStartUp.openUI(HotkeyFunTable.BasicUIOpen);
                else
                {
                    if (FormHandler.GetInstance().curPage == "Basic")
                        FormHandler.GetInstance().BasicUIForm.BasicShow(true);
                    else if (FormHandler.GetInstance().curPage == "Full")
                        this.Dispatcher.Invoke(() =>
                        {
                            FormHandler.GetInstance().FullUIForm.ShowUI("", 0);
                        });
                }
                
                // Created outside the idle callback so the same instance can be awaited with
                // ShowAsync after the callback has configured it.
                CustomDialog cd = new CustomDialog();

                // Awaiting the BeginInvoke operation waits until the idle-priority setup has
                // actually run. Owner, content and buttons are therefore in place before
                // ShowAsync.
                await System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                {
                    MISC.ClosePreviousPopup();   
                    cd.Owner = FormHandler.GetInstance()?.GetCurrentShowWindow();
                    cd.SetContent(LanguageLibrary.FindResourceString("DoYouWishToDisableAutoBrightness"));
                    cd.SetButton(0, LanguageLibrary.FindResourceString("No"));
                    cd.SetButton(1, LanguageLibrary.FindResourceString("Yes"));
                    // Button 0 ("No") is the default, so pressing Enter leaves auto brightness on.
                    cd.SetDefault(0);
                    // Clears the Content of any element currently holding the dialog, so it is not
                    // still placed there when shown.
                    cd.Parent?.SetValue(ContentPresenter.ContentProperty, null);
                }));

                Logger.LogLine(LogLevel.Error, "[BasicUI.showALSDiablog] ShowAsync");
                await cd.ShowAsync();



                bool bIsYes = false;
                // Only index 1, the "Yes" button, counts as consent. Any other index, including a
                // dialog dismissed without a button, takes the No path.
                switch (cd.actionIndex)
                {
                    case 1:
                        bIsYes = true;
                        break;
                    default:
                        bIsYes = false;
                        break;
                }

                if (bIsYes)
                {
                    BCHKHandler.GetInstance().Reset_TotalCount();
                    MonitorInfo info = MISCEX.GetMonitorInfo();
                    // Auto brightness is disabled before the value is synced. Thread.Sleep blocks
                    // the calling thread for a second between the two steps.
                    CLI.SetAutoBrightness(info, false);
                    System.Threading.Thread.Sleep(1000);
                    MISCLibrary.SyncBrightness2AllALSMonitors(info, iDialogValue);

                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => {
                        // The slider maximum is passed by ref as the maximum for the VCP call;
                        // iDialogValue is passed both by ref and by value as the new brightness.
                        int m = (int)expBriCont.SliderBri.Maximum;
                        int fCurMonitorIndex = ClassMonitorInfo.GetInstance().iCurrentMonitorSelectIndex;
                        int cursorAt = CalMonitorLocation.FindMonitorIdxByMousePoint();
                        // The monitor under the mouse wins. FindMonitorIdxByMousePoint returns -1
                        // when the cursor is on none, and then the selected index is used. For
                        // example, cursor on monitor 1 while monitor 0 is selected gives 1.
                        int hidx = (cursorAt != -1) ? cursorAt : fCurMonitorIndex;
                        ClassMonitorControllerBase.GetInstance().VcpSetCmd(hidx, GetSetMode.FORCESET, VcpTypes.VcpBrightness, ref iDialogValue, ref m, iDialogValue, 0, true);
                        // Keeps the brightness cache for that monitor equal to the value just
                        // forced, so later brightness steps start from it.
                        BCHKHandler.GetInstance().nowBri[hidx] = iDialogValue;
                    }));
                }
                else
                {
                    BCHKHandler.GetInstance().Reset_TotalCount();
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[showALSDiablog]" + ex.ToString());
            }
        }
        #region Basic UI - Loaded, Close and Release memory

        //load before window show.
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Reverses the constructor's subscriptions one for one, after queuing a collapse of all
        /// panels. Static events hold a reference to their handlers, so without this the window
        /// stays reachable and keeps reacting to messages.
        /// </summary>
        public void UnLoad()
        {
            CollapseExpander();
            ClassMessageBroker.OnMonitorChangeEvent -= onMonitorChange;
            ClassMessageBroker.Unsubscribe_RecvVcpData(VCPEngine_GetDataEvent);
            ClassMessageBroker.UIEvent -= UIEvent;
            ApplicationSettings.OnImportStatusChangeEvent -= OnApplicationSettingsImportStatusChange;
            ApplicationSettings.OnExportFinishEvent -= OnApplicationSettingsExportFinish;

            //UnRegister BasicUI RecieveEvent
            DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
        }

        /// <summary>
        /// Only collapses the panels; subscriptions stay in place.
        /// </summary>
        public void BasicUIUnLoad()
        {
            CollapseExpander();
        }

        /// <summary>
        /// Re-runs init: re-reads the handler, theme icons and menu order, and queues a panel
        /// rebuild.
        /// </summary>
        public void BasicUILoad()
        {
            init();
        }

        /// <summary>
        /// A fresh settings object is read, so the first-run flag reflects what is stored now. The
        /// flag is cleared and saved right after the page starts, so the telemetry page shows only
        /// once. A call in the background (MainMenu false, the first launch's first call) leaves
        /// the question to the call that shows the main menu.
        /// </summary>
        public void CheckTelemetry(bool MainMenu)
        {
            personalizeSetting = new PersonalizeSetting();
            Logger.LogLine(LogLevel.Information, "CheckTelemetry bTelemetryinit:" + personalizeSetting.bTelemetryinit.ToString());
            if (MainMenu && personalizeSetting.bTelemetryinit == true)
            {
                // The main window is created first with FullUIShow's first argument false, because
                // ShowTelemetry copies its position and size and uses it as the dialog owner.
                FormHandler.GetInstance().FullUIForm.FullUIShow(false, "", false, false);
                ShowTelemetry(MainMenu);
                personalizeSetting.bTelemetryinit = false;
                personalizeSetting.SaveTelemetryInit();
            }
        }

        /// <summary>
        /// Calls FullUIShow with the same arguments as CheckTelemetry, but only while network data
        /// access is still in the NotYet state; any other state does nothing.
        /// </summary>
        public void CheckNetworkAccess()
        {
            if (DDMUserSettings.getNetworkDataAccess() == DDMUserSettings.NetworkDataAccessState.NotYet)
            {
                FormHandler.GetInstance().FullUIForm.FullUIShow(false, "", false, false);
            }
        }

        #endregion Basic UI - Loaded, Close and Release memory

        #region Basic UI loading UI Elements, hotkey (always handled by Full UI), initialization.

        /// <summary>
        /// The order matters. initSetting runs synchronously and loads MenuOrderSetting, while
        /// initThemePage and InitExpander only queue idle-priority work. The queued rebuild
        /// therefore always reads the order just loaded.
        /// </summary>
        private void init()
        {
            hDDM = DDMHandler.GetInstance();
            initThemePage();
            initSetting();

            InitExpander();
        }

        private void initSetting()
        {
            // With no monitor list, the previous order is kept. Otherwise the order is looked up
            // by the current monitor key and the name at iCurrMonitorIndex.
            if (hDDM.monitorInfos != null)
                MenuOrderSetting = ClassMenuLauncherOrderSetting.GetInstance().GetOrderSetting(hDDM.sCurrMonitorKey, hDDM.monitorInfos[hDDM.iCurrMonitorIndex].name);
        }

        //initialize basic UI Page Theme
        private void initThemePage()
        {
            // Runs at idle priority. Only Dark and Light swap the menu and audio icons; any other
            // theme value leaves the current images in place.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                personalizeSetting = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();
                if (personalizeSetting.Theme == ColorTheme.Dark)
                {
                    ImgMenu.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icon/Menu_D.png"));
                    expAudio.ImgAudio.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icon/Audio_D.png"));
                }
                    
                else if (personalizeSetting.Theme == ColorTheme.Light)
                {
                    ImgMenu.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icon/Menu_L.png"));
                    expAudio.ImgAudio.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Icon/Audio_L.png"));
                }
            }));   
        }

        #endregion Basic UI loading UI Elements, hotkey, initialization. 

        #region   Expander Element
        /// <summary>
        /// Rebuilds the panel stack at idle priority. It detaches old handlers, clears the stack
        /// and the list, re-adds panels by menu order and capability, re-attaches handlers, then
        /// sets each panel's enabled state from the current monitor.
        /// </summary>
        public void InitExpander()
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                #region - Clear previous delegate and element -
                // The panel instances are reused. Without detaching first, every rebuild would add
                // one more copy of each handler, and a single click would navigate several times.
                unDelegateInitExpander();
                stkBasicUI.Children.Clear();
                BasicExps.Clear();
                #endregion
                #region - Re-initlize delegate and element -
                MISC misc = new MISC();

                MonitorInfo info = MISCEX.GetMonitorInfo();
                // Each order entry is mapped through totalFuncs to a key. Keys that match no
                // panel, or whose capability check fails, are skipped, so the stack can hold fewer
                // panels than the order list while keeping its sequence.
                for (int k = 0; k < MenuOrderSetting.MenuFuncOrder.Count; k++)
                {
                    string lbItemExpKey = MonitorCategoryTable.totalFuncs[MenuOrderSetting.MenuFuncOrder[k]];
                    if (lbItemExpKey == "lbBrightnessAndContrast")
                        BasicExps.Add(expBriCont);
                    else if (lbItemExpKey == "Color")
                        BasicExps.Add(expColor);
                    else if (lbItemExpKey == "Display" && MonitorCapabilities.IsDDMShowDisplayPage(info))
                        BasicExps.Add(expDisplay);
                    else if (lbItemExpKey == "EasyArrange")
                        BasicExps.Add(expEA);
                    else if (lbItemExpKey == "Gaming" && misc.isCapabilityStringContainKey("EC"))
                    {
                        BasicExps.Add(expGaming);
                        bGamingContain = true;
                    }
                    else if (lbItemExpKey == "KVM" &&
                             ((misc.isMonitorSupportUSBUpStream() == true && misc.parseSupportUSBUpstreamPortList()?.Count >= 2) ||
                              misc.isMonitorSupportNetworkKVM() == true))
                        BasicExps.Add(expKVM);
                    else if (lbItemExpKey == "Audio" && misc.isMonitorSupportAudio())
                        BasicExps.Add(expAudio);
                }
                #endregion Re-initlize delegate and element - 
                #region Subscribe the brightness expander

                // Handlers go on all seven panels, including ones left out of the stack.
                // unDelegateInitExpander removes them all on the next rebuild.
                expBriCont.expander.Expanded += exp_Expanded;
                expColor.expander.Expanded += exp_Expanded;
                expDisplay.expander.Expanded += exp_Expanded;
                expEA.expander.Expanded += exp_Expanded;
                expGaming.expander.Expanded += exp_Expanded;
                expKVM.expander.Expanded += exp_Expanded;
                expAudio.expander.Expanded += exp_Expanded;

                expBriCont.expander.MouseEnter += expander_MouseEnter;
                expColor.expander.MouseEnter += expander_MouseEnter;
                expDisplay.expander.MouseEnter += expander_MouseEnter;
                expEA.expander.MouseEnter += expander_MouseEnter;
                expGaming.expander.MouseEnter += expander_MouseEnter;
                expKVM.expander.MouseEnter += expander_MouseEnter;
                expAudio.expander.MouseEnter += expander_MouseEnter;
                #endregion Subscribe the brightness expander
                #region Re-load the Expander to the UI Stackpanel
                foreach (UserControl UI in BasicExps)
                {
                    stkBasicUI.Children.Add(UI);
                }
                #endregion Re-load the Expander to the UI Stackpanel
                #region *** Old local control eveht handle : for those button in each expander *** 

                expColor.HyperlinkButton.Click += HyperlinkButton_Click;
                expBriCont.exBriContHyperlinkButton.Click += HyperlinkButton_Click;
                expBriCont.exBriConSchHyperlink.Click += HyperlinkButton_Click;
                expDisplay.hlResolution.Click += HyperlinkButton_Click;
                expKVM.linkSetupNow.Click += hb_Click;

                expEA.AddProfile_Hyperlink.Click += EA_Hyperlink_Click;
                expEA.AddProfile2_Hyperlink.Click += EA_Hyperlink_Click;
                expEA.More_Hyperlink.Click += EA_Hyperlink_Click;
                #endregion ***** Old local control eveht handle : for those button in each expander ***** 
                #region *** Setting Expander's status upon the data obtain from current monitor *** 
                // bEnable stays true only when there is no monitor list or the current monitor's
                // bLimitedSW is LimitedOnlyHID. Any other value disables the brightness, color,
                // display, gaming and audio panels below.
                bool bEnable = true;

                if (hDDM.monitorInfos != null && 
                    hDDM.monitorInfos[hDDM.iCurrMonitorIndex].bLimitedSW != LimitedSWType.LimitedOnlyHID)
                {
                    bEnable = false;
                }

                expBriCont.expander.IsEnabled = bEnable;
                expColor.expander.IsEnabled = bEnable;
                expDisplay.expander.IsEnabled = bEnable;
                expGaming.expander.IsEnabled = bEnable;
                expAudio.expander.IsEnabled = bEnable;

                // Network-KVM monitors always get an enabled KVM panel. In every other case it
                // follows bEnable.
                if (misc.isMonitorSupportNetworkKVM() == true)
                    expKVM.expander.IsEnabled = true;
                else if (misc.isMonitorSupportUSBUpStream() == true && misc.parseSupportUSBUpstreamPortList()?.Count >= 2)
                {
                    expKVM.expander.IsEnabled = bEnable;
                }
                else
                    expKVM.expander.IsEnabled = bEnable;

                // CM HDR ON not allow to change Brightness
                if (hDDM.monitorInfos != null && (hDDM.monitorInfos[hDDM.iCurrMonitorIndex].IsWindowsHDROn ||
                    MISCLibrary.IsMonitorF2_6On(info)))
                {
                    // Applied after bEnable, so Windows HDR or the F2_6 check disables brightness
                    // even when bEnable is true.
                    expBriCont.expander.IsEnabled = false;
                }

                // The color panel is disabled whenever the capability check says no color page,
                // regardless of bEnable. The easy-arrange panel is never disabled here.
                if (hDDM.monitorInfos != null && !MonitorCapabilities.IsDDMShowColorPage(hDDM.monitorInfos[hDDM.iCurrMonitorIndex]))
                {
                    expColor.expander.IsEnabled = false;
                }
                #endregion Setting Expander's status upon the data obtain from current monitor                
            }));
        }
        /// <summary>
        /// Dispatches on the hyperlink's Tag: "AddProfile" opens the easy-arrange page on sub-page
        /// 1, and "More" opens it on sub-page 0. Any other tag, or a sender that is not a
        /// Hyperlink, does nothing.
        /// </summary>
        private void EA_Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Hyperlink)
            {
                switch ((((Hyperlink)sender).Tag as string))
                {
                    case "AddProfile":
                       
                        FormHandler.GetInstance().curPageType = "EasyArrange";
                        FormHandler.GetInstance().curSubPage = 1;
                        GotoMainMenu("EasyArrange", 1);
                        break;
                    case "More":
                        FormHandler.GetInstance().curPageType = "EasyArrange";
                        FormHandler.GetInstance().curSubPage = 0;
                        GotoMainMenu("EasyArrange", 0);
                        break;
                }
            }
        }

        /// <summary>
        /// Function for adjust the auto expand item and position of Expander.
        /// </summary>
        /// <returns></returns>
        private bool AllExpCollapse ()
        {
            bool _bret = true;
            if (expBriCont.expander.IsExpanded == true)
                 _bret = false;
            else if (expColor.expander.IsExpanded == true)
                    _bret = false;
            else if (expDisplay.expander.IsExpanded == true)
                    _bret = false;
            else if (expEA.expander.IsExpanded == true)
                    _bret = false;
            else if (expGaming.expander.IsExpanded == true)
                    _bret = false;
            else if (expKVM.expander.IsExpanded == true)
                _bret = false;
            else if (expAudio.expander.IsExpanded == true)
                _bret = false;
            return _bret;
        }
        /// <summary>
        /// Mirrors the attachments in InitExpander one for one. Removing a handler that was never
        /// attached is a no-op for C# events, so the first rebuild can call this safely.
        /// </summary>
        public void unDelegateInitExpander()
        {

            expBriCont.expander.Expanded -= exp_Expanded;
            expColor.expander.Expanded -= exp_Expanded;
            expDisplay.expander.Expanded -= exp_Expanded;
            expEA.expander.Expanded -= exp_Expanded;
            expGaming.expander.Expanded -= exp_Expanded;
            expKVM.expander.Expanded -= exp_Expanded;
            expAudio.expander.Expanded -= exp_Expanded;

            expBriCont.expander.MouseEnter -= expander_MouseEnter;
            expColor.expander.MouseEnter -= expander_MouseEnter;
            expDisplay.expander.MouseEnter -= expander_MouseEnter;
            expEA.expander.MouseEnter -= expander_MouseEnter;
            expGaming.expander.MouseEnter -= expander_MouseEnter;
            expKVM.expander.MouseEnter -= expander_MouseEnter;
            expAudio.expander.MouseEnter -= expander_MouseEnter;

            expBriCont.exBriContHyperlinkButton.Click -= HyperlinkButton_Click;
            expBriCont.exBriConSchHyperlink.Click -= HyperlinkButton_Click;
            expColor.HyperlinkButton.Click -= HyperlinkButton_Click;
            expDisplay.hlResolution.Click -= HyperlinkButton_Click;
            expKVM.linkSetupNow.Click -= hb_Click;

            expEA.AddProfile_Hyperlink.Click -= EA_Hyperlink_Click;
            expEA.AddProfile2_Hyperlink.Click -= EA_Hyperlink_Click;
            expEA.More_Hyperlink.Click -= EA_Hyperlink_Click;
        }

        /// <summary>
        /// Close all expanded item
        /// </summary>
        private void CollapseExpander()
        {
            // Queued at idle priority, so the panels collapse after the caller has returned. In
            // UnLoad this happens after the subscriptions are already removed.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                expBriCont.expander.IsExpanded = false;
                expColor.expander.IsExpanded = false;
                expDisplay.expander.IsExpanded = false;
                expEA.expander.IsExpanded = false;
                expGaming.expander.IsExpanded = false;
                expKVM.expander.IsExpanded = false;
                expAudio.expander.IsExpanded = false;
            }));
            

        }
        #endregion

        #region Basic UI - Show, Hide, UI Event Hander, MoveDDMwindow, Telemetry and Language Setting

        /// <summary>
        /// Hides the window registered on FormHandler, then trims the process working set. Errors
        /// are logged with their message only.
        /// </summary>
        public void BasicUIHide()
        {
            try
            {
                FormHandler.GetInstance().BasicUIForm.Hide();
                ReleaseMemory();
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[BasicUIHide] error:" + ex.Message);
            }
        }
        /// <summary>
        /// Compares the current virtual desktop index with the last one recorded on FormHandler. If
        /// they differ, the window is moved onto the current desktop through its handle and the new
        /// index is stored. Any exception is swallowed.
        /// </summary>
        private void CheckVirtualDesktop()
        {
            try
            {
                int idx = ClassEASetting.getVirtualDesktopIndex_();
                Logger.LogLine(LogLevel.Information, "[CheckVirtualDesktop] BASIC urr:" + idx.ToString() + ", pres:" + FormHandler.VirtualDesktopIndex);
                if (FormHandler.VirtualDesktopIndex != idx)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        ClassEASetting.MoveActiveWindow(FormHandler.GetInstance().BasicUIForm._hwnd);
                    }));
                   FormHandler.VirtualDesktopIndex = idx;
                }
            }
            catch
            {

            }

        }
        /// <summary>
        /// Posts the work to this window's dispatcher, so broker callers on other threads don't
        /// block. Open and close are acted on only when the basic window exists, the main window is
        /// absent or fully transparent, and the navigation window is not showing. Otherwise, if the
        /// navigation window is showing, the main window is brought to the top.
        /// </summary>
        private void UIEvent(TargetJob job)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Logger.LogLine(LogLevel.Information, "Basic UIEvent");
                if (FormHandler.GetInstance().BasicUIForm != null &&
                    (FormHandler.GetInstance().FullUIForm == null || FormHandler.GetInstance().FullUIForm.Opacity == 0) &&
                    !FormHandler.GetInstance().NavigationWindowShow)
                {

                    switch (job)
                    {
                        // Order: queue a collapse of the panels, mark the app invisible, hide and
                        // trim memory, reset the page marker, then tell listeners the UI closed.
                        case TargetJob.CloseUI:
                            {
                                CollapseExpander();
                                
                                Logger.LogLine(LogLevel.Information, "Basic UIEvent CloseUI");
                                // reset UIForm Hotkey setting
                                FormHandler.GetInstance().APPVisable = false;                                
                                BasicUIHide();
                                FormHandler.GetInstance().curPage = "Basic";
                                ClassMessageBroker.Publish_UIShow(TargetJob.CloseUI);
                                break;
                            }
                        case TargetJob.OpenUI:
                            {
                                // The desktop check comes first, so BasicShow places the window on
                                // the desktop the user is on.
                                CheckVirtualDesktop ();

                                Logger.LogLine(LogLevel.Information, "Basic UIEvent OpenUI");
                                BasicShow();
                                break;
                            }
                            
                    } //End of switch

                }
                else if (FormHandler.GetInstance().NavigationWindowShow)
                {
                    FormHandler.GetInstance().FullUIForm.DDMTopScreen();
                }
            }), null);
        }

        /// <summary>
        /// Clicks at the top-left corner of DDMBasicGrid, then puts the mouse back. Absolute
        /// mouse_event coordinates are scaled to 0–65535 across the primary screen size. For
        /// example, x = 960 on a 1920-pixel-wide screen gives 960 × 65536 / 1920 = 32768, plus one
        /// unit.
        /// </summary>
        public void DoMouseClick()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    Point pt = DDMBasicGrid.PointToScreen(new Point(0, 0));
                    Point MousePt = CalMouseLocation.GetMousePosition();
                    int screenWidth = NativeMethods.GetSystemMetrics((int)SystemMetric.SM_CXSCREEN);
                    int screenHeight = NativeMethods.GetSystemMetrics((int)SystemMetric.SM_CYSCREEN);
                    int X = (int)pt.X * 65536 / screenWidth;
                    int Y = (int)pt.Y * 65536 / screenHeight;
                    X = X + 1;
                    Y = Y + 0;
                    Logger.LogLine("DoMouseClick:" + X.ToString() + "," + Y.ToString(), LogLevel.Information);
                    // One event moves to the point and sends both button-down and button-up,
                    // giving a single left click there.
                    NativeMethods.mouse_event((uint)(MKF_MOUSEEVENT.MOUSEEVENTF_MOVE | MKF_MOUSEEVENT.MOUSEEVENTF_ABSOLUTE | MKF_MOUSEEVENT.MOUSEEVENTF_LEFTDOWN | MKF_MOUSEEVENT.MOUSEEVENTF_LEFTUP), X, Y, 0, 0);
                    // The second event moves the pointer back to where it was before the click,
                    // with no button flags.
                    X = (int)MousePt.X * 65536 / screenWidth;
                    Y = (int)MousePt.Y * 65536 / screenHeight;
                    NativeMethods.mouse_event((uint)(MKF_MOUSEEVENT.MOUSEEVENTF_MOVE | MKF_MOUSEEVENT.MOUSEEVENTF_ABSOLUTE), X, Y, 0, 0);
                }
                catch (Exception ex)
                {
                    Logger.LogLine("DoMouseClick error:" + ex.Message, LogLevel.Information);
                }
            }));
        }


        /// <summary>
        /// Shows the window at the mouse's monitor (onMousePosition) or at the taskbar position of
        /// the primary or named monitor. fromSplash is a DeviceID; when it matches a monitor, that
        /// monitor's index replaces the primary's. Deactivated is detached at the start and
        /// re-attached at the end, so the hide and show steps inside don't trigger the
        /// close-on-deactivate handler.
        /// </summary>
        public void BasicShow(bool onMousePosition = false, string fromSplash = null)
        {
            FormHandler.GetInstance().BasicUIForm.Deactivated -= Window_Deactivated;
            DDMextension.Utility.DCMStatusHandler.GetInstance()?.InvalidateDCMStatus();
            if ( FormHandler.GetInstance().curPage == "SplashBasic" )
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => {
                    FormHandler.GetInstance().SplashBasicForm.Hide();
                }));
            }
            if (DDMHandler.GetInstance().monitorInfos == null)
                return;
            
            Dispatcher.Invoke(new Action(() =>
            {
                // Records the desktop the window is shown on; CheckVirtualDesktop later compares
                // against this value.
                FormHandler.VirtualDesktopIndex = ClassEASetting.getVirtualDesktopIndex_();
                Logger.LogLine("!!~~~~BasicShow FormHandler.VirtualDesktopIndex:" + FormHandler.VirtualDesktopIndex, LogLevel.Information);
                // Get screen DPI
                bool bMonitorChange = false;

                LanguageHandler.checkLanguage();
                Point pointOrigin = new Point(0, 0);
                int idx = 0; //monitor index
                float uiscale = 1.0f;        //scaling;
                Point realOrigin = new Point(0, 0);
                // The mouse path fills idx, uiscale and realOrigin from the monitor under the
                // cursor. The other path starts from the primary screen, and fromSplash may then
                // replace idx.
                if (onMousePosition)
                {
                    //Get Current monitor information.
                    pointOrigin = CalMouseLocation.CurrentMonitorWorkingAreaDPI(ref idx, ref uiscale, ref realOrigin);
                    // The first show gives curDPI == -1, so the inner test fails and a change is
                    // flagged. Later shows flag a change only if the scale or monitor index
                    // differs from the last show.
                    if (!(curDPI != -1 && curDPI == uiscale && targetId != -2) || targetId != idx) //the same screen DPI and ID will not trigger dpichange.
                    {
                        bMonitorChange = true;
                    }
                }
                else
                {
                    //Get monitor information for taskbra and autopop.
                    pointOrigin = CalMouseLocation.PrimaryScreenWorkingArea(ref idx, ref uiscale);
                    if (fromSplash != null)
                    {
                        // A DeviceID with no match leaves idx at the primary screen's index.
                        for ( int fx = 0; fx < DDMHandler.GetInstance().monitorInfos.Length; fx ++ )
                        {
                            if ( DDMHandler.GetInstance().monitorInfos[fx].DeviceID == fromSplash )
                            {
                                idx = fx;
                                break;
                            }
                        }
                    }
                    if (!(curDPI != -1 && curDPI == uiscale && targetId != -2) || targetId != idx) //the same screen DPI and ID will not trigger dpichange.
                    {
                        bMonitorChange = true;
                    }                    
                }
                // Stored after the comparison, so the next show compares against this one.
                curDPI = uiscale;
                targetId = idx;


                int selectedIdx = cbMonitor.SelectedIndex;
                // Set only when it differs and is valid. Setting SelectedIndex raises
                // SelectionChanged, which publishes the index if the handler is attached.
                if (selectedIdx != idx && idx != -1)
                {
                    this.cbMonitor.SelectedIndex = idx;
                }

				int uiwidth = UISetting.BasicUIWidth;
				int uiheight = UISetting.BasicUIHeight;

                float UIScaleRate = 1.0f;

                // The window shrinks only when the working area, converted to scale-independent
                // units, is smaller than the design size. With a 400×800 design, a 1920×1040 area
                // at scale 1.5 becomes 1280×693.3, so rateHeight 0.867 wins and the window is
                // about 347×693. The rate never exceeds 1.
                if (pointOrigin.X / uiscale < uiwidth || pointOrigin.Y / uiscale < uiheight)
                {
                    float rateWidth = (float)pointOrigin.X / uiscale / uiwidth;
                    float rateHeight = (float)pointOrigin.Y / uiscale / uiheight;
                    UIScaleRate = Math.Min(rateWidth, rateHeight);
                }

                int width = Convert.ToInt32(uiwidth * UIScaleRate);
                int height = Convert.ToInt32(uiheight * UIScaleRate);
                
                Point point = new Point();
                Logger.LogLine(LogLevel.Information, "Basic UIEvent OpenUI");

                // For hotkeyConfig, it will need to try to hide first to reload all control.
                if (FormHandler.GetInstance().FullUIForm != null && FormHandler.GetInstance().curPage == "Full")
                {
                    //hide full while basic UI is shown from hotkey
                    FormHandler.GetInstance().FullUIForm.HideUI();
                }
                if (onMousePosition)
                {
                    // After a monitor change, the window is hidden and moved natively onto the
                    // target monitor first. Then WPF Left/Top are set from the second helper.
                    // Without a change, only Left/Top are updated.
                    if (bMonitorChange)
                    {
                        //Set DDM position before show.
                        FormHandler.GetInstance().BasicUIForm.Hide();

                        point = CalMouseLocation.CurrentMonitorInfoDPI(width, height, uiscale);
                        System.Drawing.Rectangle monitorRect = new System.Drawing.Rectangle((int)point.X, (int)point.Y, width, height);
                        MoveThisWindow(monitorRect);

                        point = CalMouseLocation.CurrentMonitorInfoDPI1(width, height, uiscale);
                        FormHandler.GetInstance().BasicUIForm.Left = point.X;
                        FormHandler.GetInstance().BasicUIForm.Top = point.Y;
                    }
                    else
                    {
                        point = CalMouseLocation.CurrentMonitorInfoDPI1(width, height, uiscale);
                        FormHandler.GetInstance().BasicUIForm.Left = point.X;
                        FormHandler.GetInstance().BasicUIForm.Top = point.Y;
                    }
                    FormHandler.GetInstance().BasicUIForm.Width = width;
                    FormHandler.GetInstance().BasicUIForm.Height = height;
                }
                else
                {
                    // The taskbar path always hides, moves natively, sizes, then computes the
                    // position again after sizing before setting Left/Top.
                    point = CalMouseLocation.checkTaskBarPosition(width, height);
                    FormHandler.GetInstance().BasicUIForm.Hide();


                    System.Drawing.Rectangle notifyRect = new System.Drawing.Rectangle((int)point.X, (int)point.Y, width, height);
                    MoveThisWindow(notifyRect);

                    FormHandler.GetInstance().BasicUIForm.Width = width;
                    FormHandler.GetInstance().BasicUIForm.Height = height;

                    //Always show the fixed position
                    point = CalMouseLocation.checkTaskBarPosition(width, height);
                    FormHandler.GetInstance().BasicUIForm.Left = point.X;
                    FormHandler.GetInstance().BasicUIForm.Top = point.Y;
                }
                FormHandler.GetInstance().APPVisable = true;
                FormHandler.GetInstance().curPage = "Basic";
                // Toggling Topmost on and off raises the window to the front of the z-order
                // without leaving it always on top.
                FormHandler.GetInstance().BasicUIForm.Topmost = true;
                FormHandler.GetInstance().BasicUIForm.Topmost = false;
                FormHandler.GetInstance().BasicUIForm.Show();
                FormHandler.GetInstance().BasicUIForm.Activate();
                FormHandler.GetInstance().BasicUIForm.Focus();
                // Opens the remembered panel using BasicExps as built by the last rebuild.
                // BasicUILoad then queues a fresh rebuild that runs at idle priority afterwards.
                LoadRecordExpander();
                BasicUILoad();
                ClassMessageBroker.Publish_UIShow(TargetJob.OpenUI);

                ClassMessageBroker.Publish_ChangeUILocation(idx);

                //For UI event handle hotkey 'V'
                ApplicationStartUp.bDDMforegroundApp = true;
                Logger.LogLine(LogLevel.Information, "[Set bDDMforegroundApp true]");

                // A pending silent-telemetry request is cleared before the page is shown, so it
                // runs once. The main window is created first because ShowTelemetry positions the
                // dialog over it.
                if (DDMUserSettings.isSilentShowTelemetry())
                {
                    Logger.LogLine(LogLevel.Error, $"ShowTelemetry Page, trigger from Menu Launcher, isSilentShowTelemetry={DDMUserSettings.isSilentShowTelemetry()}");
                    DDMUserSettings.setSilentShowTelemetry(false);
                    FormHandler.GetInstance().CreateMainMenu();
                    ShowTelemetry(false);
                }
             }));

            // Re-attached only after everything above has run, so any later loss of activation
            // goes through Window_Deactivated.
            FormHandler.GetInstance().BasicUIForm.Deactivated += new EventHandler(Window_Deactivated);
        }

        /// <summary>
        /// To decide which Expander will remain.
        /// </summary>
        public void LoadRecordExpander()
        {
            if (hDDM.monitorInfos[hDDM.iCurrMonitorIndex].bLimitedSW != LimitedSWType.LimitedOnlyHID)
            {
                FormHandler.GetInstance().curPageType = "EasyArrange";
                expEA.expander.IsExpanded = true;
            }
            else
            {
                if (hDDM.monitorInfos[hDDM.iCurrMonitorIndex].IsWindowsHDROn && FormHandler.GetInstance().curPageType == "BrightnessContrast")
                {
                    FormHandler.GetInstance().curPageType = "EasyArrange";
                    expEA.expander.IsExpanded = true;
                    return;
                }

                bool bfail = false;
                switch (FormHandler.GetInstance().curPageType)
                {
                    case "None":
                        break;
                    case "BrightnessContrast":
                        if (BasicExps.Contains(expBriCont))
                            expBriCont.expander.IsExpanded = true;
                        else
                            bfail = true;
                        break;
                    case "Color":
                        if (BasicExps.Contains(expColor))
                            expColor.expander.IsExpanded = true;
                        else
                            bfail = true;
                        break;
                    case "Display":
                        if (BasicExps.Contains(expDisplay))
                            expDisplay.expander.IsExpanded = true;
                        else
                            bfail = true;
                        break;
                    case "EasyArrange":
                        if (BasicExps.Contains(expEA))
                            expEA.expander.IsExpanded = true;
                        else
                            bfail = true;
                        break;
                    case "Gaming":
                        if (BasicExps.Contains(expGaming))
                            expGaming.expander.IsExpanded = true;
                        else
                            bfail = true;
                        break;
                    case "KVM":
                        if (BasicExps.Contains(expKVM))
                            expKVM.expander.IsExpanded = true;
                        else
                            bfail = true;
                        break;
                    case "Audio":
                        if (BasicExps.Contains(expAudio))
                            expAudio.expander.IsExpanded = true;
                        else
                            bfail = true;
                        break;
                    default:
                        FormHandler.GetInstance().curPageType = "EasyArrange";
                        expEA.expander.IsExpanded = true;
                        break;
                }

                if (bfail)
                {
                    FormHandler.GetInstance().curPageType = "EasyArrange";
                    expEA.expander.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Two native moves: first to a rectangle one pixel narrower and shifted one pixel right
        /// without repainting, then to the exact rectangle with repainting. The second call is
        /// therefore always a real change, even when the window already sits at rect.
        /// </summary>
        public void MoveThisWindow(System.Drawing.Rectangle rect)
        {
            //Move this window to the coordinate, Set it to the center of the screen!
            NativeMethods.MoveWindow(_hwnd, rect.Left + 1, rect.Top, rect.Width - 1, rect.Height, false);
            NativeMethods.MoveWindow(_hwnd, rect.Left, rect.Top, rect.Width, rect.Height, true);
        }
        /// <summary>
        /// Awaits the network-access consent popup, then acts on the stored state. Enable or
        /// ConsentWithoutSharing shows the analytics page modally over the main window with the
        /// same bounds. Disable turns network access off. Any other state does nothing. FullUIForm
        /// must already exist, which both callers ensure.
        /// </summary>
        public async void ShowTelemetry(bool MainMenu)
        {
            try
            {
                var res = MyResult.Nothing;
                res = await NetworkAccessHandlerUX.GetInstance().popupNetworkAccessinit();

                if (DDMUserSettings.getNetworkDataAccess() == DDMUserSettings.NetworkDataAccessState.Enable
                    || DDMUserSettings.getNetworkDataAccess() == DDMUserSettings.NetworkDataAccessState.ConsentWithoutSharing)
                {
                    // Invoke blocks the awaiting continuation until the modal ShowDialog inside it
                    // returns.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                    {
                        CustomWindow customWindow = (CustomWindow)MISC.InitCustomWindowForShowDialog("AnalyticsPage");
                        customWindow.Top = FormHandler.GetInstance().FullUIForm.Top;
                        customWindow.Left = FormHandler.GetInstance().FullUIForm.Left;
                        customWindow.Height = FormHandler.GetInstance().FullUIForm.Height;
                        customWindow.Width = FormHandler.GetInstance().FullUIForm.Width;
                        customWindow.Owner = (Window)FormHandler.GetInstance().FullUIForm;
                        customWindow.ShowDialog();
                    }));

                }
                else if (DDMUserSettings.getNetworkDataAccess() == DDMUserSettings.NetworkDataAccessState.Disable)
                {
                    NetworkAccessHandlerUX.GetInstance().DisableNetworkAccess();

                }

            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Information, ex.ToString());
            }
        }


        /// <summary>
        /// Language Setting
        /// </summary>
        public void updateLanguage()
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                if (hDDM.monitorInfos == null)
                    return;

                try
                {
                    if (MonitorCategoryTable.IsUPSeries(hDDM.monitorInfos[hDDM.iCurrMonitorIndex].name))
                    {
                        expBriCont.lbBrightnessAndContrast.Text = LanguageLibrary.FindResourceString("lbLuminance");
                    }
                    else
                    {
                        expBriCont.lbBrightnessAndContrast.Text = LanguageLibrary.FindResourceString("lbBrightnessAndContrast");
                    }
                }
                catch
                {

                }
            }));
        }
        #endregion Basic UI - Show, Hide, UI Event Hander, MoveDDMwindow.

        #region VCP Data Event handle  (also handle user change)

        /// <summary>
        /// To handle DataRecieve for :
        /// 1. OpenUI
        /// 2. CloseUI
        /// 3. Resize
        /// 4. ReloadUI, 
        /// 5. Update language
        /// 6. Telemetry and toast notifications
        /// </summary>
        /// <param name="args">object of CommunityDataStruct </param>
        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            try
            {
                TargetJob jobResult = (TargetJob)((Dictionary<string, object>)args.Value)["Job"];
                switch (jobResult)
                {
                    case TargetJob.ClearInputSourceNameDefault:
                        {
                            InputSelectStructure.ClearInputSourceNameDefault();
                            break;
                        }
                    case TargetJob.MainMenuHelp:
                        {
                            // The help, update, network-KVM and settings pages open only when a
                            // monitor list exists and the background status is Ready. Otherwise
                            // the message is dropped.
                            if (DDMHandler.GetInstance().monitorInfos != null && NotifyIconHandler.status == MainBackgroundStatus.Ready)
                            {
                                FormHandler.GetInstance().CreateMainMenu();
                                FormHandler.GetInstance().FullUIForm.openHelpPage();
                            }
                            break;
                        }
                    case TargetJob.MainMenuUpdate:
                        {
                            if (DDMHandler.GetInstance().monitorInfos != null && NotifyIconHandler.status == MainBackgroundStatus.Ready)
                            {
                                FormHandler.GetInstance().CreateMainMenu();
                                FormHandler.GetInstance().FullUIForm.openSettingUpdatePage();
                            }

                            break;
                        }
                    case TargetJob.MainMenuNetworkKVM:
                        {
                            if (DDMHandler.GetInstance().monitorInfos != null && NotifyIconHandler.status == MainBackgroundStatus.Ready)
                            {
                                // curPageType is set before FullUIShow, so the main window opens
                                // with KVM as its current page type.
                                FormHandler.GetInstance().curPageType = "KVM";
                                FormHandler.GetInstance().FullUIForm.FullUIShow(false, "", true, true);
                            }
                            break;
                        }
                    case TargetJob.NetworkKVMSetting:
                        {
                            if (DDMHandler.GetInstance().monitorInfos != null && NotifyIconHandler.status == MainBackgroundStatus.Ready)
                            {
                                FormHandler.GetInstance().CreateMainMenu();
                                FormHandler.GetInstance().FullUIForm.openNetworkKVMSettingPage();
                                FormHandler.GetInstance().FullUIForm.FullUIShow(false, "", true, true);
                            }
                            break;
                        }
                    // After a language change: refresh labels now, refresh the notify icon and
                    // ready text at idle, then rewrite schedule preset names into the new
                    // language.
                    case TargetJob.UpdateNotification:
                        {
                            updateLanguage();

                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                NotifyIconHandler.GetInstance().refreshNotifyIcon();
                                new MISC().showReadyInfo2Notify();
                            }));

                            
                            MonitorInfo[] last = MISCEX.GetMonitorInfos();
                            if (last != null && last.Length != 0)
                            {
                                // Auto-brightness monitors are skipped. For the others, a profile
                                // keeps its name if the user renamed it. Otherwise, if it differs
                                // from the day or night resource text, it takes that text, and the
                                // schedule is saved at most once per monitor. A missing resource
                                // makes s null, and the name is then set to null.
                                foreach (var info in last)
                                {
                                    if (MISCLibrary.IsALSSupport(info))
                                        continue;
                                    bool bSaveSchedule = false;
                                    var sch = DDMMonitorSettings.getBriConSchedule(info.name, info.ServiceTag);
                                    if (sch != null)
                                    {
                                        if (!sch.Profile1.IsOverwrittenPresetName)
                                        {
                                            string s = System.Windows.Application.Current.TryFindResource("SchBriCon_Day") as string;
                                            if (!sch.Profile1.PresetName.Equals(s))
                                            {
                                                sch.Profile1.PresetName = s;
                                                bSaveSchedule = true;
                                            }
                                        }
                                        if (!sch.Profile2.IsOverwrittenPresetName)
                                        {
                                            string s = System.Windows.Application.Current.TryFindResource("SchBriCon_Night") as string;
                                            if (!sch.Profile2.PresetName.Equals(s))
                                            {
                                                sch.Profile2.PresetName = s;
                                                bSaveSchedule = true;
                                            }
                                        }
                                        if (bSaveSchedule)
                                            DDMMonitorSettings.setBriConSchedule(info.name, info.ServiceTag, sch);
                                    }
                                }
                            }
                            break;
                        }
                    case TargetJob.UpdateMessage:
                        {
                            // Acts only when "UpdateAvailable" is present and true. A critical
                            // update shows the critical toast. If "onlynotify" is also true, the
                            // break inside the try leaves the switch, so no versions or next-check
                            // time are recorded.
                            if (((Dictionary<string, object>)args.Value).ContainsKey("UpdateAvailable") && (bool)((Dictionary<string, object>)args.Value)["UpdateAvailable"])
                            {
                                try
                                {
                                    bool showAvailable = false;

                                    if (((Dictionary<string, object>)args.Value).ContainsKey("critical")
                                        && (bool)((Dictionary<string, object>)args.Value)["critical"])
                                    {
                                        showAvailable = ToastHandler.GetInstance().ShowToast(ToastTitle.UpdateAvailable, ToastMsg.UpdateCrititcalDetect);
                                        if ( ((Dictionary<string, object>)args.Value).ContainsKey("onlynotify") && (bool)((Dictionary<string, object>)args.Value)["onlynotify"] )
                                        {
                                            break;
                                        }
                                    }
                                    else
                                        showAvailable = ToastHandler.GetInstance().ShowToast(ToastTitle.UpdateAvailable, ToastMsg.UpdateAvailable);

                                    if (showAvailable)
                                    {
                                        List<UpdateInfo> FWUpdateList = new List<UpdateInfo>();
                                        string DDMSWNewest = "2.0.0.0";
                                        if (((Dictionary<string, object>)args.Value).ContainsKey("FWUpdateList"))
                                            FWUpdateList = (List<UpdateInfo>)((Dictionary<string, object>)args.Value)["FWUpdateList"];
                                        if (((Dictionary<string, object>)args.Value).ContainsKey("DDMSWNewest"))
                                            DDMSWNewest = ((Dictionary<string, object>)args.Value)["DDMSWNewest"].ToString();

                                        //no need to save on toast, because MessageCenterPage only refresh when load the page
                                        Dictionary<string, string> ToastClick = new Dictionary<string, string>();
                                        ToastClick = DDMUserSettings.getOTAPromptInfo();
                                        // Per firmware model: a stored version that differs is
                                        // overwritten, and an unseen model is added. For example,
                                        // stored A→1.0 with list A→1.1 and B→2.0 records A as 1.1
                                        // and adds B as 2.0.
                                        for (int i = 0; i < FWUpdateList.Count; i++)
                                        {
                                            if (ToastClick.ContainsKey(FWUpdateList[i].ModelName))
                                            {
                                                if (ToastClick[FWUpdateList[i].ModelName] != FWUpdateList[i].ToVersion)
                                                {
                                                    Logger.LogLine(LogLevel.Error, string.Format("[AutoCheckUpdate] Update FW {0}:{1} -> {2}", FWUpdateList[i].ModelName, ToastClick[FWUpdateList[i].ModelName], FWUpdateList[i].ToVersion));
                                                    DDMUserSettings.setOTAPromptInfo(FWUpdateList[i].ModelName, FWUpdateList[i].ToVersion);
                                                }
                                            }
                                            else
                                            {
                                                Logger.LogLine(LogLevel.Error, string.Format("[AutoCheckUpdate] Update FW {0}:{1}", FWUpdateList[i].ModelName, FWUpdateList[i].ToVersion));
                                                ToastClick.Add(FWUpdateList[i].ModelName, FWUpdateList[i].ToVersion);
                                                DDMUserSettings.setOTAPromptInfo(FWUpdateList[i].ModelName, FWUpdateList[i].ToVersion);
                                            }
                                        }
                                        if (ToastClick.ContainsKey("DDMSWNewest"))
                                        {
                                            if (ToastClick["DDMSWNewest"] != DDMSWNewest && DDMSWNewest != "2.0.0.0")
                                            {
                                                Logger.LogLine(LogLevel.Error, string.Format("[AutoCheckUpdate] Update DDMSWNewest:{0} -> {1}", ToastClick["DDMSWNewest"], DDMSWNewest));
                                                DDMUserSettings.setOTAPromptInfo("DDMSWNewest", DDMSWNewest);
                                            }
                                        }
                                        else if (DDMSWNewest != "2.0.0.0")
                                        {
                                            DDMUserSettings.setOTAPromptInfo("DDMSWNewest", DDMSWNewest);
                                        }

                                        // The next automatic check is scheduled
                                        // OTAService.NextCheckIntervalDay days from now and stored
                                        // in US date format.
                                        DateTime currentDateTime = DateTime.Now;
                                        DateTime nextDateTime = currentDateTime.AddDays(OTAService.NextCheckIntervalDay);
                                        string OTANextCheckTime = OTAService.Convert2StringUSFormat(nextDateTime);
                                        DDMUserSettings.SetOTANextCheckTime(OTANextCheckTime);
                                        Logger.LogLine(LogLevel.Error, string.Format("OTA AutoCheckUpdate set OTANextCheckTime:{0}", OTANextCheckTime));
                                    }
                                    else
                                    {
                                        Logger.LogLine(LogLevel.Error, string.Format("OTA ToastHandler show notification fail. Wait for the next 24 hour check."));
                                    }
                                }
                                catch
                                {
                                    Logger.LogLine(LogLevel.Error, string.Format("OTA prompt check fail. Wait for the next 24 hour check."));
                                }

                            }
                            else
                            {
                                Logger.LogLine(LogLevel.Error, string.Format("[BASIC]FormHandler.GetInstance().NavigationWindowShow:" + FormHandler.GetInstance().NavigationWindowShow));
                            }

                            break;
                        }

                    case TargetJob.NoteIconStatus:
                        {
                            // The message must carry "Status" and "Text"; they go straight to the
                            // notify icon.
                            MainBackgroundStatus status = (MainBackgroundStatus)((Dictionary<string, object>)args.Value)["Status"];
                            string text = ((Dictionary<string, object>)args.Value)["Text"].ToString();
                            NotifyIconHandler.GetInstance().changeStatus(status, text);
                            break;
                        }
                    case TargetJob.UpdateExit:
                        {
                            MISC.ExitDDM();
                            break;
                        }
                    // Both jobs run at idle priority: close the waiting dialog, resize if a
                    // UI-size key is present, publish a new monitor index if "MonitorId" is
                    // present, and refresh the easy-arrange panel.
                    case TargetJob.UpdateAll:
                    case TargetJob.SendContentDialogInfo:
                        {
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                            {
                                WaitingDialog.CloseDialog();
                                if (((Dictionary<string, object>)args.Value).ContainsKey("OnlyChangeUISize")
                                    || ((Dictionary<string, object>)args.Value).ContainsKey("ChangeUISize"))
                                {
                                    // The resize runs only on the basic page. It waits 500 ms on a
                                    // separate thread, then computes the size on the dispatcher
                                    // and stores the returned rate as ResizedScale.
                                    if (FormHandler.GetInstance().curPage == "Basic")
                                    {
                                        //The UI will show incorrectly if fire method in UI thread !
                                        Thread t = new Thread(() =>
                                        {
                                            changeSize = true;
                                            Thread.Sleep(500);
                                            this.Dispatcher.Invoke(new Action(() =>
                                            {
                                                UISetting.ResizedScale = BasicUIResize();
                                            }));
                                        });
                                        t.Start();
                                    }
                                }

                                if (((Dictionary<string, object>)args.Value).ContainsKey("MonitorId"))
                                {
                                    if (PreviewOnMonitorChangeEvent != null)
                                        PreviewOnMonitorChangeEvent();

                                    int idx = (int)((Dictionary<string, object>)args.Value)["MonitorId"];
                                    ClassMessageBroker.Publish_SetMonitorIndex(idx);
                                }

                                // Collapsing and re-expanding raises Expanded again, so
                                // exp_Expanded runs for the easy-arrange panel as if it had just
                                // been opened.
                                if (expEA.expander.IsExpanded)
                                {
                                    expEA.expander.IsExpanded = false;
                                    expEA.expander.IsExpanded = true;
                                }
                            }));

                            break;
                        }
                    // Collapse the panels and refresh hDDM. A null list returns at once. An empty
                    // array is turned into null, with NotFound status and a close request.
                    // Otherwise the monitor list and panels are rebuilt, and toasts for
                    // LimitedOnlyHID monitors are removed by "name_DeviceID".
                    case TargetJob.ReloadUI:
                        {
                            Logger.LogLine(LogLevel.Error, "[BasicUI] recieve reloadUI");

                            CollapseExpander ();
                            hDDM = DDMHandler.GetInstance();
                            if (hDDM.monitorInfos == null)
                                return;

                            //no dcc
                            if (hDDM.monitorInfos != null && hDDM.monitorInfos.Length < 1)
                            {
                                DDMHandler.GetInstance().monitorInfos = null;
                                NotifyIconHandler.GetInstance().changeStatus(MainBackgroundStatus.NotFound, LanguageLibrary.FindResourceString("NotFound"));
                                ClassMessageBroker.Publish_CloseUI();
                            }
                            else
                            {
                                ReloadUI();

                                try
                                {
                                    foreach (MonitorInfo info in hDDM.monitorInfos)
                                    {
                                        if (info.bLimitedSW == LimitedSWType.LimitedOnlyHID)
                                            ToastHandler.RemoveToast(info.name + "_" + info.DeviceID, "");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.LogLine(LogLevel.Error, "RemoveToast error:" + ex.Message.ToString());
                                }
                            }
                            break;
                        }
                    case TargetJob.RefreshUI:
                        {
                            Logger.LogLine(LogLevel.Error, "[BasicUI] recieve RefreshUI");
                            hDDM = DDMHandler.GetInstance();
                            int cbMonitorSelectedIndex = 0;

                            // Invoke at idle priority reads the combo selection on the dispatcher
                            // and waits for it, so the comparison below uses the current value.
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(()=> {
                                cbMonitorSelectedIndex = cbMonitor.SelectedIndex;
                            }));

                            //in case no dcc, and once connections after which the #total-1 doesn't equal to the currIndex.
                            if (hDDM.monitorInfos != null && hDDM.monitorInfos.Length < 1)
                            {
                                DDMHandler.GetInstance().monitorInfos = null;
                                NotifyIconHandler.GetInstance().changeStatus(MainBackgroundStatus.NotFound, LanguageLibrary.FindResourceString("NotFound"));
                                ClassMessageBroker.Publish_CloseUI();
                            }
                              //monitor count changed or monitor display order changed
                            else if (hDDM.monitorInfos != null &&
                                (hDDM.monitorInfos.Length != cbMonitor.Items.Count || cbMonitorSelectedIndex != hDDM.iCurrMonitorIndex))
                            {
                                ReloadUI();
                            }
                            break;
                        }
                    case TargetJob.UpdateUI:
                        {
                            // "UpdateUI" holds the VCP code as a byte, and "NOW"/"MAX" the value
                            // and maximum. They are passed to the same handler the broker calls,
                            // which only acts on brightness.
                            VcpTypes vcpTypes = (VcpTypes)Convert.ToByte(((Dictionary<string, object>)args.Value)["UpdateUI"]);
                            int updateUI_NOW = Convert.ToInt32(((Dictionary<string, object>)args.Value)["NOW"]);
                            int updateUI_MAX = Convert.ToInt32(((Dictionary<string, object>)args.Value)["MAX"]);

                            VCPEngine_GetDataEvent(vcpTypes, updateUI_NOW, updateUI_MAX);
                            break;
                        }
                    case TargetJob.CloseUI:
                        {

                            bool ShowSplash = false;
                            if (hDDM != null && hDDM.monitorInfos == null)
                                ShowSplash = true;

                            hDDM = DDMHandler.GetInstance();
                            // A "Conn" value of false means the connection is gone: the monitor
                            // list is cleared and the icon shows NotFound. A close request is
                            // published in every case.
                            if (((Dictionary<string, object>)args.Value).ContainsKey("Conn") && !Convert.ToBoolean(((Dictionary<string, object>)args.Value)["Conn"]))
                            {
                                DDMHandler.GetInstance().monitorInfos = null;
                                NotifyIconHandler.GetInstance().changeStatus(MainBackgroundStatus.NotFound, LanguageLibrary.FindResourceString("NotFound"));
                            }

                            ClassMessageBroker.Publish_CloseUI();


                            break;
                        }
                    // During a firmware update the monitor list is cleared and the icon shows
                    // updating. When "CLI" is false, a toast names the monitor by replacing "XXX"
                    // in the localized message with "Model".
                    case TargetJob.CLIFWupdate:
                        {
                            hDDM = DDMHandler.GetInstance();
                            DDMHandler.GetInstance().monitorInfos = null;
                            NotifyIconHandler.GetInstance().changeStatus(MainBackgroundStatus.FWUpdating, "");
                            if (!(bool)((Dictionary<string, object>)args.Value)["CLI"])
                            {
                                string FWMonitor = ((Dictionary<string, object>)args.Value)["Model"].ToString();
                                
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(()=> {
                                    string title = LanguageLibrary.FindResourceString("CLIFWUpdateTitle");
                                    string msg = LanguageLibrary.FindResourceString("FWUpdating");
                                    msg = msg?.Replace("XXX", FWMonitor);
                                    ToastHandler.GetInstance().ShowToast("FWUpdating", title, msg);
                                }));
                                
                            }
                            ClassMessageBroker.Publish_CloseUI();
                            break;
                        }
                    case TargetJob.MouseReLocationUI:
                        {
                            if (FormHandler.GetInstance().BasicUIForm != null)
                            {
                                // Closes the basic UI only if an earlier deactivation left
                                // deavtiveLoss set while the basic page is visible. The flag is
                                // cleared first, so each loss closes the UI once.
                                if (FormHandler.GetInstance().APPVisable && FormHandler.GetInstance().curPage == "Basic")
                                {
                                    if (deavtiveLoss)
                                    {
                                        deavtiveLoss = false;
                                        ClassMessageBroker.Publish_CloseUI();
                                    }
                                }

                            }
                            break;
                        }
                    case TargetJob.ScrollingUI:
                        break;
                    case TargetJob.UpdateStatus:
                        {
                            WaitingDialog.CloseDialog();
                            break;
                        }
                    case TargetJob.OpenUI:
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                // Without "OpenTarget" nothing happens. While the background is
                                // Processing, the matching splash is shown instead of the page.
                                // "onMousePosition" defaults to true for the main window.
                                if (((Dictionary<string, object>)args.Value).ContainsKey("OpenTarget"))
                                {
                                    Point pointOrigin = new Point(0, 0);
                                    if ((HotkeyFunTable)((Dictionary<string, object>)args.Value)["OpenTarget"] == HotkeyFunTable.FullUIOpen
                                         && !FormHandler.GetInstance().NavigationWindowShow)
                                    {
                                        if (NotifyIconHandler.status == MainBackgroundStatus.Processing)
                                        {
                                            FormHandler.GetInstance().SplashFullForm.SplashFullShow(false, true);
                                        }
                                        else
                                        {
                                            FormHandler.GetInstance().CreateMainMenu();

                                            FormHandler.GetInstance().FullUIForm.CheckVirtualDesktop ();
                                            bool bMouse = true;
                                            if (((Dictionary<string, object>)args.Value).ContainsKey("onMousePosition"))
                                                bMouse = (bool)((Dictionary<string, object>)args.Value)["onMousePosition"];
                                            FormHandler.GetInstance().FullUIForm.FullUIShow(bMouse, "", false, false);
                                        }
                                        
                                    }
                                    else if ((HotkeyFunTable)((Dictionary<string, object>)args.Value)["OpenTarget"] == HotkeyFunTable.BasicUIOpen
                                       && !FormHandler.GetInstance().NavigationWindowShow)
                                    {
                                        if (NotifyIconHandler.status == MainBackgroundStatus.Processing)
                                        {
                                            FormHandler.GetInstance().SplashBasicForm.SplashBasicShow(false, true);
                                        }
                                        else
                                        {
                                            CheckVirtualDesktop();
                                            BasicShow(true);
                                        }
                                        
                                    }
                                    else if ((HotkeyFunTable)((Dictionary<string, object>)args.Value)["OpenTarget"] == HotkeyFunTable.MonitorInfo
                                       && NotifyIconHandler.status == MainBackgroundStatus.Ready)
                                    {
                                        // The monitor info page (DisplayInfoPage), which closes itself on Esc or a click.
                                        PopupStyleWindow infoWindow = new PopupStyleWindow { Content = new DisplayInfoPage(), SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterScreen, Topmost = true };
                                        infoWindow.SetResourceReference(BackgroundProperty, "SystemBackgroundColor");
                                        infoWindow.Show();
                                    }
                                    else if (FormHandler.GetInstance().NavigationWindowShow)
                                    {
                                        FormHandler.GetInstance().FullUIForm.DDMTopScreen();
                                    }
                                }
                            }));
                            break;
                        }
                    // Refreshes the VCP cache of every monitor, then queues a panel rebuild. The
                    // color panel's HDR state is updated right away, but only for a LimitedOnlyHID
                    // monitor that has a color page.
                    case TargetJob.ReloadALLExpander:
                        {
                            hDDM = DDMHandler.GetInstance();
                            if (hDDM.monitorInfos == null)
                                return;

                            MISCLibrary.UpdateAllMonitorVCPCache();
                            InitExpander();

                            bool HDROn = hDDM.monitorInfos[hDDM.iCurrMonitorIndex].ColorInfos.bHDROn;
                            if (hDDM.monitorInfos[hDDM.iCurrMonitorIndex].bLimitedSW == LimitedSWType.LimitedOnlyHID &&
                                MonitorCapabilities.IsDDMShowColorPage(hDDM.monitorInfos[hDDM.iCurrMonitorIndex]))
                            {
                                expColor.HDRStatusChange(HDROn);
                            }
                            break;
                        }
                    case TargetJob.SendTelemetry:
                        {
                            // "TelemetryEvent" is a boxed int narrowed to ushort before it is cast
                            // to EventTag.
                            SoftwareFailure failure = (SoftwareFailure)((Dictionary<string, object>)args.Value)["TelemetryObj"];
                            int telemetryEvent = (int)((Dictionary<string, object>)args.Value)["TelemetryEvent"];
                            DDMHandler.GetInstance().TelemetryHandler.Send((EventTag)(ushort)telemetryEvent, failure);
                            break;
                        }
                    case TargetJob.Message:
                        {
                            MessageObject message;
                            // Unparsable messages are ignored.
                            if (MessageObject.parseMessage(args, out message))
                            {
                                switch (message.job)
                                {
                                    case TargetJob.SmartHDRMessage:
                                        {
                                            string resourceKey = null;
                                            // Only the three listed reasons map to a resource key.
                                            // Any other param1 leaves it null, and nothing is
                                            // shown.
                                            switch ((ClassMessage.param1Type)message.param1)
                                            {
                                                case ClassMessage.param1Type.SmartHDREnabled:
                                                    resourceKey = "SmartHDRIsEnabled";
                                                    break;
                                                case ClassMessage.param1Type.NotInHDRMode:
                                                    resourceKey = "NotInHDRMode";
                                                    break;
                                                case ClassMessage.param1Type.UnableToChangeColorPreset:
                                                    resourceKey = "UnableToChangeColorPreset";
                                                    break;
                                            }

                                            if (resourceKey != null)
                                            {
                                                string deviceID = message.obj as string;
                                                MonitorInfo[] infos = MISCEX.GetMonitorInfos();
                                                if (infos != null)
                                                {
                                                    // The toast goes to the first monitor whose DeviceID
                                                    // equals the message object, with "xxx" in the
                                                    // localized text replaced by that monitor's name.
                                                    foreach (MonitorInfo info in infos)
                                                    {
                                                        if (info.DeviceID.Equals(deviceID))
                                                        {
                                                            string Key = LanguageLibrary.FindResourceString(resourceKey);
                                                            Key = Key?.Replace("xxx", info?.name);
                                                            ToastHandler.GetInstance().ShowToast("", Key);
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                    case TargetJob.VisionEngineTelemetry:
                                        {
                                            MISCEX.TelemetrySend(EventTag.DisplaySettings, new DisplaySettings() { Gaming = "VisionEngine" });
                                            break;
                                        }
                                    case TargetJob.ForceRescan:
                                        {
                                            ApplicationStartUp.worker?.ForceRescan();
                                            break;
                                        }
                                    case TargetJob.ShowMonitorToast:
                                        {
                                            int monitorIndex = message.param1;
                                            string toastText = message.obj as string;
                                            MonitorInfo[] infos = MISCEX.GetMonitorInfos();
                                            // The index in param1 must be below the monitor count.
                                            // The toast is keyed by that monitor's MVID.
                                            if (infos != null && infos.Length > monitorIndex)
                                            {
                                                MonitorInfo info = infos[monitorIndex];
                                                ToastHandler toastHandler = ToastHandler.GetInstance();
                                                toastHandler?.ShowToast(info.MVID, "", toastText);
                                            }
                                            break;
                                        }
                                }
                            }
                            break;
                        }
                    case TargetJob.PopupToast:
                        {
                            // Three payload shapes are handled. "Convert" false carries raw
                            // strings. "tag" carries a tag and a list of lines. Otherwise title
                            // and message are enum values.
                            if (((Dictionary<string, object>)args.Value).ContainsKey("Convert") && (bool)((Dictionary<string, object>)args.Value)["Convert"] == false)
                            {
                                string Msg1 = (string)((Dictionary<string, object>)args.Value)["ToastMsg"];
                                string Title1 = (string)((Dictionary<string, object>)args.Value)["ToastTitle"];
                                // A "DDCCIOFF" toast waits two seconds on its own thread and is
                                // shown only if the background is not Processing by then.
                                if (((Dictionary<string, object>)args.Value).ContainsKey("ToastTitle") && Title1 == "DDCCIOFF")
                                {
                                    string toastKey1 = (string)((Dictionary<string, object>)args.Value)["ToastKey"];
                                    Thread t = new Thread(() =>
                                    {
                                        Thread.Sleep(2000);
                                        if (NotifyIconHandler.status != MainBackgroundStatus.Processing)
                                        {
                                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                                            {
                                                ToastHandler.GetInstance().ShowToast(toastKey1, "", Msg1);
                                            }));
                                        }
                                        else
                                            Logger.LogLine(LogLevel.Information, "Current status is Processing");
                                    });
                                    t.Start();
                                }
                                else
                                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                                    {
                                        ToastHandler.GetInstance().ShowToast(Title1, Msg1);
                                    }));
                            }
                            else if (((Dictionary<string, object>)args.Value).ContainsKey("tag"))
                            {
                                string tag1 = (string)((Dictionary<string, object>)args.Value)["tag"];
                                List<string> Msg1 = (List<string>)((Dictionary<string, object>)args.Value)["ToastMsg"];
                                string Title1 = (string)((Dictionary<string, object>)args.Value)["ToastTitle"];

                                switch (tag1)
                                {
                                    case "CLIFWupdate":
                                        // When "Force" is explicitly false, the firmware toast
                                        // gets "now" and "later" buttons. Otherwise it is shown
                                        // with no buttons.
                                        if (((Dictionary<string, object>)args.Value).ContainsKey("Force") && (bool)((Dictionary<string, object>)args.Value)["Force"] == false)
                                        {
                                            ToastButtonEx nowButton = new ToastButtonEx();
                                            nowButton.content = LanguageLibrary.FindResourceString("CLIFWUpdateNow");
                                            nowButton.toastMsg = ToastMsg.UpdateNow;
                                            nowButton.keyString = "now";
                                            ToastButtonEx laterButton = new ToastButtonEx();
                                            laterButton.content = LanguageLibrary.FindResourceString("CLIFWUpdateLater");
                                            laterButton.toastMsg = ToastMsg.UpdateLater;
                                            laterButton.keyString = "later";
                                            ToastHandler.GetInstance().ShowToast(tag1, Title1, Msg1, nowButton, laterButton);
                                        }
                                        else
                                            ToastHandler.GetInstance().ShowToast(tag1, Title1, Msg1);
                                        break;

                                    default:
                                        ToastHandler.GetInstance().ShowToast(tag1, Title1, Msg1);
                                        break;
                                }
                            }
                            else
                            {
                                ToastMsg Msg = (ToastMsg)((Dictionary<string, object>)args.Value)["ToastMsg"];
                                ToastTitle Title = (ToastTitle)(((Dictionary<string, object>)args.Value)["ToastTitle"]);

                                // The found-new-monitor toast waits three seconds on its own
                                // thread and is shown only if the status is still NotFound then.
                                if (Msg == ToastMsg.FoundNewMonitor)
                                {
                                    Thread t = new Thread(() =>
                                    {
                                        Thread.Sleep(3000);
                                        if (NotifyIconHandler.status == MainBackgroundStatus.NotFound)
                                        {
                                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                                            {
                                                ToastHandler.GetInstance().ShowToast(Title, Msg);
                                            }));
                                        }
                                        else
                                            Logger.LogLine(LogLevel.Information, "Current status is Processing");
                                    });
                                    t.Start();
                                }
                                else
                                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                                    {
                                        ToastHandler.GetInstance().ShowToast(Title, Msg);
                                    }));
                            }
                            break;
                        }
                    case TargetJob.RemoveToast:
                        {
                            // Both "tag" and "group" must be present; a missing key throws and is
                            // logged by the outer catch.
                            string tag = ((Dictionary<string, object>)args.Value)["tag"].ToString();
                            string group = ((Dictionary<string, object>)args.Value)["group"].ToString();
                            ToastHandler.RemoveToast(tag, group);
                            break;
                        }
                    case TargetJob.SetForegroundWindow:
                        {
                            btnMainMenu.Focus();
                        }
                        break;
                    case TargetJob.CCDCheckCallBack_EAUpdate:
                        {
                            // Layout images are rebuilt on this window's dispatcher, because WPF
                            // visuals and bitmaps are created there.
                            this.Dispatcher.BeginInvoke(new Action(()=> {
                                CheckEACustomizedLayoutImage();
                            }));
                            break;
                        }
                    case TargetJob.SendVcpData:
                        {
                            // A VCP set request is rebuilt from "UpdateUI" (code) and "NOW"
                            // (value). "Bool" and "List" are forwarded unchanged to the broker.
                            VcpStruct vcp = new VcpStruct()
                            {
                                vcptype = (VcpTypes)Convert.ToByte(((Dictionary<string, object>)args.Value)["UpdateUI"]),
                                Value = Convert.ToInt32(((Dictionary<string, object>)args.Value)["NOW"])
                            };
                            ClassMessageBroker.Publish_GetSetVcp(MessageTypes.VcpCommand_Set, vcp,
                                (bool)((Dictionary<string, object>)args.Value)["Bool"],
                                (List<int>)((Dictionary<string, object>)args.Value)["List"]);
                            break;
                        }
                    case TargetJob.PresetContentDialog:
                        {
                            // The value is kept for showALSDiablog, and the dialog itself opens on
                            // the timer's next tick.
                            iDialogValue = Convert.ToInt32(((Dictionary<string, object>)args.Value)["NOW"]);
                            timerDialog.Start();
                            break;
                        }
                    case TargetJob.CallBackGroundToShowNotifyIconInfo:
                        {
                            new MISC().showReadyInfo2Notify();
                            break;
                        }
                    case TargetJob.ResetToDefaultColorPreset:
                        {
                            // "NOW" here is a monitor index, not a VCP value. That monitor's
                            // cached preset mode is set to 0 and the change is reported as a
                            // preset-mode UI update.
                            int selectIndex = Convert.ToInt32(((Dictionary<string, object>)args.Value)["NOW"]);
                            int m = 0;

                            hDDM.monitorInfos[selectIndex].ColorInfos.PresetMode = 0;
                            DDMExtension.ApplicationStartUp.worker.OnVcpStatusChange(selectIndex, TargetJob.UpdateUI, VcpTypes.VcpPresetMode, 0, m);
                            break;
                        }
                    case TargetJob.LaunchEAProfileAtStartup:
                        {
                            string str = string.Format("[EasyMemory] Step1 DDMHandler.runFinished: {0}, DDMHandler.runStartUp: {1}", DDMHandler.runFinished, DDMHandler.runStartUp);
                            Logger.LogLine(LogLevel.Error, str);
                            // The startup profile launch is attempted only while the startup flag
                            // is set; LaunchDuringPCStartup clears it after a full pass.
                            if (DDMHandler.runStartUp)
                            {
                                LaunchDuringPCStartup();
                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Information, ex.ToString());
            }
        }
        /// <summary>
        /// Reload the UI. Failback to Default Value.
        /// </summary>
        public void ReloadUI()
        {
            // Nothing is queued without a monitor list.
            if (hDDM.monitorInfos == null)
            {
                Logger.LogLine(LogLevel.Error, "[ReloadUI] monitorInfos is null.");
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                // Items are cleared while the selection handler is still attached. The resulting
                // change to index -1 is ignored by cbMonitor_SelectionChanged.
                cbMonitor.Items.Clear();

                cbMonitor.SelectionChanged -= cbMonitor_SelectionChanged;
                List<string> FinalStringList = new List<string>();
                List<int> repeatNumber = new List<int>();
                repeatNumber.Add(0);

                try
                {
                    for (int idx = 0; idx < hDDM.monitorInfos.Length; idx++)
                    {
                        string prefix = MonitorCategoryTable.Getprefix(hDDM.monitorInfos[idx].name);
                        FinalStringList.Add(prefix);
                    }

                    //repeat item analysis;
                    for (int idx = 1; idx < FinalStringList.Count; idx++)
                    {
                        int counter = 1;
                        for (int idx2 = 0; idx2 < idx; idx2++)
                        {
                            if (FinalStringList[idx] == FinalStringList[idx2] && hDDM.monitorInfos[idx].DeviceID == hDDM.monitorInfos[idx2].DeviceID)
                            {
                                counter++;
                                if (repeatNumber[idx2] == 0)
                                    repeatNumber[idx2] = 1;
                            }
                        }
                        if (counter == 1)
                            counter = 0;
                        repeatNumber.Add(counter);
                    }

                    //Add monitor name;
                    for (int idx = 0; idx < repeatNumber.Count; idx++)
                    {
                        string prefix = "";

                        if (repeatNumber[idx] > 0)
                        {
                            FinalStringList[idx] = FinalStringList[idx] + " (" + repeatNumber[idx].ToString() + ")";
                        }

                        prefix = MISC.GetNarratorModelName(FinalStringList[idx]);
                        cbMonitor.Items.Add(new ComboxItem(FinalStringList[idx], prefix));

                    }
                }
                catch
                {
                    cbMonitor.Items.Clear();
                    for (int idx = 0; idx < hDDM.monitorInfos.Length; idx++)
                    {
                        string predix = MonitorCategoryTable.Getprefix(hDDM.monitorInfos[idx].name);
                        
                        string prefix = MISC.GetNarratorModelName(predix);
                        cbMonitor.Items.Add(new ComboxItem(predix, prefix));

                    }
                }
                Popup Popup = cbMonitor.Template.FindName("Popup", cbMonitor) as Popup;
                if (Popup is not null)
                {
                    // The drop-down height grows by 43 per monitor entry.
                    Popup.Height = 43 * cbMonitor.Items.Count;
                }

                // The selection is set and onMonitorChange queued before the handler is
                // re-attached, so this programmatic selection publishes nothing.
                if (hDDM.monitorInfos.Length != 0)
                {
                    cbMonitor.SelectedIndex = hDDM.iCurrMonitorIndex;
                    onMonitorChange();
                }
                cbMonitor.SelectionChanged += cbMonitor_SelectionChanged;
                // More than one monitor shows the combo box. A single monitor shows a text block
                // instead, with the narrator name as its automation name.
                if (hDDM.monitorInfos.Length > 1)
                {
                    cbMonitor.Visibility = Visibility.Visible;
                    tbMonitor.Visibility = Visibility.Collapsed;
                }
                else
                {
                    string predix = MonitorCategoryTable.Getprefix(hDDM.monitorInfos[0].name);
                    tbMonitor.Text = predix;
                    cbMonitor.Visibility = Visibility.Collapsed;
                    tbMonitor.Visibility = Visibility.Visible;
                    var narratorName = MISC.GetNarratorModelName(predix);
                    tbMonitor.SetValue(AutomationProperties.NameProperty, narratorName);
                }

                bool HDROn = hDDM.monitorInfos[hDDM.iCurrMonitorIndex].ColorInfos.bHDROn;
                if (hDDM.monitorInfos[hDDM.iCurrMonitorIndex].bLimitedSW == LimitedSWType.LimitedOnlyHID)
                {
                    expColor.HDRStatusChange(HDROn);
                }
            }));

            // Runs init at once. Its idle-priority rebuild is queued after the block above, so the
            // panels are rebuilt after the monitor list.
            init();
        }

        /// <summary>
        /// Called by the broker on whatever thread delivers VCP data, and directly by the UpdateUI
        /// job, so the UI update is posted to the dispatcher.
        /// </summary>
        private void VCPEngine_GetDataEvent(VcpTypes target, int data, int max)
        {
            // The brightness panel shows the value read (max 0: the monitor gave no value).
            if (target == VcpTypes.VcpBrightness && max != 0)
                Dispatcher.BeginInvoke(new Action(() => expBriCont.ShowBrightness(data, max)));
        }
        #endregion VCP Data Event handle

        #region Basic UI : Basic UISetting and Resize
        /// <summary>
        /// ComboBox Change
        /// </summary>
        private void cbMonitor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index -1, which occurs while items are cleared, and a missing monitor list are
            // ignored. Otherwise the preview event fires and the new index is published.
            if (cbMonitor.SelectedIndex != -1 && ClassMonitorInfo.GetInstance().monitorInfos != null )
            {
                if (PreviewOnMonitorChangeEvent != null)
                    PreviewOnMonitorChangeEvent();

                ClassMessageBroker.Publish_SetMonitorIndex2Winform(cbMonitor.SelectedIndex);
            }
        }
        /// <summary>
        /// ComboBox Change LoadMonitor
        /// This function is Windows proc call
        /// </summary>
        public void setLoadMonitor()
        {
            onMonitorChange();
        }

        /// <summary>
        /// ComboBox data onMonitorChange
        /// </summary>
        private void onMonitorChange()
        {
            // Copies the selection held by ClassMonitorInfo into both the combo box and
            // hDDM.iCurrMonitorIndex, with the selection handler detached so this copy is not
            // published back. It records the monitor key, saves the last used DeviceID to the
            // registry when Ready, and sets the brightness heading. The rest runs at idle
            // priority; initSetting and a panel rebuild follow at once.
            if (hDDM.monitorInfos != null)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                {
                    if (changeSize) { changeSize = false; }
                    cbMonitor.SelectionChanged -= cbMonitor_SelectionChanged; ;
					// The chained assignment stores the same index in both places.
					hDDM.iCurrMonitorIndex = cbMonitor.SelectedIndex = ClassMonitorInfo.GetInstance().iCurrentMonitorSelectIndex;
                   
                    cbMonitor.SelectionChanged +=new SelectionChangedEventHandler(cbMonitor_SelectionChanged);
                    hDDM.sCurrMonitorKey = ClassMonitorInfo.GetInstance().GetCurrMonitorKey();

                    // The last used monitor is written only when the background is Ready.
                    if (NotifyIconHandler.status == MainBackgroundStatus.Ready)
                        RegistryHandler.WriteRegistry("DDMSettings\\", "LastUsedMonitorInfo", ClassMonitorControllerBase.GetInstance().GetCurrMonitorInfo().DeviceID);

                    string name = hDDM.monitorInfos[hDDM.iCurrMonitorIndex].name;
                    if (MonitorCategoryTable.IsUPSeries(name))
                    {
                        expBriCont.lbBrightnessAndContrast.Text = LanguageLibrary.FindResourceString("lbLuminance");
                    }
                    else
                    {
                        expBriCont.lbBrightnessAndContrast.Text = LanguageLibrary.FindResourceString("lbBrightnessAndContrast");
                    }
                }));
                initSetting();
                InitExpander();
            }
               
        }



        #endregion Basic UI : Basic UISetting and Resize

        #region Expander and local button event handle

        /// <summary>
        /// To close other expended item if the item was click to expanded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exp_Expanded(object sender, RoutedEventArgs e)
        {
            if (BasicExps != null)
            {
                Expander expander = (sender as Expander);
                string expKey = ((Expander)sender)?.Tag?.ToString();

                #region - scroll control -
                foreach (UIElement UI in stkBasicUI.Children)
                {
                    if (UI is expBrightnessContrast)
                    {
                        expBrightnessContrast exp = (UI as expBrightnessContrast);
                        if (((Expander)exp.expander).Tag.ToString() != expKey)
                            exp.expander.IsExpanded = false;
                    }
                    else if (UI is expColor)
                    {
                        expColor exp = (UI as expColor);
                        if (((Expander)exp.expander).Tag.ToString() != expKey)
                            exp.expander.IsExpanded = false;
                    }
                    else if (UI is expDisplay)
                    {
                        expDisplay exp = (UI as expDisplay);
                        if (((Expander)exp.expander).Tag.ToString() != expKey)
                            exp.expander.IsExpanded = false;
                    }
                    else if (UI is expEA)
                    {
                        expEA exp = (UI as expEA);
                        if (((Expander)exp.expander).Tag.ToString() != expKey)
                            exp.expander.IsExpanded = false;
                    }
                    else if (UI is expGaming)
                    {
                        expGaming exp = (UI as expGaming);
                        if (((Expander)exp.expander).Tag.ToString() != expKey)
                            exp.expander.IsExpanded = false;
                    }
                    else if (UI is expKVM)
                    {
                        expKVM exp = (UI as expKVM);
                        if (((Expander)exp.expander).Tag.ToString() != expKey)
                            exp.expander.IsExpanded = false;
                    }
                    else if (UI is expAudio)
                    {
                        expAudio exp = (UI as expAudio);
                        if (((Expander)exp.expander).Tag.ToString() != expKey)
                            exp.expander.IsExpanded = false;
                    }
                }
                #endregion - scroll control -

                switch (expKey)
                {
                    case "expBriCons":
                        {
                           // Opening the brightness panel scrolls to offset 60 and reads the
                           // monitor's brightness for its slider. Other panels leave the scroll
                           // position as it is.
                           ScrollBasciUI.ScrollToVerticalOffset(60);
                           // The reply comes back through the broker to VCPEngine_GetDataEvent,
                           // which fills the brightness slider.
                           ClassMessageBroker.Publish_GetVcp(VcpTypes.VcpBrightness);
                           break;
                        }
                    default:
                    {
                            break;
                    }
                }
            }
        }

        private void expander_MouseEnter(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Treats a close request as a UI close. The close is cancelled unless
        /// FormHandler.BasicUIClose is set, so the window is hidden and reused rather than
        /// destroyed.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bWindowClose = true;
            _lastTabSwitch = DateTime.Now;
            UIEvent(TargetJob.CloseUI);
            FormHandler.GetInstance().APPVisable = false;

            if ( FormHandler.GetInstance().BasicUIClose == false)
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Passing -1 for both sizes asks Windows to trim as many pages as possible from the
        /// working set.
        /// </summary>
        private void ReleaseMemory()
        {
            IntPtr pid = NativeMethods.GetCurrentProcess();

            NativeMethods.SetProcessWorkingSetSize(pid, -1, -1);
        }

        /// <summary>
        /// Opens the main window on the page type and sub-page remembered on FormHandler.
        /// </summary>
        private void btnMainMenu_Click(object sender, RoutedEventArgs e)
        {
            GotoMainMenu (FormHandler.GetInstance().curPageType, FormHandler.GetInstance().curSubPage);
        }

        /// <summary>
        /// Dispatches on the hyperlink's x:Name: color, brightness/contrast sub-page 1, brightness
        /// schedule sub-page 2, or display sub-page 1. Any other name does nothing.
        /// </summary>
        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Hyperlink)
            {
                Hyperlink hyper = sender as Hyperlink; 
                switch (( (Hyperlink) sender).Name ) {
                    case "HyperlinkButton":
                        FormHandler.GetInstance().curPageType = "Color";
                        GotoMainMenu("Color", 0);
                        break;
                    case "exBriContHyperlinkButton":
                        FormHandler.GetInstance().curPageType = "BrightnessContrast";
                        FormHandler.GetInstance().curSubPage = 1;
                        GotoMainMenu("BrightnessContrast", 1); 
                        break; 
                    case "exBriConSchHyperlink":
                        FormHandler.GetInstance().curPageType = "BrightnessContrast";
                        FormHandler.GetInstance().curSubPage = 2;
                        GotoMainMenu("BrightnessContrast", 2);                         
                        break;                                        
                    case "hlResolution":
                        FormHandler.GetInstance().curPageType = "Display";
                        FormHandler.GetInstance().curSubPage = 1;
                        GotoMainMenu("Display", 1);
                        break;
                } 
            }
        }


        /// <summary>
        /// Dispatches on x:Name. "linkSetupNow" opens the KVM page and "hlResolution" opens the
        /// display page, both at sub-page 0.
        /// </summary>
        private void hb_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Hyperlink)
            {
                Hyperlink hyper = sender as Hyperlink; 
                switch (((Hyperlink)sender).Name)
                {
                    case "hlResolution":
                        GotoMainMenu("Display");
                        break;
                    case "linkSetupNow":
                        FormHandler.GetInstance().curPageType = "KVM";
                        GotoMainMenu("KVM");
                        break;
                }
            }
        }


        //The method is for searching specificed Visual Child that we need.
        public T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {

            // Depth-first, pre-order search that returns the first descendant of type T. It
            // returns null when none is found.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is T typedChild)
                    return (T)typedChild;
                T childOfChild = FindVisualChild<T>(child);
                if (childOfChild != null)
                    return childOfChild;
            }
            return null;
        }

        /// <summary>
        /// To go to main menu
        /// </summary>
        /// <param name="switchPage">The page expected to show in the Main Menu</param>
        public void GotoMainMenu(string switchPage = "", int pageTabIndex = 0)
        {
            // An empty switchPage keeps the stored page type and sub-page. Otherwise both are
            // replaced before the main window is shown on the current virtual desktop.
            Logger.LogLine(LogLevel.Information, "GotoMainMenu");
            if (switchPage != "")
            {
                FormHandler.GetInstance().curPageType = switchPage;
                FormHandler.GetInstance().curSubPage = pageTabIndex;
            }
            FormHandler.GetInstance().FullUIForm.CheckVirtualDesktop ();
            FormHandler.GetInstance().FullUIForm.FullUIShow(true, "", false, true);
        }


        /// <summary>
        /// Handle when Open/On top of other APP.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Window_Deactivated(object sender, EventArgs e)
        {
            // Closes the basic UI only when another app, neither this assembly's title nor "DDM",
            // holds the foreground while the UI is visible. Otherwise deavtiveLoss is set, so a
            // later MouseReLocationUI message closes it.
            bWindowClose = true;
            _lastTabSwitch = DateTime.Now;
            string ForeGroundApp = ClassMessageBroker.GetForeGroundApp();
            if (ForeGroundApp != Logger.Assemblytitle && ForeGroundApp != "DDM" && FormHandler.GetInstance().APPVisable)
            {
                Logger.LogLine(LogLevel.Information, "Basic Window_Deactivated ForeGroundApp:" + ForeGroundApp);
                UIEvent(TargetJob.CloseUI);
                FormHandler.GetInstance().APPVisable = false;
                deavtiveLoss = false;
            }
            else
            {
                deavtiveLoss = true;
            }
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            BasicUIHide();
        }

        /// <summary>
        /// Uses the same shrink-to-fit rule as BasicShow for the monitor under the mouse. It also
        /// stores the monitor scale in UISetting.Scale and sizes the window. Invoke lets it run
        /// from the resize thread, and it returns the rate, which is 1 when the design size fits.
        /// </summary>
        public float BasicUIResize()
        {
            float UIScaleRate = 1.0f;

            float ScaleFactor = 1.0f;
            this.Dispatcher.Invoke(new Action(() =>
            {
                int idx = 0; //monitor index
                Point realOrigin = new Point(0, 0);

                Point pointOrigin = CalMouseLocation.CurrentMonitorWorkingAreaDPI(ref idx, ref ScaleFactor, ref realOrigin);
                int width = UISetting.BasicUIWidth;
                int height = UISetting.BasicUIHeight;
                if (pointOrigin.X / ScaleFactor < width || pointOrigin.Y / ScaleFactor < height)
                {
                    float rateWidth = (float)pointOrigin.X / ScaleFactor / width;
                    float rateHeight = (float)pointOrigin.Y / ScaleFactor / height;
                    UIScaleRate = Math.Min(rateWidth, rateHeight);
                }
                UISetting.Scale = ScaleFactor;
                FormHandler.GetInstance().BasicUIForm.Width = width * UIScaleRate;
                FormHandler.GetInstance().BasicUIForm.Height = height * UIScaleRate;

                width = (int)FormHandler.GetInstance().BasicUIForm.Width;
                height = (int)FormHandler.GetInstance().BasicUIForm.Height;
            }));
            return UIScaleRate;
        }
        /// <summary>
        /// Runs at most once per startup. runFinished stops repeats and is set only after a full
        /// pass. An empty monitor list returns early without setting it, so a later call can try
        /// again; a monitor with no profiles is passed over.
        /// </summary>
        void LaunchDuringPCStartup()
        {
            // Once a full pass has completed, later startup messages do nothing.
            if (DDMHandler.runFinished == true)
                return;

            ClassEAProfileInfo launch = null;
            try
            {
                if (ClassMonitorControllerBase.GetInstance().MonitorInfos != null)
                {
                    int count = ClassMonitorControllerBase.GetInstance().MonitorInfos.Length;
                    if (count == 0)
                    {
                        Logger.LogLine(LogLevel.Information, "[EasyMemory] LaunchDuringPCStartup() fail. Monitor count: " + count);
                        string str = string.Format("[EasyMemory] Step2 DDMHandler.runFinished: {0}, DDMHandler.runStartUp: {1}", DDMHandler.runFinished, DDMHandler.runStartUp);
                        Logger.LogLine(LogLevel.Error, str);
                        return;
                    }
                         
                    // Called before the loop reads ClassEASetting.bSpanEnable.
                    ClassEASetting.isSpanMode();
                    bool bAlready = false;
                    int spanMonitor = -1;
                    // Without span mode, each monitor's first startup profile is applied at once.
                    // With span mode, only one profile is applied: the one on the currently
                    // selected monitor, or else the last one found. For example, with monitors 0
                    // and 1 both flagged and monitor 1 selected, monitor 1's profile is applied.
                    for ( int i = 0; i < ClassMonitorControllerBase.GetInstance().MonitorInfos.Length; i ++)
                    {
                        var allPro = ClassEAProfileInfo.GetAllProfiles(i);
                        if (allPro == null || allPro.Count == 0)
                        {
                            string str = string.Format("[EasyMemory] Step3 DDMHandler.runFinished: {0}, DDMHandler.runStartUp: {1}", DDMHandler.runFinished, DDMHandler.runStartUp);
                            Logger.LogLine(LogLevel.Error, str);
                            continue;
                        }
                            
                        for ( int p = 0; p < allPro.Count; p ++ )
                        {
                            if (allPro[p].bLaunchStartUp)
                            {
                                if (ClassEASetting.bSpanEnable)
                                {
                                    launch = allPro[p];
                                    spanMonitor = i;
                                    if (i == ClassMonitorInfo.GetInstance().iCurrentMonitorSelectIndex)
                                        bAlready = true;
                                } else
                                {
                                    sendEAMPreview(allPro[p], i);
                                    
                                    // After each profile is applied, a message with Job byte 0x25
                                    // goes to the other application.
                                    CommunityDataStruct eaApplied = new CommunityDataStruct();
                                    eaApplied.AddVal("Job", (byte)0x25);
                                    ClassApp2AppCommunication.GetInstance().Send(eaApplied);
                                }
                                break;
                            }
                        }
                        if (bAlready)
                        {
                            break;
                        }
                    }

                    if (ClassEASetting.bSpanEnable && spanMonitor >= 0)
                    {
                        sendEAMPreview(launch, spanMonitor);
                        CommunityDataStruct eaApplied = new CommunityDataStruct();
                        eaApplied.AddVal("Job", (byte)0x25);
                        ClassApp2AppCommunication.GetInstance().Send(eaApplied);
                    }
                        
                }


                // Reached only if the body did not throw; an exception leaves both flags
                // unchanged. A null monitor array also reaches here, and still marks the run
                // finished.
                DDMHandler.runFinished = true;
                DDMHandler.runStartUp = false;                          
            } 
            catch(Exception ex)
            {
                string str = string.Format(
                "[EasyMemory] Launch EA profile was failed when PC startup, LaunchDuringPCStartup() error: {0}", ex.ToString());
                Logger.LogLine(LogLevel.Error, str);
            }

        }
        /// <summary>
        /// Sends the profile as a preview request with the startup marker and target monitor index,
        /// packaged under the UpdateEAMPreview job.
        /// </summary>
        private void sendEAMPreview(ClassEAProfileInfo EAProfileInfo, int monitorindex)
        {
            string str = string.Format(
                "[EasyMemory] PC StartUp launch. Profile ID: {0}, Name: {1}, LaunchStartUp: {2}",
                EAProfileInfo.profileID, EAProfileInfo.profileName, EAProfileInfo.bLaunchStartUp);

            Logger.LogLine(LogLevel.Information, str);
            CommunityDataStruct cData = new CommunityDataStruct();
            cData.AddVal("Preview", EAProfileInfo);
            cData.AddVal("IsLaunchDuringPCStartup", true);
            cData.AddVal("MonitorIndex", monitorindex);
            UI2WinformCommunication.GetInstance().DataPackage("Job", TargetJob.UpdateEAMPreview, ref cData);
            UI2WinformCommunication.GetInstance().Send(cData);
        }
        #endregion Expander and local button event handle

        #region **** Hotkey reserver ****

        /// <summary>
        /// WPF reports Alt presses as Key.System, so SystemKey is unwrapped first. Marking a bare
        /// Alt handled stops the window from acting on the Alt key itself.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Key key = (e.Key == Key.System ? e.SystemKey : e.Key);

            if (key == Key.LeftAlt || key == Key.RightAlt)
            {
                e.Handled = true;
            }
        }
        #endregion ****Hotkey reserver ****
        /// <summary>
        /// Handling this event stops WPF from shifting the window when touch scrolling reaches the
        /// end of the content.
        /// </summary>
        private void OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
         /// <summary>
         /// Forwards import progress to the application-settings singleton; nothing happens if it
         /// is null.
         /// </summary>
         private void OnApplicationSettingsImportStatusChange(ImportStatus status, MonitorInfo info, int arg1, int arg2, string msg)
        {
            ApplicationSettings hApplicationSettings = ClassApplicationSettings.GetInstance();
            hApplicationSettings?.OnApplicationSettingsImportStatusChange(status, info, arg1, arg2, msg);
        }
        /// <summary>
        /// Enter toggles the drop-down open or closed and keeps focus on the combo box.
        /// </summary>
        private void cbMonitor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)  
            {
                if (!cbMonitor.IsDropDownOpen)
                {
                    cbMonitor.IsDropDownOpen = true;
                    cbMonitor.Focus();
                }
                else
                {
                    cbMonitor.IsDropDownOpen = false;
                    cbMonitor.Focus();
                }   
            }
        }

        /// <summary>
        /// Forwards export completion to the application-settings singleton.
        /// </summary>
        private void OnApplicationSettingsExportFinish(string errorMsg)
        {
            ApplicationSettings hApplicationSettings = ClassApplicationSettings.GetInstance();
            hApplicationSettings.OnApplicationSettingsExportFinish(errorMsg);
        }
        /// <summary>
        /// Makes sure the horizontal and vertical image folders exist under the user profile's EA
        /// folder. Then, for each custom layout not marked Overlap, it draws the layout's movable
        /// lines onto both empty templates and saves them as "EA-{ID}.png". Overlap layouts get no
        /// image, and any error is only logged.
        /// </summary>
        private void CheckEACustomizedLayoutImage()
        {
            try
            {
                string userProfilePath = ProgramDataHandler.UserProfilePth + "\\EA\\";
                if (!Directory.Exists(userProfilePath))
                    Directory.CreateDirectory(userProfilePath);
                string userHorPath = userProfilePath + "EAlayoutImgHorizontal\\";
                if (!Directory.Exists(userHorPath))
                    Directory.CreateDirectory(userHorPath);
                string userVetPath = userProfilePath + "EAlayoutImgVertical\\";
                if (!Directory.Exists(userVetPath))
                    Directory.CreateDirectory(userVetPath);

                List<CustLayout> lsCustLayout = DDMUserSettings.getCustLayouts();
                if (lsCustLayout != null)
                {
                    if (lsCustLayout.Count > 0)
                    {
                        string emptyImgPathHorizontal = "pack://application:,,,/EAlayoutImgHorizontal/EA-Empty.png";
                        string emptyImgPathVertical = "pack://application:,,,/EAlayoutImgVertical/EA-Empty.png";
                        foreach (CustLayout item in lsCustLayout)
                        {
                            if (!item.Overlap)
                            {
                                EACustomizeHelper helper = new EACustomizeHelper(item.ID);
                                List<EARect> rects = helper.GetMovableLinesForDraw();
                                string imgPathHor = userHorPath + $"EA-{item.ID}.png";
                                CreateCustomizedLayoutImage(rects, imgPathHor, emptyImgPathHorizontal);
                                string imgPathVet = userVetPath + $"EA-{item.ID}.png";
                                CreateCustomizedLayoutImage(rects, imgPathVet, emptyImgPathVertical);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Information, $"CheckEACustomizedLayoutImage() : {ex}");
            }
        }
        /// <summary>
        /// Draws the lines onto the template. Each EARect value is a fraction of the template size,
        /// and w and h are offsets from the start point, so each entry is one line. For example, x
        /// = 0.5 on a 900-pixel template starts at 450. The canvas is measured and arranged so its
        /// bounds exist, then rendered through a VisualBrush into a bitmap at the template's DPI.
        /// </summary>
        private void CreateCustomizedLayoutImage(List<EARect> eaRects, string imgPath, string emptyImgPath)
        {
            // Prevent symbolic link exploit (CWE-59)
            if (!MISCLibrary.IsSymbolic(emptyImgPath, true))
            {
                double x, y, w, h;
                BitmapImage emptyImg = new BitmapImage(new Uri(emptyImgPath, UriKind.RelativeOrAbsolute)); //900x900
                Canvas canvas = new Canvas { Width = emptyImg.Width + 1, Height = emptyImg.Height + 1 };
                Canvas cp = canvas;
                cp.Background = new ImageBrush { ImageSource = emptyImg };
                for (int i = 0; i < eaRects.Count; ++i)
                {
                    EARect curR = eaRects[i];
                    x = Convert.ToInt32(Convert.ToDouble(curR.x) * emptyImg.Width);
                    y = Convert.ToInt32(Convert.ToDouble(curR.y) * emptyImg.Height);
                    w = Convert.ToInt32(Convert.ToDouble(curR.w) * emptyImg.Width);
                    h = Convert.ToInt32(Convert.ToDouble(curR.h) * emptyImg.Height);
                    cp.Children.Add(new System.Windows.Shapes.Line
                    {
                        X1 = x,
                        Y1 = y,
                        X2 = x + w,
                        Y2 = y + h,
                        Stroke = System.Windows.Media.Brushes.White,
                        StrokeThickness = 2
                    });
                }
                Size size = new Size(cp.Width, cp.Height);
                cp.Measure(size);
                cp.Arrange(new Rect(size));

                var dv = new DrawingVisual();

                Rect crop = VisualTreeHelper.GetDescendantBounds(cp);
                // The crop starts a quarter pixel in from the top-left of the drawn bounds, and
                // its size sets the bitmap's pixel dimensions.
                crop = new Rect(new Point(crop.Left + 0.25, crop.Top + 0.25), new Point(crop.Right, crop.Bottom));

                RenderTargetBitmap bmp = new
                            RenderTargetBitmap((int)crop.Width, (int)crop.Height, emptyImg.DpiX, emptyImg.DpiY, System.Windows.Media.PixelFormats.Pbgra32);
                using (DrawingContext ctx = dv.RenderOpen())
                {
                    VisualBrush brush = new VisualBrush(cp);
                    ctx.DrawRectangle(brush, null, new Rect(new Point(), crop.Size));
                }

                bmp.Render(dv);

                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bmp));
                // Prevent symbolic link exploit (CWE-59)
                if (!MISCLibrary.IsSymbolic(imgPath, true))
                {
                    // FileMode.Create overwrites any existing image of the same name.
                    using (FileStream fs = new FileStream(imgPath, FileMode.Create))
                    {
                        encoder.Save(fs);
                    }
                }
            }
        }
    }


}
