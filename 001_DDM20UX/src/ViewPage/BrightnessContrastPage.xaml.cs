/*
 * Shows and edits the current monitor's brightness and contrast through sliders, numeric boxes and
 * labels, plus a schedule tab for monitors without ALS support. The constructor builds the wait
 * dialog, hooks Loaded and Unloaded, picks the starting tab and binds the DataContext.
 * Page1_Loaded subscribes to DDMHandler events and VCP data messages, fills the controls from the
 * monitor's VCP cache, and prepares the brightness, contrast and schedule timers.
 * BasicRecieveEvent applies values pushed from elsewhere, detaching the ValueChanged handlers
 * while it writes so those writes are not handled as user edits. PageUnloaded undoes the
 * subscriptions, saves preferences and runs pending brightness, contrast and schedule work once
 * before detaching the timer handlers.
 */
using DDM2._0_UX.UI;
using DDM2._0_UX.UI.UIComponent;
using DDMExtension.DDMHandler;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDMExtension;
using DDMExtension.Utility;
using Microsoft.Toolkit.Uwp.Notifications;
using ModernWpf.Controls;
using ModernWpf.SampleApp.ControlPages;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.JavaScript;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Threading;
using static DDMExtension.Utility.MISCEX;
using static DorreTia.Communication.MessageObject;
using static DorreTia.Monitor.ClassMonitorControllerBase;
using static DorreTia.Utility.MISCLibrary;


namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// BrightnessContrastPage.xaml 的互動邏輯
    /// </summary>
    public partial class BrightnessContrastPage : UserControl
    {
        /// <summary>
        /// Assigned in Page1_Loaded and again on monitor arrival, so it is null until the page
        /// first loads; initUIComponentWithVCPCache reads iCurrMonitorIndex from it and so must run
        /// after that assignment.
        /// </summary>
        DDMHandler hDDM;
        /// <summary>
        /// Persisted through SavePreference each time PageUnloaded runs.
        /// </summary>
        BrightNessContrastPageSetting BrightNessContrastSetting = new BrightNessContrastPageSetting("");
        /// <summary>
        /// Replaced on the dispatcher by initThemePage with the shared personalize setting.
        /// </summary>
        global::DorreTia.UISetting.PersonalizeSetting personalizeSetting = new PersonalizeSetting();

        private string sCurrMonitorKey = "";
        DispatcherTimer timer = new DispatcherTimer();
        bool mousedown = false;
        List<int> iSameModelId = new List<int>();
        /// <summary>
        /// Read once, when the page object is constructed, not on each load.
        /// </summary>
        bool bDisplayMatrixEnable = DDMUserSettings.isDisplayMatrixEnable();
        /// <summary>
        /// Incremented each time a brightness value pushed through UiUpdateBrightnessContrast is
        /// applied to the controls; SendConID does the same for contrast.
        /// </summary>
        private int SendBriID = 1;
        private int SendConID = 1;
        private bool isHDR_ON = false; //BUG:84354 - [Regression]DDM always show warning message box "HDR is on now"
        private bool isDCR_ON = false; //BUG:85022 - [Regression]DDM always show warning message box "Splendid is on now"

        #region init timer
        /// <summary>
        /// Pending brightness values; cleared on each load and whenever an external brightness
        /// value arrives. If values remain at unload, Brighttimer_Tick is called directly once,
        /// after the timers are stopped and before its handler is removed.
        /// </summary>
        Stack<int> BrightStack = new Stack<int>();

        Stack<int> ContrastStack = new Stack<int>();
        //bug:130006 change brightness ui delay when using hotkey
        int briSetVcpVal = -1;
        /// <summary>
        /// A value of -1 means no value is recorded; all four are reset to -1 on every load, and
        /// the two SetVcp values take the slider value after an external update.
        /// </summary>
        int briUnfocusVal = -1;
        int conSetVcpVal = -1;
        int conUnfocusVal = -1;
        #endregion

        public float curDPI = -1;//SCI 1.0 for #142

        //====append 20250325====
        private bool isReset = false;
        //=======================
        private ModernWpf.SampleApp.ControlPages.spinnerContentDialog progressRingDialog;
        private bool bDisplay = true; //only display on UI
        private int iDialogValue = -1; //to confirm whether value set successed or not

        /// <summary>
        /// Bound as ScheduleData; the constructor builds the DataContext only after InitSchedule
        /// has had its chance to run, so the bindings see whatever InitSchedule leaves here.
        /// </summary>
        private BriConScheduleProperty scheduleProperty;
        private ScheduleUISetting scheduleUISetting;
        /// <summary>
        /// Monitor captured at load; PageUnloaded compares it with the current monitor to decide
        /// which schedule key to flush.
        /// </summary>
        private MonitorInfo nowShowedMo;
        private bool bBriSetting = false;
        private bool bConSetting = false;
        private BriConPageProperty briConProperty = new BriConPageProperty();
        private bool isUIScheduleSettingChange = false;
        private bool isMouseEnterProfileZone = false;
        private Stack<int> schBriStack = new Stack<int>();
        private Stack<int> schConStack = new Stack<int>();
        private Stack<string> schMouseEnterLeaveProfileStack = new Stack<string>();
        private bool isApplyPreviewProfile = false;
        private bool isKeyboardFocusOnNumTextBox = false;
        private NumericUpDownTextBox2 currentFocusNumTextBox = null;
        /// <summary>
        /// Carries the flags (unlock, CapSupport10) that UpdateBriEnableStatus combines into the
        /// brightness controls' enabled state.
        /// </summary>
        private BrightnessEnalbeStatus BriEnalbeStatus = new BrightnessEnalbeStatus();
        private bool bShift = false;
        private bool bLastCharInt_Bri = false;
        private bool bLastCharInt_Con = false;

        /// <summary>
        /// pageTabIndex selects the starting tab; without ALS support, index 1 becomes 0, and with
        /// ALS support, index 2 becomes 0, so a request for tab 1 on an ALS monitor or for tab 2 on
        /// a non-ALS monitor is kept.
        /// </summary>
        public BrightnessContrastPage(int pageTabIndex = 0)
        {
            InitializeComponent();
            progressRingDialog = new ModernWpf.SampleApp.ControlPages.spinnerContentDialog();
            // The owner is the window FormHandler reports as currently shown; the null-conditional
            // only covers a missing FormHandler instance.
            progressRingDialog.SetOwner(FormHandler.GetInstance()?.GetCurrentShowWindow());
            Loaded += this.Page1_Loaded;
            Unloaded += this.Page1_Unloaded;
            FormHandler.GetInstance().bSwitchPage = false;
            // Uses the same int.MinValue monitor lookup as the rest of the page.
            bool bALS = IsALSSupport(DDMExtension.Utility.MISCEX.GetMonitorInfo(int.MinValue));
            if (!bALS)
            {
                if (pageTabIndex == 1)
                    pageTabIndex = 0;
                InitSchedule();
            }
            // An anonymous object, so the XAML bindings must use the ScheduleData and BriConData
            // property paths.
            this.DataContext = new
            {
                ScheduleData = scheduleProperty,
                BriConData = briConProperty,
            };
            UpdateHotkeyEnable();

            if (bALS && pageTabIndex == 2)
                pageTabIndex = 0;
            // Set before Page1_Loaded attaches tab_SelectionChanged, so this initial selection
            // does not run that handler.
            tabControl.SelectedIndex = pageTabIndex;
        }

        private void Page1_Loaded(object sender, RoutedEventArgs e)
        {
            // Resets the hotkey sync values on every load, since Loaded can fire again after an
            // unload.
            briUnfocusVal = briSetVcpVal = conUnfocusVal = conSetVcpVal = -1;
            hDDM = DDMHandler.GetInstance();
            // Attached on each load and removed in PageUnloaded, which keeps one subscription per
            // load cycle.
            DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;
            // Lets a monitor change run the full unload path before the page switches monitors.
            FormHandler.GetInstance().FullUIForm.PreviewOnMonitorChangeEvent += PageUnloaded;
            // Removing before adding re-attaches Page1_Unloaded exactly once, because PageUnloaded
            // detaches it and this page may load more than once.
            Unloaded -= this.Page1_Unloaded;
            Unloaded += this.Page1_Unloaded;

            ClassMessageBroker.Subscribe_RecvVcpDataWithID(VCPEngine_GetDataEvent);

            //20240312: update UI for newly attatched monitor
            initUIComponentWithVCPCache();

            init();
            initThemePage();

            tabControl.SelectionChanged += tab_SelectionChanged;

            BrightStack.Clear();
            // The two-second brightness and contrast timers start now; the unfocus timers get
            // their interval and handler but are not started here.
            timerBright.Interval = TimeSpan.FromMilliseconds(2000);
            timerBright.Tick += Brighttimer_Tick;
            timerBright.Start();

            timerBrightunfocus.Interval = TimeSpan.FromMilliseconds(2000);
            timerBrightunfocus.Tick += BrighttimerUnfocus_Tick;

            ContrastStack.Clear();
            timerContrast.Interval = TimeSpan.FromMilliseconds(2000);
            timerContrast.Tick += Contrasttimer_Tick;
            timerContrast.Start();

            timerContrastunfocus.Interval = TimeSpan.FromMilliseconds(2000);
            timerContrastunfocus.Tick += ContrasttimerUnfocus_Tick;

            // BUG:84735
            // Remember the monitor now is showing on UI, after async sch data, check whether this monitor is unpairing or not.
            nowShowedMo = GetMonitorInfo(int.MinValue);

            // Clears the monitor-changed flag so that PageUnloaded only sees a change made after
            // this load.
            if (ClassMonitorControllerBase.GetInstance().GetIsMonitorChanged())
                ClassMonitorControllerBase.GetInstance().SetIsMonitorChanged(false);

            RegisterAllSchSliderChangedEvent();

            // The schedule timers are configured but not started here.
            schSettingChangeTimer.Interval = TimeSpan.FromSeconds(2);
            schSettingChangeTimer.Tick += SchSettingChangeTimer_Tick;

            // The brightness and contrast schedule timers share SchBriConChangeTimer_Tick, and
            // their Tag tells the handler which one fired.
            schBriChangeTimer.Tag = "Brightness";
            schBriChangeTimer.Interval = TimeSpan.FromSeconds(1);
            schBriChangeTimer.Tick += SchBriConChangeTimer_Tick;

            schConChangeTimer.Tag = "Contrast";
            schConChangeTimer.Interval = TimeSpan.FromSeconds(1);
            schConChangeTimer.Tick += SchBriConChangeTimer_Tick;

            schMouseEnterLeaveProfileTimer.Interval = TimeSpan.FromSeconds(1);
            schMouseEnterLeaveProfileTimer.Tick += SchMouseEnterLeaveProfileTimer_Tick;
        }

        private void Page1_Unloaded(object sender, RoutedEventArgs e)
        {
            PageUnloaded();
        }

        /// <summary>
        /// Runs from Unloaded or from the monitor-change preview; removing handlers that are not
        /// attached does nothing, but the save and the pending-value flush run again on a second
        /// call.
        /// </summary>
        private void PageUnloaded()
        {
            FormHandler.GetInstance().FullUIForm.PreviewOnMonitorChangeEvent -= PageUnloaded;
            Unloaded -= this.Page1_Unloaded;

            progressRingDialog?.CloseDialog();

            DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
            ClassMessageBroker.Unsubscribe_RecvVcpDataWithID(VCPEngine_GetDataEvent);

            BrightNessContrastSetting.SavePreference();

            tabControl.SelectionChanged -= tab_SelectionChanged;

            // Stopping first means the direct tick calls below cannot overlap a timer tick; they
            // pass null sender and args.
            timerBright.Stop();
            timerBrightunfocus.Stop();
            timerContrast.Stop();
            timerContrastunfocus.Stop();
            #region BUG:110158 - [DDM] Brightness USB HID doesn't generate power event after ddm 2.3.2.16
            if (BrightStack.Count > 0)
            {
                int briVal = BrightStack.Peek();
                Logger.LogLine(LogLevel.Debug, "Page_Unloaded BrighttimerUnfocus_Tick BrightStack.Peek:" + briVal);
                Brighttimer_Tick(null, null);
            }
            if (ContrastStack.Count > 0)
            {
                int conVal = ContrastStack.Peek();
                Logger.LogLine(LogLevel.Debug, "Page_Unloaded BrighttimerUnfocus_Tick ContrastStack.Peek:" + conVal);
                Contrasttimer_Tick(null, null);
            }
            #endregion
            timerBright.Tick -= this.Brighttimer_Tick;
            timerBrightunfocus.Tick -= this.BrighttimerUnfocus_Tick;
            timerContrast.Tick -= this.Contrasttimer_Tick;
            timerContrastunfocus.Tick -= this.ContrasttimerUnfocus_Tick;

            //Bug:111299 - A1-1. [Sync] After pasting profile Brightness and center position are both not synchronous immediately
            try
            {
                // Schedule flushing applies only when the monitor recorded at load has no ALS
                // support.
                if (!IsALSSupport(nowShowedMo))
                {
                    Logger.LogLine(LogLevel.Debug, "[SchBC] Page1_Unloaded() : navigate away from this Bri/Con Tab");

                    if (ClassMonitorControllerBase.GetInstance().GetIsMonitorChanged())
                    {
                        // The previous model tag is split on commas and the second part is used as
                        // the key, so "A,B" gives "B"; a tag with no comma throws here, which the
                        // catch below logs.
                        string[] TargetMonitor = ClassMonitorControllerBase.GetInstance().GetPreviousMonitorModelTag().Split(",");
                        SchSettingChangeTimer_TickJob(TargetMonitor[1]);
                    }
                    else
                    {
                        // Without a monitor change, the key is name + "_" + ServiceTag, flushed
                        // only if the current monitor is still the one recorded at load.
                        if (IsSameMonitor(GetMonitorInfo(int.MinValue), nowShowedMo))
                        {
                            SchSettingChangeTimer_TickJob(nowShowedMo.name + "_" + nowShowedMo.ServiceTag);
                        }
                    }
                    SchMouseEnterLeaveProfileTimer_TickJob();
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Debug, ex.ToString());
            }

            UnregisterAllSchSliderChangedEvent();
            schSettingChangeTimer.Tick -= SchSettingChangeTimer_Tick;
            schBriChangeTimer.Tick -= SchBriConChangeTimer_Tick;
            schConChangeTimer.Tick -= SchBriConChangeTimer_Tick;
            schMouseEnterLeaveProfileTimer.Tick -= SchMouseEnterLeaveProfileTimer_Tick;
        }
        /// <summary>
        /// Queued on the application dispatcher at Normal priority, so it runs after the current
        /// handler returns, not inline.
        /// </summary>
        private void initThemePage()
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                personalizeSetting = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();
                if (personalizeSetting.Theme == ColorTheme.Light)
                {
                }
                else if (personalizeSetting.Theme == ColorTheme.Dark)
                {
                }
            }
            ));
        }

        /// <summary>
        /// args.Value must be a string-keyed dictionary holding "Job"; a bad cast or a missing key
        /// is caught below and only logged.
        /// </summary>
        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            try
            {
                TargetJob job = (TargetJob)((Dictionary<string, dynamic>)args.Value)["Job"];
                switch (job)
                {
                    case TargetJob.BriconReadywithValue:
                        // UpdateUI carries the VCP code as a byte; NOW and MAX are passed straight
                        // to VCPEngine_GetDataEvent on the calling thread.
                        VcpTypes type = (VcpTypes)Convert.ToByte(((Dictionary<string, dynamic>)args.Value)["UpdateUI"]);
                        int now = Convert.ToInt32(((Dictionary<string, dynamic>)args.Value)["NOW"]);
                        int max = Convert.ToInt32(((Dictionary<string, dynamic>)args.Value)["MAX"]);
                        VCPEngine_GetDataEvent(type, now, max);
                        break;
                    case TargetJob.UiUpdateBrightnessContrast:
                        VcpTypes addr = (VcpTypes)Convert.ToByte(((Dictionary<string, dynamic>)args.Value)["UpdateUI"]);
                        // The hotkey and the schedule send this off the UI thread.
                        ((DispatcherObject)Application.Current).Dispatcher.BeginInvoke(
                            DispatcherPriority.Normal, new Action(() =>
                            {
                                if (addr == VcpTypes.Brightness)
                                {
                                    // Brightness controls are locked through BriEnalbeStatus while
                                    // they are written, then unlocked; the contrast branch toggles
                                    // SliderCon.IsEnabled directly.
                                    BriEnalbeStatus.unlock = false;

                                    UpdateBriEnableStatus();
                                    SliderBri.ValueChanged -= this.SliderBri_ValueChanged;
                                    // Drops queued user brightness values so the pushed value is
                                    // not overwritten by a later timer tick.
                                    BrightStack.Clear();

                                    // NOW is read from args when the queued action runs, not when
                                    // the event arrived.
                                    SliderBri.Value = Convert.ToInt32(((Dictionary<string, dynamic>)args.Value)["NOW"]);
                                    ntBri.Value = Convert.ToInt32(SliderBri.Value);
                                    lbBri.Text = SliderBri.Value.ToString();
                                    lbBriPercent.SetValue(AutomationProperties.NameProperty, (string)(lbBri.Text + "%"));
                                    SendBriID++;
                                    SliderBri.ValueChanged += this.SliderBri_ValueChanged;

                                    BriEnalbeStatus.unlock = true;
                                    UpdateBriEnableStatus();
                                    briSetVcpVal = Convert.ToInt32(SliderBri.Value); //bug:130006 change brightness ui delay when using hotkey(:
                                }
                                else
                                {
                                    SliderCon.IsEnabled = false;
                                    SliderCon.ValueChanged -= this.SliderCon_ValueChanged;
                                    SliderCon.Value = Convert.ToInt32(((Dictionary<string, dynamic>)args.Value)["NOW"]);
                                    ntCon.Value = Convert.ToInt32(SliderCon.Value);
                                    lbCont.Text = SliderCon.Value.ToString();
                                    lbContPercent.SetValue(AutomationProperties.NameProperty, (string)(lbCont.Text + "%"));
                                    SendConID++;
                                    SliderCon.ValueChanged += this.SliderCon_ValueChanged;
                                    SliderCon.IsEnabled = true;
                                    conSetVcpVal = Convert.ToInt32(SliderCon.Value); //bug:130006 change brightness ui delay when using hotkey(:
                                }
                            }));
                        break;
                    case TargetJob.UiOnlyUpdateHotkeyEnable:
                        UpdateHotkeyEnable();
                        break;
                    case TargetJob.UiMonitorArrivalNotificationEvent:
                        // Refreshes hDDM before init so that init runs against the handler's
                        // current monitor list.
                        hDDM = DDMHandler.GetInstance();
                        if (hDDM.monitorInfos != null)
                        {
                            this.init();
                        }
                        break;
                    case TargetJob.BrightnessMonitorDescriptorChanged:
                    case TargetJob.BrightnessMonitorDisabled:
                        if (hDDM.monitorInfos != null)
                        {
                            this.init();
                        }
                        break;
                    case TargetJob.DPMSStateUpdated:
                        // Only a message whose parsed inner job is BriconReadywithValue is acted
                        // on; other DPMS updates are ignored.
                        if (MessageObject.parseMessage(args, out MessageObject obj))
                        {
                            if (obj.job == TargetJob.BriconReadywithValue)
                            {
                                // param1 carries the VCP code as a byte; the ALS value (the
                                // engine's answer to an ALS change) closes the wait dialog and
                                // is read again, brightness and contrast get their max from the
                                // cache, other codes go on with no max.
                                switch ((VcpTypes)(byte)obj.param1)
                                {
                                    case VcpTypes.VcpALS:
                                        {
                                            progressRingDialog?.CloseDialog();
                                            MonitorInfo mo = GetMonitorInfo(int.MinValue);
                                            int bri = 0;
                                            int bri_max = 0;
                                            // The ALS value is read again from the monitor, and
                                            // UpdateALS runs only for a reading above zero, so a
                                            // zero reading leaves the display unchanged.
                                            CLI.GetVCP(mo, VcpTypes.VcpALS, ref bri, ref bri_max);
                                            if (bri > 0)
                                            {
                                                UpdateALS(bri);
                                            }
                                        }
                                        break;
                                    case VcpTypes.Brightness:
                                        {
                                            // The current value comes from param2, and the maximum
                                            // comes from the cached VCP entry.
                                            VCPValue mw1 = GetMonitorInfo(int.MinValue).vcpValues.GetVCPValue(VcpTypes.Brightness);
                                            VCPEngine_GetDataEvent((VcpTypes)(byte)obj.param1, obj.param2, mw1.Max);
                                        }
                                        break;
                                    case VcpTypes.Contrast:
                                        {
                                            VCPValue mw2 = GetMonitorInfo(int.MinValue).vcpValues.GetVCPValue(VcpTypes.Contrast);
                                            VCPEngine_GetDataEvent((VcpTypes)(byte)obj.param1, obj.param2, mw2.Max);
                                        }
                                        break;
                                    default:
                                        // Codes other than ALS, brightness and contrast get a max
                                        // of 0.
                                        VCPEngine_GetDataEvent((VcpTypes)(byte)obj.param1, obj.param2, 0);
                                        break;
                                }
                            }
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.Debug, e.ToString());
            }
        }

        //20240312, There is a case that people opened DDM BC page at 1st monitor, and attached 2nd monitor. The BC UI was not refreshed with VCP cache content.
        private void initUIComponentWithVCPCache()
        {
            MonitorInfo mi_ = GetMonitorInfo(int.MinValue);
            // With no current monitor, the method returns before touching any control.
            if (mi_ == null)
                return;

            VCPValue mw_ = mi_.vcpValues.GetVCPValue(VcpTypes.Brightness);
            VCPValue mw2_ = mi_.vcpValues.GetVCPValue(VcpTypes.Contrast);
            // Its Now value is what CheckColorpreset receives at the end.
            VCPValue tempSetting_ = mi_.vcpValues.GetVCPValue(VcpTypes.NVRAM_Status);

            // Without a "10" entry in CapsDataMap, the brightness controls keep their previous
            // state and CapSupport10 is not set here.
            if (mi_.CapsDataMap.ContainsKey("10")) //bug 136153
            {
                // Detached so that writing Value below does not run SliderBri_ValueChanged; it is
                // re-attached after the labels are set.
                SliderBri.ValueChanged -= this.SliderBri_ValueChanged;

                // The hotkey side is given the cached value before the sliders change.
                updateHotkeyValue("brightness", mw_.Now, hDDM.iCurrMonitorIndex);
                BriEnalbeStatus.CapSupport10 = true;
                UpdateBriEnableStatus();

                SliderBri.Value = mw_.Now;
                SliderBri.Maximum = mw_.Max;
                ntBri.MaxValue = mw_.Max;
                ntBri.Value = mw_.Now;
                lbBri.Text = mw_.Now.ToString();
                lbBriPercent.SetValue(AutomationProperties.NameProperty, (string)(lbBri.Text + "%"));

                SliderBri.ValueChanged += this.SliderBri_ValueChanged;
            }

            // Same guard for contrast, keyed on "12"; CapSupport10 has no contrast counterpart
            // here.
            if (mi_.CapsDataMap.ContainsKey("12")) //bug 136153
            {
                SliderCon.ValueChanged -= this.SliderCon_ValueChanged;

                updateHotkeyValue("contrast", mw2_.Now, hDDM.iCurrMonitorIndex);

                SliderCon.Value = mw2_.Now;
                SliderCon.Maximum = mw2_.Max;
                ntCon.MaxValue = mw2_.Max;
                ntCon.Value = mw2_.Now;
                lbCont.Text = mw2_.Now.ToString();
                lbContPercent.SetValue(AutomationProperties.NameProperty, (string)(lbCont.Text + "%"));

                SliderCon.ValueChanged += this.SliderCon_ValueChanged;
            }

            // Runs whether or not either capability key was found.
            InitALSorSchedule(mi_);
            InitMatrix();
            CheckColorpreset(mi_, tempSetting_.Now);
        }
    }
}
