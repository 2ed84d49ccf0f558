/*
 * Drives a page of brightness and contrast hotkey boxes. On load it labels the rows for the
 * current monitor, listens for cross-process jobs and app deactivation, and hides the full UI form
 * once the dispatcher is idle; unloading removes those hooks. Whenever focus is dropped (a panel
 * click, app deactivation or a rebind job), it re-checks the ambient light sensor and keeps
 * HotkeySetting enabled unless the sensor value masked with 2 is set and hotkey slots 15 to 18 are
 * all unset. The close button notifies the peer process before closing the host window, and
 * showALSDiablog lets the user switch off auto brightness and apply a brightness value.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDM2._0_UX.DorreTia.Utility;
using DDM2._0_UX.UI.UIComponent;
using DDMExtension;
using DDMExtension.DDMHandler;
using DDMExtension.Utility;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Input;
using System.Threading;
using DorreTia.Monitor;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// HotkeyBriPage.xaml 的互動邏輯
    /// </summary>
    public partial class HotkeyBriPage : Page
    {
        private Window rootFrame;
        private DDMHandler hDDM;
        public HotkeyBriPage()
        {
            // InitializeComponent must run first so HotkeySetting exists before UpdateALS sets its
            // IsEnabled.
            InitializeComponent();
            UpdateALS();
        }

        #region event
        /// <summary>
        /// Marking the key handled in the tunneling preview phase keeps the Windows key from
        /// reaching child controls such as the hotkey boxes.
        /// </summary>
        private void BCHKPage_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //block the Windows keys
            if (e.Key == Key.LWin || e.Key == Key.RWin) e.Handled = true;
        }

        public delegate void onDelegateHandler(string sTask);
        public static event onDelegateHandler onDelegate;

        private BrightNessContrastPageSetting setting { get; set; }
        private DDMHotKeySetting hkDDM { get; set; }

        private bool blockHandlers = false;

        HotkeyWinform hk = new HotkeyWinform();
        /// <summary>
        /// HotkeySetting stays enabled when no monitor info is returned, when the monitor lacks ALS
        /// support, or when the current ALS value has no 2 bit. It is disabled only when that bit
        /// is set and none of hotkey slots 15 to 18 yields a key. Example: an ALS value of 3 (3
        /// &amp; 2 = 2) with all four slots empty disables it, while a value of 1 keeps it enabled.
        /// </summary>
        private void UpdateALS()
        {
            MonitorInfo moninfo = MISCEX.GetMonitorInfo(int.MinValue);
            bool bEnableHK = true;
            if (moninfo != null && MISCLibrary.IsALSSupport(moninfo))
            {
                if ((moninfo.vcpValues.GetVCPValue(VcpTypes.XVCP_ALS).Now & 2) > 0)
                {
                    //Check if any hotkey has been set
                    HotkeyWinform hk = new HotkeyWinform();

                    // Slots are parsed in turn, and a key of -1 means the slot holds no hotkey.
                    // The first slot that has one ends the chain with the control still enabled.
                    hk.setHotkeyBykeyList(DDMUserSettings.getHotKey(15));
                    if (hk.key == -1)
                    {
                        hk.setHotkeyBykeyList(DDMUserSettings.getHotKey(16));
                        if (hk.key == -1)
                        {
                            hk.setHotkeyBykeyList(DDMUserSettings.getHotKey(17));
                            if (hk.key == -1)
                            {
                                hk.setHotkeyBykeyList(DDMUserSettings.getHotKey(18));
                                if (hk.key == -1)
                                {
                                    bEnableHK = false;
                                }
                            }
                        }
                    }
                }
            }
            HotkeySetting.IsEnabled = bEnableHK;
        }

        /// <summary>
        /// Tells the peer process to close its matching window over the app-to-app channel first,
        /// then closes the window hosting this page.
        /// </summary>
        private void btnBCClose_Click(object sender, RoutedEventArgs e)
        {
            CommunityDataStruct csStruct = new CommunityDataStruct();
            csStruct.AddVal("Job", (byte)TargetJob.closeBCHKWindow);
            ClassApp2AppCommunication.GetInstance().Send(csStruct);
            Window BCHKWindow = Window.GetWindow(this);
            BCHKWindow.Close();
        }

        /// <summary>
        /// Queued on the application dispatcher so the four hotkey boxes are touched only on the UI
        /// thread, even when this is called from the receive callback.
        /// </summary>
        private void initHotkeyText()
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                () =>
                {
                    hkBrightness1.InitText((HotkeyFunTable)(0x00FFFFFF), false);
                    hkBrightness2.InitText((HotkeyFunTable)(0x00FFFFFF), false);
                    hkContrast1.InitText((HotkeyFunTable)(0x00FFFFFF), false);
                    hkContrast2.InitText((HotkeyFunTable)(0x00FFFFFF), false);
                }
            ));
        }

        /// <summary>
        /// Reads the Job entry from the message dictionary and ignores other jobs. A missing key or
        /// a non-dictionary payload throws, and the exception is logged at ERROR instead of
        /// escaping the handler.
        /// </summary>
        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            try
            {
                TargetJob job = (TargetJob)((Dictionary<string, object>)args.Value)["Job"];
                switch (job)
                {
                    case TargetJob.updateUIData:
                        initHotkeyText();
                        break;
                    case TargetJob.reBindMouseEvt:
                        unfocusTB();
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.ERROR, string.Format("{0} BasicRecieveEvent exception, e = {1}", this.GetType().Name, e.ToString()));
            }
        }
        #endregion

        #region mouse Event
        private void Panel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            unfocusTB();
        }

        /// <summary>
        /// Re-evaluates the ALS hotkey lock, then queues a focus move to the close button so no
        /// hotkey box keeps keyboard focus. Panel clicks, app deactivation and the rebind job all
        /// come through here.
        /// </summary>
        public void unfocusTB()
        {
            UpdateALS();
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                () =>
                {
                    btnBCClose.Focus();
                }
            ));
        }
        #endregion

        #region  Update and Initialization
        /// <summary>
        /// Because the method is async void, every failure must be caught here, and errors are
        /// logged at DEBUG. The dialog is configured on the UI thread, and only then does ShowAsync
        /// await the user's choice.
        /// </summary>
        public async void showALSDiablog(int value)
        {
            try
            {
                CustomDialog cd = new CustomDialog();

                await Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    MISC.ClosePreviousPopup(null);
                    cd.Owner = FormHandler.GetInstance()?.GetCurrentShowWindow();
                    cd.SetContent(LanguageLibrary.FindResourceString("DoYouWishToDisableAutoBrightness"));
                    cd.SetButton(0, LanguageLibrary.FindResourceString("No"));
                    cd.SetButton(1, LanguageLibrary.FindResourceString("Yes"));
                    // Button 0 is No and is the default choice.
                    cd.SetDefault(0);
                    // the dialog parent will still remain, cause the CustomDialog.ShowAsync not working over 1 times      
                    // however, this approach will not know reason
                    cd.Parent?.SetValue(ContentPresenter.ContentProperty, null);
                }));

                Logger.LogLine(LogLevel.DEBUG, $"[HotkeyBriPage.showALSDiablog] DoYouWishToDisableAutoBrightness ShowAsync");
                await cd.ShowAsync();
                bool bIsYes = false;
                // Only index 1 (Yes) proceeds; any other index, including a dismissal without a
                // button, counts as No.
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
                    // turn off the ambient sensor
                    var moninfo = MISCEX.GetMonitorInfo(int.MinValue);
                    CLI.SetAutoBrightness(moninfo, false, false);
                    // Blocks the current thread for one second between switching auto brightness
                    // off and pushing the value to every ALS monitor.
                    Thread.Sleep(1000);
                    MISCLibrary.SyncBrightness2AllALSMonitors(moninfo, value);
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.DEBUG, "[showALSDiablog]" + ex.ToString());
            }
        }

        /// <summary>
        /// Relabels the rows for the current monitor. For UP-series names, only the two luminance
        /// rows remain, taking their texts and accessible names from the luminance resources, and
        /// the contrast labels and boxes are collapsed. Otherwise, brightness accessible names are
        /// applied and the contrast rows are shown. iCurrMonitorIndex must be a valid index into
        /// monitorInfos.
        /// </summary>
        private void initSetting()
        {
            DDMHandler hDDM = DDMHandler.GetInstance();
            if (MonitorCategoryTable.IsUPSeries(hDDM.monitorInfos[hDDM.iCurrMonitorIndex].name))
            {
                var txtTB1 = LanguageLibrary.FindResourceString("IncreasingLuminance");
                var txtTB2 = LanguageLibrary.FindResourceString("DecreasingLuminance");
                HKBL1.Text = LanguageLibrary.FindResourceString("BCHotKey5");
                HKBL2.Text = LanguageLibrary.FindResourceString("BCHotKey6");
                AutomationProperties.SetName(HKBL1, txtTB1);
                AutomationProperties.SetName(HKBL2, txtTB2);
                HKBL3.Visibility = Visibility.Collapsed;
                HKBL4.Visibility = Visibility.Collapsed;
                AutomationProperties.SetName(hkBrightness1, txtTB1);
                AutomationProperties.SetName(hkBrightness2, txtTB2);
                hkContrast1.Visibility = Visibility.Collapsed;
                hkContrast2.Visibility = Visibility.Collapsed;
            }
            else
            {
                var strBri1 = LanguageLibrary.FindResourceString("IncreasingBrightness");
                var strBri2 = LanguageLibrary.FindResourceString("DecreasingBrightness");
                AutomationProperties.SetName(HKBL1, strBri1);
                AutomationProperties.SetName(HKBL2, strBri2);
                HKBL3.Visibility = Visibility.Visible;
                HKBL4.Visibility = Visibility.Visible;
                AutomationProperties.SetName(hkBrightness1, strBri1);
                AutomationProperties.SetName(hkBrightness2, strBri2);
                hkContrast1.Visibility = Visibility.Visible;
                hkContrast2.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Runs from Page_Loaded on every load, so labels and hotkey texts are refreshed each time
        /// the page is shown.
        /// </summary>
        private void init()
        {
            initSetting();
            initUIComponent();
        }

        private void initUIComponent()
        {
            initHotkeyText();
        }
        #endregion
        #region Event
        /// <summary>
        /// Undoes each registration made in Page_Loaded. Loaded adds them again on every load, so
        /// skipping this would attach duplicate handlers.
        /// </summary>
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            FormHandler.GetInstance().FullUIForm.UnRegistry_MouseLeftButtonDown();
            DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
            Application.Current.Deactivated -= Application_Deactivated;
        }

        /// <summary>
        /// Mouse-down tracking on the full UI form is enabled first, then the page is labelled and
        /// filled, and only after that are the job and deactivation handlers attached.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            FormHandler.GetInstance().FullUIForm.Registry_MouseLeftButtonDown();
            init();
            DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;
            Application.Current.Deactivated += Application_Deactivated;

            // At SystemIdle priority, the hide runs only after higher-priority dispatcher work
            // such as layout and rendering has been processed.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new Action(() =>
            {
                // When switch page wihout this command to seedown the hide process, will get a flash of black screen
                FormHandler.GetInstance().FullUIForm.Hide();
            }));
        }
        #endregion

        /// <summary>
        /// Losing application focus drops focus from the hotkey boxes, the same as a panel click.
        /// </summary>
        private void Application_Deactivated(object sender, EventArgs e)
        {
            unfocusTB();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }
    }
}
