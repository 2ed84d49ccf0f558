/*
 * Code-behind for a settings page that shows and saves general options, the telemetry preference,
 * the language choice and the firmware and software update lists. Checkbox clicks write to the
 * shared PersonalizeSetting object, save it, report the change through telemetry and, for update
 * checking, send a message through UI2WinformCommunication. initUpdateTab fills the update tab: it
 * sends an UpdateHandle request that blocks until a reply arrives, guards the wait with a
 * DispatcherTimer, and rebuilds the grid panels on the dispatcher. While the page is loaded,
 * BasicRecieveEvent listens to DDMHandler's RecieveEvent and updates the same controls and dialogs
 * from pushed results. Update buttons in the grids send report jobs that BasicRecieveEvent also
 * handles to open the download or finish dialog.
 */
using System;
using ModernWpf.Controls;
using DorreTia;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using DorreTia.Utility;
using System.Windows.Input;

using DorreTia.UISetting;
using System.Threading;
using DorreTia.Communication;
using DDM2._0_UX.UIComponent;
using System.IO.Ports;
using ModernWpf.SampleApp.ControlPages;
using DDM2._0_UX.DorreTia.Utility;
using DDMextension.BackGroundWorker;
using System.Reflection;
using DDMExtension.DDMHandler;
using DDMExtension.Utility;
using DorreTia.Data;
using DorreTia.Data.TelemEventData;
using ApplicationSettings = DorreTia.Data.TelemEventData.ApplicationSettings;
using static DorreTia.Utility.LanguageLibrary;


namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// SettingPage.xaml 的互動邏輯
    /// </summary>
    public partial class SettingPage : System.Windows.Controls.Page
    {
        /// <summary>
        /// Handler singleton reference, assigned in Page1_Loaded and initUpdateTab and used by
        /// SetTelemetryOnOff, so switching telemetry relies on one of those having run first.
        /// </summary>
        DDMExtension.DDMHandler.DDMHandler hDDM = null;
        public delegate void onDelegateHandler(string sTask);
        /// <summary>
        /// Raised with "Close" by btnCancel_Click. Because the event is static, its subscribers are
        /// shared by every SettingPage instance and stay attached after any one page is gone.
        /// </summary>
        public static event onDelegateHandler? onDelegate;

        /// <summary>
        /// Settings object read in init and read again on UpdateLanguage and
        /// CheckTelemetryUpdatePreferenceRes. Most handlers write one flag into it and then call
        /// that flag's own Save method.
        /// </summary>
        private PersonalizeSetting? setting
        {
            get; set;
        }
        private string diagnosticPath = "";
        private string monitorAssetPath = "";

        /// <summary>
        /// Version of the executing assembly, sent as DDMVer with each UpdateHandle request.
        /// </summary>
        private string SWCurrentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();


        /// <summary>
        /// Each page creates these dialogs once and reuses them for every report and message it
        /// shows.
        /// </summary>
        private UpdateDialog UpdateDialog = new UpdateDialog();
        private UpdateFinishDialog UpdateFinishDialog = new UpdateFinishDialog();

        private ShowMsgDialog showMsgDialog = new ShowMsgDialog();

        /// <summary>
        /// Shown by initUpdateTab unless lockupdatechange is set. It is closed normally when a
        /// reply arrives, or at once through CloseDialogNow by timer_Tick or by the catch in
        /// initUpdateTab.
        /// </summary>
        private spinnerContentDialog WaitingDialog = new spinnerContentDialog();
        /// <summary>
        /// The value is in seconds. The constructor turns 300 into a 300 000 ms timer interval, so
        /// a request can wait five minutes before timer_Tick reports failure.
        /// </summary>
        int waitSec = 300;
        /// <summary>
        /// Set by timer_Tick and cleared at the start of each initUpdateTab call. If it is true
        /// when Send returns, the reply is dropped, because the tick has already closed the waiting
        /// dialog and shown the failure.
        /// </summary>
        bool timeout = false;

        /// <summary>
        /// This field and parentWindow both end up holding the constructor's _parentWindow. Dialogs
        /// use one or the other as their owner.
        /// </summary>
        System.Windows.Window ParentWindow;
        /// <summary>
        /// Set as the DataContext, so the XAML bindings for the telemetry checkbox read and watch
        /// this object.
        /// </summary>
        private SettingPageProperty settingPageProperty = new SettingPageProperty();
        private System.Windows.Window parentWindow = null;


        /// <summary>
        /// displayTabItemIndex picks the tab to open. A value of 0 keeps the XAML default. init
        /// runs right after InitializeComponent because it fills named controls and starts the
        /// update request thread.
        /// </summary>
        public SettingPage(int displayTabItemIndex = 0, System.Windows.Window _parentWindow = null)
        {
            InitializeComponent();
            parentWindow = _parentWindow;
            init();
            Loaded += Page1_Loaded;
            Unloaded += Page1_Unloaded;
            if (displayTabItemIndex != 0)
                Settings_TabControl.SelectedIndex = displayTabItemIndex;

            // The interval is set here, after init has already started the request thread. t is a
            // field initializer, so it exists before this body runs.
            t.Interval = TimeSpan.FromMilliseconds(waitSec * 1000);
            t.Tick += new EventHandler(timer_Tick);

            ParentWindow = parentWindow = _parentWindow;
            // Binding through DataContext lets initTelemetryTab and the DDMAU_Click branch update
            // the checkbox just by setting properties.
            DataContext = settingPageProperty;
            showMsgDialog.SetParentWnd(ParentWindow);
        }

        /// <summary>
        /// Each Loaded adds a RecieveEvent subscription and the matching Unloaded removes it, so
        /// pushed messages reach the page only while it is shown. The full UI form is hidden while
        /// this page is displayed.
        /// </summary>
        private void Page1_Loaded(object sender, RoutedEventArgs e)
        {
            hDDM = DDMHandler.GetInstance();
            DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;
            FormHandler.GetInstance().FullUIForm.Hide();
        }

        private void Page1_Unloaded(object sender, RoutedEventArgs e)
        {
            DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
            // The message dialog is closed so it does not stay open after the page has left.
            showMsgDialog.CloseDialog();
        }
        /// <summary>
        /// Each message must carry a Dictionary whose "Job" entry selects a branch, and the other
        /// keys depend on the job. Only the read of Job and the queueing are inside the outer try.
        /// An exception thrown inside the queued delegate is not caught by this empty catch; it
        /// surfaces on the dispatcher, except in the two update-info branches, which have their own
        /// try.
        /// </summary>
        private void BasicRecieveEvent(CommunityDataStruct args)
        {

            try
            {
                var job = (TargetJob)((Dictionary<string, object>)args.Value)["Job"];

                // The work is queued so that it runs on the UI thread, whichever thread raised the
                // event, because every branch touches controls or dialogs.
                _ = Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
                {
                    switch (job)
                    {
                        case TargetJob.AutoStartup:
                            {
                                // Command names the checkbox that Result belongs to. Any other
                                // command string changes nothing.
                                var cmd = (string)((Dictionary<string, object>)args.Value)["Command"];
                                var Result = (bool)((Dictionary<string, object>)args.Value)["Result"];
                                switch (cmd)
                                {
                                    case "AutoStartup":
                                        ckbStartup.IsChecked = Result;
                                        break;
                                    case "ScreenNotification":
                                        ckbScreenNotification.IsChecked = Result;
                                        break;
                                }
                            }
                            break;
                        case TargetJob.NetworkAccessRequest:
                            {
                                // Only Yes and No change the checkbox. Any other MyResult value
                                // leaves its current state.
                                MyResult res = (MyResult)((Dictionary<string, object>)args.Value)["MyResult"];

                                if (res == MyResult.Yes)
                                    ckbNetworkAccess.IsChecked = true;
                                else if (res == MyResult.No)
                                    ckbNetworkAccess.IsChecked = false;
                                break;
                            }

                        case TargetJob.SetAutoCheckUpdate:
                            {
                                var Enable = (bool)((Dictionary<string, object>)args.Value)["Enable"];
                                ckbAutoCheckUpdate.IsChecked = Enable;
                                break;
                            }

                        case TargetJob.OTAAutoChfkUpdateInfo:
                            {
                                try
                                {

                                    // The last-check time is shown first. If reading it throws,
                                    // the list below is left untouched and the error is logged.
                                    DateTime Lastcheck = (DateTime)((Dictionary<string, object>)args.Value)["Lastcheck"];
                                    this.LastcheckTime.Text = LanguageLibrary.getlocaltime(Lastcheck);

                                    // Grids that implement IDisposable are disposed before Clear,
                                    // because Clear only detaches them from the panel.
                                    foreach (UIElement item in stkFWList.Children)
                                    {
                                        if (item is IDisposable disposable)
                                        {
                                            disposable.Dispose();
                                        }
                                    }

                                    stkFWList.Children.Clear();
                                    bool c = false;
                                    bool d = false;
                                    // This message uses the key FWUpdateInfo, while the
                                    // initUpdateTab reply uses FWUpdateList for the same kind of
                                    // list. One FWUpdateGrid is added per entry, and each is wired
                                    // to btnCheckUpdateFW_Click.
                                    var FWUpdateInfoList = (List<UpdateInfo>)((Dictionary<string, object>)args.Value)["FWUpdateInfo"];
                                    for (int i = 0; i < FWUpdateInfoList.Count(); i++)
                                    {
                                        var FWupdategrid = new FWUpdateGrid();
                                        // setFWInput can write a flag into d through ref, and c
                                        // collects it with OR. For example, d values of false,
                                        // true, false after the three calls leave c true.
                                        FWupdategrid.setFWInput(FWUpdateInfoList[i], setting.BlockUserUpdate, ref d, UpdateType.FW);
                                        FWupdategrid.btnUpdate.Click += btnCheckUpdateFW_Click;
                                        stkFWList.Children.Add(FWupdategrid);
                                        c |= d;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.LogLine(LogLevel.Error, "[OTA UpdateFWInfo ERROR]" + ex.ToString());
                                }
                            }
                            break;
                        case TargetJob.OTAAutoChfkUpdateSWInfo:
                            {
                                try
                                {
                                    DateTime Lastcheck = (DateTime)((Dictionary<string, object>)args.Value)["Lastcheck"];
                                    this.LastcheckTime.Text = LanguageLibrary.getlocaltime(Lastcheck);

                                    // This is the localized display name given to the software
                                    // grid.
                                    string SWDisplay_Name = LanguageLibrary.FindResourceString("DDMDPM");

                                    foreach (UIElement item in stkSWList.Children)
                                    {
                                        if (item is IDisposable disposable)
                                        {
                                            disposable.Dispose();
                                        }
                                    }

                                    stkSWList.Children.Clear();

                                    string DDMSWNewest = "2.0.0.0";
                                    if (args.Value.ContainsKey("DDMSWNewest"))
                                        DDMSWNewest = args.Value["DDMSWNewest"].ToString();

                                    bool c = false;
                                    var DDMSWInfo = (UpdateInfo)((Dictionary<string, object>)args.Value)["DDMSWUpdateInfo"];
                                    // The grid type is chosen by an exact string match on
                                    // ToVersion. Every other value gets an FWUpdateGrid filled
                                    // through setSWInput. Both grid types send their clicks to
                                    // btnCheckUpdateSW_Click.
                                    if (DDMSWInfo.ToVersion == "2.3.2.99999")
                                    {

                                        var DDPMUpdateGrid = new DDPMUpdateGrid();
                                        DDPMUpdateGrid.setSWInput(DDMSWInfo, SWDisplay_Name, setting.BlockUserUpdate, ref c, UpdateType.SW);
                                        DDPMUpdateGrid.btnUpdate.Click += btnCheckUpdateSW_Click;
                                        DDPMUpdateGrid.Focusable = true;
                                        stkSWList.Children.Add(DDPMUpdateGrid);
                                    }
                                    else
                                    {

                                        var FWupdategrid = new FWUpdateGrid();
                                        FWupdategrid.setSWInput(DDMSWInfo, SWDisplay_Name, setting.BlockUserUpdate, ref c, UpdateType.SW);
                                        FWupdategrid.btnUpdate.Click += btnCheckUpdateSW_Click;
                                        FWupdategrid.Focusable = true;
                                        stkSWList.Children.Add(FWupdategrid);
                                    }

                                    // When the grid leaves c false, the no-new-update message is
                                    // shown. Unlike initUpdateTab, this branch does not depend on
                                    // an inline flag.
                                    if (!c)
                                    {
                                        showMsgDialog.ShowDialog("SettingCheckUpdates", "NoNewUpdate", true, "", "");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.LogLine(LogLevel.Error, "[OTA UpdateSWInfo ERROR]" + ex.ToString());

                                }
                            }
                            break;
                        case TargetJob.OTACheckUpdateReport:
                            {
                                // Complete opens the finish dialog. Available opens the download
                                // dialog only when the message's own url entry is non-blank;
                                // because && short-circuits, url is read only for Available. Any
                                // other status shows nothing.
                                UpdateStatue status = (UpdateStatue)((Dictionary<string, object>)args.Value)["Status"];
                                var UpdateInfo = (UpdateInfo)((Dictionary<string, object>)args.Value)["updateInfo"];
                                if (status == UpdateStatue.Complete)
                                {
                                    UpdateFinishDialog.ShowDialog(UpdateInfo, UpdateType.FW, parentWindow);
                                }
                                else
                                        if (status == UpdateStatue.Available && !args.Value["url"].IsNullOrEmptyOrWhiteSpace())
                                {
                                    UpdateDialog.ShowDialog(UpdateInfo, args.Value["url"].ToString(), parentWindow, UpdateType.FW);
                                }

                            }
                            break;
                        case TargetJob.DDMUpdateCheckUpdateReport:
                            {
                                // This follows the same pattern as OTACheckUpdateReport but for
                                // software, and the url comes from the UpdateInfo object rather
                                // than from a separate message entry.
                                UpdateStatue status = (UpdateStatue)((Dictionary<string, object>)args.Value)["Status"];
                                var UpdateInfo = (UpdateInfo)((Dictionary<string, object>)args.Value)["updateInfo"];
                                if (status == UpdateStatue.Complete)
                                {
                                    UpdateFinishDialog.ShowDialog(UpdateInfo, UpdateType.SW, parentWindow);
                                }
                                else
                                        if (status == UpdateStatue.Available && !UpdateInfo.url.IsNullOrEmptyOrWhiteSpace())
                                {
                                    UpdateDialog.ShowDialog(UpdateInfo, UpdateInfo.url, parentWindow, UpdateType.SW);
                                }

                            }
                            break;

                        case TargetJob.OTACheckUpdate:
                            {
                                // Only the presence of the UpdateInfo key decides whether the
                                // download dialog opens, and it opens with an empty url.
                                UpdateStatue status = (UpdateStatue)((Dictionary<string, object>)args.Value)["Status"];

                                if (((Dictionary<string, object>)args.Value).ContainsKey("UpdateInfo"))
                                {
                                    var UpdateInfo = (UpdateInfo)((Dictionary<string, object>)args.Value)["UpdateInfo"];
                                    UpdateDialog.ShowDialog(UpdateInfo, "", parentWindow, UpdateType.FW);
                                }

                            }
                            break;

                        case TargetJob.UpdateLanguage:
                            {
                                // The settings are read again so that initCbLanguage selects the
                                // stored language and rebuilds the item names in the current
                                // language.
                                setting = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();
                                initCbLanguage();
                                break;
                            }

                        case TargetJob.DDMAU_Click:
                            {
                                MessageObject message;

                                // When parseMessage returns false, nothing happens for this job.
                                if (MessageObject.parseMessage(args, out message))

                                {
                                    switch (message.job)
                                    {
                                        case TargetJob.GetTelemetryPreferenceRes:
                                            // Both flags come from a fresh read of the settings.
                                            // Setting them on the bound property refreshes the
                                            // checkbox through the bindings.
                                            settingPageProperty.IsTelemetryEnabled = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting().bAllowTelemetry;
                                            settingPageProperty.IsTelemetryOperateEnabled = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting().bShowTelemetryUI;
                                            break;

                                        case TargetJob.CheckTelemetryUpdatePreferenceRes:
                                            // This work is queued again, so it runs after the
                                            // current delegate ends. initUpdateTab(false, true)
                                            // skips the waiting dialog and, on this path, makes
                                            // its Send call from the UI thread.
                                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
                                            {
                                                setting = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();
                                                initUpdateTab(false, true);
                                            }));
                                            break;
                                    }
                                }
                                break;
                            }

                        default:
                            break;
                    }
                }));
            }
            catch
            {


            }
        }
        /// <summary>
        /// setting must be read first, because initGerneal, initUpdateTab and initTelemetryTab all
        /// read it. initUpdateTab runs on its own thread because Send waits for a reply; it passes
        /// UI changes back through the dispatcher.
        /// </summary>
        private void init()
        {
            setting = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();
            initGerneal();
            Thread thread = new Thread(() =>
            {
                initUpdateTab();
            });
            thread.Start();
            initTelemetryTab();
        }
        /// <summary>
        /// If the network access state is Disable, the checkbox is hidden. Any other state shows
        /// it. Enable checks it, Block unchecks it, and any other visible state keeps its current
        /// check state.
        /// </summary>
        private void initGerneal()
        {
            ckbStartup.IsChecked = setting.runStartup;
            ckbScreenNotification.IsChecked = setting.bNotification;
            if (DDMUserSettings.getNetworkDataAccess() != DDMUserSettings.NetworkDataAccessState.Disable)
            {
                ckbNetworkAccess.Visibility = Visibility.Visible;
                if (DDMUserSettings.getNetworkDataAccess() == DDMUserSettings.NetworkDataAccessState.Enable)
                    ckbNetworkAccess.IsChecked = true;
                else if (DDMUserSettings.getNetworkDataAccess() == DDMUserSettings.NetworkDataAccessState.Block)
                    ckbNetworkAccess.IsChecked = false;
            }
            else
                ckbNetworkAccess.Visibility = Visibility.Collapsed;


            initCbLanguage();
        }

        /// <summary>
        /// inline marks a check the user pressed, and only then are the connection failure and
        /// no-new-update messages shown. lockupdatechange suppresses the waiting dialog. Because
        /// Send blocks, the constructor path and the button path call this on a worker thread.
        /// </summary>
        private void initUpdateTab(bool inline = false, bool lockupdatechange = false)
        {
            try
            {
                // The flag is cleared before each request so that a timeout from an earlier call
                // does not discard this reply.
                timeout = false;
                if (!lockupdatechange)
                    WaitingDialog.ShowWaitDialog(FindResourceString("PleaseWait"), 0, parentWindow);
                hDDM = DDMHandler.GetInstance();
                CommunityDataStruct d = new CommunityDataStruct();
                d.AddVal("Job", (byte)TargetJob.UpdateHandle);
                d.AddVal("DDMVer", SWCurrentVersion);
                d.AddVal("inline", inline);  // Signals whether triggered by pressing the check update button
                // The timer starts just before the blocking Send. If the reply takes longer than
                // the interval, timer_Tick sets timeout and reports the failure.
                t.Start();
                var response = UI2WinformCommunication.GetInstance().Send(d);
                // On timeout the reply is dropped. The tick has already closed the dialog, shown
                // the failure and stopped the timer.
                if (timeout)
                    return;
                if (!lockupdatechange)
                    WaitingDialog.CloseDialog();

                _ = Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
                {
                    // A response with a "Null" key or with no entries at all means there is
                    // nothing to show. Returning here leaves the old lists and the old last-checked
                    // time in place, and stops the timer.
                    if (response.Value.ContainsKey("Null") || response.Value.Count < 1)
                    {
                        t.Stop();
                        return;
                    }
                    // A reply without connectstate is treated as connected. For a user-pressed
                    // check, a false value shows the network failure message and keeps the old
                    // lists.
                    if (inline && response.Value.ContainsKey("connectstate"))

                    {
                        bool connectstate = (bool)response.Value["connectstate"];
                        if (!connectstate)
                        {
                            showMsgDialog.ShowDialog("DownloadFail", "DownloadFailBecauseNetwrok", true, "", "OK");
                            t.Stop();
                            return;
                        }
                    }

                    // BlockUserUpdate forces auto-check off and disabled and hides the manual
                    // check button and the last-check block. Otherwise the checkbox is enabled and
                    // follows the saved preference.
                    if (setting.BlockUserUpdate)
                    {
                        ckbAutoCheckUpdate.IsChecked = ckbAutoCheckUpdate.IsEnabled = false;
                        btnCheckUpdate.Visibility = Visibility.Collapsed;
                        Lastcheckbolck.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        ckbAutoCheckUpdate.IsEnabled = true;
                        ckbAutoCheckUpdate.IsChecked = setting.bAutoCheckUpdate;
                        btnCheckUpdate.Visibility = Visibility.Visible;
                        Lastcheckbolck.Visibility = Visibility.Visible;

                    }
                    // The old grids in both panels are disposed and the panels cleared before the
                    // new lists are built. The timer is stopped here because a reply has arrived.
                    foreach (UIElement item in stkSWList.Children)
                    {
                        if (item is IDisposable disposable)
                        {
                            disposable.Dispose();
                        }
                    }

                    foreach (UIElement item in stkFWList.Children)
                    {
                        if (item is IDisposable disposable)
                        {
                            disposable.Dispose();
                        }
                    }


                    stkFWList.Children.Clear();
                    stkSWList.Children.Clear();
                    t.Stop();

                    bool c = false;
                    bool d = false;
                    // The reply must contain FWUpdateList, DDMSWUpdateInfo and Lastcheck.
                    // DDMSWNewest is optional.
                    var FWUpdateInfoList = (List<UpdateInfo>)((Dictionary<string, object>)response.Value)["FWUpdateList"];
                    for (int i = 0; i < FWUpdateInfoList.Count(); i++)
                    {
                        var FWupdategrid = new FWUpdateGrid();
                        // All grids share d through ref, and c ORs it after each call, so c ends
                        // true if d is true after any grid's call.
                        FWupdategrid.setFWInput(FWUpdateInfoList[i], setting.BlockUserUpdate, ref d, UpdateType.FW);
                        FWupdategrid.btnUpdate.Click += btnCheckUpdateFW_Click;
                        FWupdategrid.Focusable = true;
                        stkFWList.Children.Add(FWupdategrid);
                        c |= d;
                    }

                    var DDMSWInfo = (UpdateInfo)((Dictionary<string, object>)response.Value)["DDMSWUpdateInfo"];
                    string SWDisplay_Name = LanguageLibrary.FindResourceString("DDMDPM");

                    string DDMSWNewest = "2.0.0.0";
                    if (response.Value.ContainsKey("DDMSWNewest"))
                        DDMSWNewest = response.Value["DDMSWNewest"].ToString();
                    // As in the pushed-message branch, an exact ToVersion match selects
                    // DDPMUpdateGrid and every other value selects FWUpdateGrid.
                    if (DDMSWInfo.ToVersion == "2.3.2.99999")
                    {

                        var DDPMUpdateGrid = new DDPMUpdateGrid();
                        DDPMUpdateGrid.setSWInput(DDMSWInfo, SWDisplay_Name, setting.BlockUserUpdate, ref d, UpdateType.SW);
                        DDPMUpdateGrid.btnUpdate.Click += btnCheckUpdateSW_Click;
                        DDPMUpdateGrid.Focusable = true;
                        stkSWList.Children.Add(DDPMUpdateGrid);
                    }
                    else
                    {

                        var FWupdategrid = new FWUpdateGrid();
                        FWupdategrid.setSWInput(DDMSWInfo, SWDisplay_Name, setting.BlockUserUpdate, ref d, UpdateType.SW);
                        FWupdategrid.btnUpdate.Click += btnCheckUpdateSW_Click;
                        FWupdategrid.Focusable = true;
                        stkSWList.Children.Add(FWupdategrid);
                    }

                    // The software grid's flag is added as well. For example, if no firmware grid
                    // sets d but the software grid sets it to true, c becomes true and no message
                    // appears.
                    c |= d;

                    // The message appears only for a user-pressed check where no grid set the
                    // flag, so automatic loads stay silent. On bools, & evaluates both sides and
                    // gives the same result as &&.
                    if (!c & inline)
                    {
                        showMsgDialog.ShowDialog("SettingCheckUpdates", "NoNewUpdate", true, "", "");
                    }
                    // The last-check time is converted for display by getlocaltime after the lists
                    // are rebuilt.
                    DateTime Lastcheck = (DateTime)response.Value["Lastcheck"];
                    this.LastcheckTime.Text = LanguageLibrary.getlocaltime(Lastcheck);
                }));
            }
            catch (Exception e)
            {
                // An exception raised before the dispatch, including one from Send, closes the
                // waiting dialog at once and shows the network failure message. Exceptions inside
                // the queued delegate do not reach this handler.
                Logger.LogLine(default(LogLevel), "[initUpdateTab]:" + e.ToString());
                WaitingDialog.CloseDialogNow();
                showMsgDialog.ShowDialog("DownloadFail", "DownloadFailBecauseNetwrok", true, "", "OK");
                t.Stop();
            }



        }

        /// <summary>
        /// Each SettingPage instance has its own timer, and its constructor adds one Tick
        /// handler, so one timeout runs timer_Tick once for that page.
        /// </summary>
        DispatcherTimer t = new DispatcherTimer();
        /// <summary>
        /// Runs on the UI thread when a request outlasts the interval. Stopping the timer makes it
        /// fire once per request, and the worker still blocked in Send drops the late reply because
        /// of timeout.
        /// </summary>
        private void timer_Tick(Object sender, EventArgs e)
        {
            timeout = true;
            WaitingDialog.CloseDialogNow();
            showMsgDialog.ShowDialog("DownloadFail", "DownloadFailBecauseNetwrok", true, "", "OK");
            t.Stop();
        }

        /// <summary>
        /// Copies the saved telemetry flags into the bound property. The setters notify only on
        /// change, so a value equal to the current one raises nothing.
        /// </summary>
        private void initTelemetryTab()
        {
            settingPageProperty.IsTelemetryEnabled = setting.bAllowTelemetry;
            settingPageProperty.IsTelemetryOperateEnabled = setting.bShowTelemetryUI;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Bindable holder for whether telemetry is on and whether its checkbox can be operated.
        /// Each setter raises PropertyChanged with the property's own name, and only when the value
        /// changes. The strings must therefore match the property names for bindings to refresh.
        /// </summary>
        public class SettingPageProperty : INotifyPropertyChanged
        {
            private bool _IsTelemetryEnabled;
            private bool _IsTelemetryOperateEnabled;

            public bool IsTelemetryEnabled
            {
                get
                {
                    return (this._IsTelemetryEnabled);
                }
                set
                {
                    if (this._IsTelemetryEnabled != value)
                    {
                        this._IsTelemetryEnabled = value;
                        this.NotifyPropertyChanged("IsTelemetryEnabled");
                    }
                }
            }

            public bool IsTelemetryOperateEnabled
            {
                get
                {
                    return (this._IsTelemetryOperateEnabled);
                }
                set
                {
                    if (this._IsTelemetryOperateEnabled != value)
                    {
                        this._IsTelemetryOperateEnabled = value;
                        this.NotifyPropertyChanged("IsTelemetryOperateEnabled");
                    }
                }
            }

            /// <summary>
            /// Telemetry starts off and operable until initTelemetryTab copies the saved values.
            /// </summary>
            public SettingPageProperty()
            {
                IsTelemetryEnabled = false;
                IsTelemetryOperateEnabled = true;
            }

            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// The null check skips raising the event while nothing is bound.
            /// </summary>
            public void NotifyPropertyChanged(String propName)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// SelectionChanged is detached while the items are cleared, refilled and the saved
        /// language is selected, so the rebuild does not run cbLanguage_SelectionChanged and change
        /// or report the language again. Items are added in SupportLanguage.Languages order, and
        /// cbLanguage_SelectionChanged depends on that order when it relabels by index.
        /// </summary>
        private void initCbLanguage()
        {
            try
            {

                cbLanguage.SelectionChanged -= cbLanguage_SelectionChanged;
                cbLanguage.Items.Clear();
                string codestr = "";
                for (int i = 0; i < SupportLanguage.Languages.Length; i++)
                {
                    codestr = SupportLanguage.Languages[i];
                    string languageString = LanguageLibrary.FindResourceString(codestr);
                    // Content is the code's name from the resources. Tag is the LanguagesMap key
                    // whose value equals the code; with no such entry, FirstOrDefault gives a
                    // default pair whose key is the default value.
                    var item = new ComboBoxItem
                    {
                        Content = languageString,
                        Tag = SupportLanguage.LanguagesMap.FirstOrDefault(x => x.Value == codestr).Key
                    };
                    cbLanguage.Items.Add(item);
                }

                var usedLanguageInteger = setting.Language;
                var usedLanguage = LanguageLibrary.FindResourceString(codestr);
                // The first item whose Tag, converted to int, equals setting.Language is selected.
                // When none matches, the selection stays as Clear left it.
                for (int i = 0; i < cbLanguage.Items.Count; i++)
                {
                    ComboBoxItem item = (System.Windows.Controls.ComboBoxItem)cbLanguage.Items[i];
                    int UsedLanguageMapping = Convert.ToInt32(item.Tag);
                    if (UsedLanguageMapping == usedLanguageInteger)
                    {
                        cbLanguage.SelectedIndex = i;
                        break;
                    }
                }
                cbLanguage.SelectionChanged += cbLanguage_SelectionChanged;
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[initCbLanguage]" + ex.ToString());
            }
        }

        /// <summary>
        /// A null IsChecked counts as unchecked. Autostart is changed first, then the preference is
        /// saved and reported to telemetry as Yes or No. A failure at any step is logged and skips
        /// the steps after it.
        /// </summary>
        private void ckbStartup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool IsChecked = ckbStartup.IsChecked ?? false;
                SetAutoStart test = new SetAutoStart();
                test.SetMeAutoStart(IsChecked);
                setting.runStartup = IsChecked;
                setting.SaveRunStartupPreference();
                string LaunchAtStartup = setting.runStartup ? "Yes" : "No";
                DDMHandler.GetInstance().TelemetryHandler.Send(EventTag.ApplicationSettings, new ApplicationSettings { AutoLoadatStartup = LaunchAtStartup });
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[ckbStartup_Click]" + ex.Message);
            }
        }

        /// <summary>
        /// Telemetry is sent before the export, so the event is recorded even if the export then
        /// fails.
        /// </summary>
        private void SaveDiagnosticReport(object sender, RoutedEventArgs e)
        {
            try
            {
                MISCEX.TelemetrySend(EventTag.ApplicationSettings, new ApplicationSettings { SaveDiagnosticReport = "1" });

                DiagnosticReportUI diagnosticReportUI = new DiagnosticReportUI();
                diagnosticReportUI.ExportDiagnosticReport();
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[SaveDiagnosticReport]" + ex.ToString());
            }
        }

        /// <summary>
        /// Same order as SaveDiagnosticReport: the telemetry event first, then the monitor asset
        /// export.
        /// </summary>
        private void SaveMonitorAssetReport(object sender, RoutedEventArgs e)
        {
            try
            {
                MISCEX.TelemetrySend(EventTag.ApplicationSettings, new ApplicationSettings { SaveMonitorAssetReport = "1" });

                DiagnosticReportUI diagnosticReportUI = new DiagnosticReportUI();
                diagnosticReportUI.ExportMonitorAssetReport();
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[SaveMonitorAssetReport]" + ex.ToString());
            }
        }

        /// <summary>
        /// Stores and saves the notification flag, then reports it to telemetry as Yes or No.
        /// </summary>
        private void ckbScreenNotification_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool IsChecked = ckbScreenNotification.IsChecked ?? false;
                setting.bNotification = IsChecked;
                setting.SaveNotificationPreference();
                string OSD = setting.bNotification ? "Yes" : "No";

                setting.bNotification = IsChecked;
                setting.SaveNotificationPreference();

                DDMHandler.GetInstance().TelemetryHandler.Send(EventTag.ApplicationSettings, new ApplicationSettings { OnScreenNotification = OSD });
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[ckbScreenNotification_Click]" + ex.Message);
            }
        }

        /// <summary>
        /// The button's Tag holds comma-separated fields, and at least four are needed. They fill
        /// the first, second, third and fifth UpdateInfo arguments, so "a,b,c,d" gives
        /// UpdateInfo("a","b","c","","d",""). Fewer fields throw IndexOutOfRangeException, which is
        /// logged. The request is sent as a DDMUpdateCheckUpdateReport job.
        /// </summary>
        private void btnCheckUpdateSW_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                string tag = btn.Tag.ToString();
                string[] info = tag.Split(",");
                UpdateInfo updateInfo = new UpdateInfo(info[0], info[1], info[2], "", info[3], "");
                CommunityDataStruct args = new CommunityDataStruct();
                args.AddVal("Job", (byte)TargetJob.DDMUpdateCheckUpdateReport);
                args.AddVal("Status", (byte)3);
                args.AddVal("updateInfo", updateInfo);
                UI2WinformCommunication.GetInstance().Send(args);
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[btnCheckUpdateSW_Click]" + ex.Message);
            }
        }

        /// <summary>
        /// The firmware Tag is split on underscores, and its fourth field goes into the fourth
        /// UpdateInfo argument, so "a_b_c_d" gives UpdateInfo("a","b","c","d","",""). A field that
        /// itself contains an underscore is split again and shifts the later fields. The request is
        /// sent as an OTACheckUpdateReport job.
        /// </summary>
        private void btnCheckUpdateFW_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                string tag = btn.Tag.ToString();
                string[] info = tag.Split("_");
                UpdateInfo updateInfo = new UpdateInfo(info[0], info[1], info[2], info[3], "", "");
                CommunityDataStruct args = new CommunityDataStruct();
                args.AddVal("Job", (byte)TargetJob.OTACheckUpdateReport);
                args.AddVal("Status", (byte)3);
                args.AddVal("updateInfo", updateInfo);
                UI2WinformCommunication.GetInstance().Send(args);
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[btnCheckUpdateFW_Click]" + ex.Message);
            }
        }

        private void cbLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

                // The selected item's Tag is the integer language key that initCbLanguage took
                // from LanguagesMap.
                int language = Convert.ToInt32(((ComboBoxItem)cbLanguage.SelectedItem).Tag.ToString());
                LanguageLibrary.changeLanguage(language, true);
                CommunityDataStruct a = new CommunityDataStruct();
                a.AddVal("Job", (byte)TargetJob.UpdateLanguage);
                // The UpdateLanguage job is raised through DDMHandler, the same job value that
                // BasicRecieveEvent answers by rebuilding the combo box.
                DDMHandler.Clinet_RecieveEvent(a);
                // Telemetry gets the DDMUserSettings.Languages member name for the integer. An
                // integer with no named member is formatted as its digits.
                string LanguageType = ((DDMUserSettings.Languages)language).ToString();
                DDMHandler.GetInstance().TelemetryHandler.Send(EventTag.ApplicationSettings, new ApplicationSettings { UsedLanguage = LanguageType });
                int index = 0;
                // Each item is relabeled in the new language by matching its position to
                // SupportLanguage.Languages. Items whose containers have not been generated yet
                // return null and are skipped.
                foreach (var item in cbLanguage.Items)
                {
                    ComboBoxItem cbi = cbLanguage.ItemContainerGenerator.ContainerFromItem(item) as ComboBoxItem;

                    string codestr = SupportLanguage.Languages[index];
                    string languageString = LanguageLibrary.FindResourceString(codestr);
                    if (cbi != null)
                    {
                        cbi.Content = languageString;
                    }
                    index++;
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[cbLanguage_SelectionChanged]" + ex.Message);
            }
        }

        /// <summary>
        /// Only switching on without network access prompts. Yes keeps the box checked and any
        /// other answer unchecks it. SetAutoCheckUpdateOnOff then sends and saves the final
        /// checkbox state. Because the method is async void, the try is what keeps exceptions from
        /// escaping.
        /// </summary>
        private async void ckbAutoCheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                bool IsChecked = ckbAutoCheckUpdate.IsChecked ?? false;
                if (IsChecked && !NetworkAccessHandler.CheckNetworkAvailable())
                {
                    var res = MyResult.Nothing;
                    res = await NetworkAccessHandlerUX.GetInstance().popupNetworkAccess();
                    if (res == MyResult.Yes)
                    {
                        ckbAutoCheckUpdate.IsChecked = true;
                    }
                    else
                    {

                        ckbAutoCheckUpdate.IsChecked = false;
                    }
                }

                SetAutoCheckUpdateOnOff();
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[ckbAutoCheckUpdate_Click]" + ex.Message);
            }
        }

        /// <summary>
        /// The prompt's answer is not used directly; availability is checked again afterwards. If
        /// the network is still unavailable, nothing more happens. Otherwise initUpdateTab(true)
        /// runs on a worker thread because its Send blocks.
        /// </summary>
        private async void btnCheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Check and retrieve network access only when needed
                if (!NetworkAccessHandler.CheckNetworkAvailable())
                {
                    await NetworkAccessHandlerUX.GetInstance().popupNetworkAccess();
                }

                // If network connection is available, initiate the update process.
                if (NetworkAccessHandler.CheckNetworkAvailable())
                {
                    Thread thread = new Thread(() =>
                    {
                        initUpdateTab(true);
                    });
                    thread.Start();
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[btnCheckUpdate_Click]" + ex.Message);
            }
        }

        /// <summary>
        /// Opens the AnalyticsPage window modally from a queued dispatcher call, so this click
        /// handler returns before ShowDialog blocks.
        /// </summary>
        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                _ = Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
                {

                    var window = (CustomWindow)MISC.InitCustomWindowForShowDialog("AnalyticsPage");
                    window.Closed += Window_Closed;
                    window.ShowDialog();
                }));
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Acts only when network access is not Disable, the state in which initGerneal hides this
        /// checkbox. Unchecking first clears the telemetry and auto-check boxes and applies both as
        /// off, then disables network access.
        /// </summary>
        private void ckbNetworkAccess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool IsChecked = ckbNetworkAccess.IsChecked ?? false;
                if (DDMUserSettings.getNetworkDataAccess() != DDMUserSettings.NetworkDataAccessState.Disable)
                {
                    if (IsChecked)
                    {
                        NetworkAccessHandlerUX.GetInstance().EnableNetworkAccess();
                    }
                    else
                    {
                        ckbTelemetry.IsChecked = false;
                        ckbAutoCheckUpdate.IsChecked = false;
                        SetTelemetryOnOff();
                        SetAutoCheckUpdateOnOff();
                        NetworkAccessHandlerUX.GetInstance().DisableNetworkAccess();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[ckbNetworkAccess_Click]" + ex.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as ckbAutoCheckUpdate_Click. Only switching on without network
        /// access prompts, and a non-Yes answer unchecks the box before SetTelemetryOnOff applies
        /// and saves the state.
        /// </summary>
        private async void ckbTelemetry_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool IsChecked = ckbTelemetry.IsChecked ?? false;
                if (IsChecked && !NetworkAccessHandler.CheckNetworkAvailable())
                {
                    var res = MyResult.Nothing;
                    res = await NetworkAccessHandlerUX.GetInstance().popupNetworkAccess();
                    if (res == MyResult.Yes)
                    {
                        ckbTelemetry.IsChecked = true;
                    }
                    else
                    {
                        ckbTelemetry.IsChecked = false;
                    }
                }
                SetTelemetryOnOff();
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[ckbTelemetry_Click]" + ex.Message);
            }
        }

        /// <summary>
        /// Reads the checkbox (null counts as off), switches telemetry on or off through hDDM, and
        /// saves the same value as bAllowTelemetry.
        /// </summary>
        private void SetTelemetryOnOff()
        {
            bool IsChecked = ckbTelemetry.IsChecked ?? false;
            if (IsChecked) hDDM.TelemetryHandler.TelemetryOn();
            else hDDM.TelemetryHandler.TelemetryOff();

            setting.bAllowTelemetry = IsChecked;
            setting.SaveAllowTelemetry();
        }
        /// <summary>
        /// Sends SetAutoCheckUpdate with Enable taken from the checkbox and Now set to false, then
        /// saves the same flag. Callers set the checkbox to its final state before calling.
        /// </summary>
        private void SetAutoCheckUpdateOnOff()
        {
            bool IsChecked = ckbAutoCheckUpdate.IsChecked ?? false;
            var d3 = new CommunityDataStruct();
            d3.AddVal("Job", (byte)TargetJob.SetAutoCheckUpdate);
            d3.AddVal("Enable", (bool)IsChecked);
            d3.AddVal("Now", (bool)false);
            UI2WinformCommunication.GetInstance().Send(d3);

            setting.bAutoCheckUpdate = IsChecked;
            setting.SaveAutoCheckUpdate();
        }

        /// <summary>
        /// Disposes and clears both update panels before raising the static Close request to
        /// whoever subscribed to onDelegate.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            foreach (UIElement item in stkSWList.Children)
            {
                if (item is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }

            foreach (UIElement item in stkFWList.Children)
            {
                if (item is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }

            stkFWList.Children.Clear();
            stkSWList.Children.Clear();
            onDelegate?.Invoke("Close");
        }

        private void Window_Closed(object? sender, EventArgs e)
        {
        }

        /// <summary>
        /// Capturing the touch device keeps touch events for that finger going to this element
        /// until it lifts. Marking the event handled stops it from bubbling further.
        /// </summary>
        private void ScrollViewer_TouchDown(object sender, TouchEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
                return;

            element.CaptureTouch(e.TouchDevice);
            e.Handled = true;
        }

        /// <summary>
        /// Releases the capture taken in ScrollViewer_TouchDown for the same touch device.
        /// </summary>
        private void ScrollViewer_TouchUp(object sender, TouchEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
                return;

            element.ReleaseTouchCapture(e.TouchDevice);
            e.Handled = true;
        }
        /// <summary>
        /// Handling the event suppresses WPF's default boundary feedback, which moves the window
        /// when touch scrolling reaches the end.
        /// </summary>
        private void OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// Enter opens the drop-down when it is closed and closes it when it is open. Focus is set
        /// again so keyboard input stays on the combo box.
        /// </summary>
        private void cbLanguage_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (!cbLanguage.IsDropDownOpen)
                {
                    cbLanguage.IsDropDownOpen = true;
                    cbLanguage.Focus();
                }
                else
                {
                    cbLanguage.IsDropDownOpen = false;
                    cbLanguage.Focus();
                }
            }
        }

    }
}
