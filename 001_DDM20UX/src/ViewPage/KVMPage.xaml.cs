/*
 * Hosts a KVM setup wizard in one content grid, swapping in a main page, the USB KVM steps USB1 to
 * USB8 (with one USB2 page per PC) and network KVM pages. Child pages report button presses and
 * data requests through OnChildDelegate, whose nested switch on job, page and button picks the
 * next page or reads and writes shared state. That state (input and PxP values, the PxP mode and
 * the input-to-USB-port map) is filled from the monitor's cached VCP values and then refreshed by
 * a background thread reading live ones. Page_Loaded must run first: it subscribes to events and
 * calls Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DDM2._0_UX.DorreTia.Utility;
using DDM2._0_UX.UIComponent;
using DDM2._0_UX.ViewPage.KVM;
using DDM2._0_UX.ViewPage.NetworkKVM;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Data;
using TelemEventData = DorreTia.Data.TelemEventData;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDMExtension.Utility;
using ModernWpf.SampleApp.ControlPages;
using KVMType = DorreTia.Utility.KVM.KVMType;
using UISetting = DorreTia.UISetting;
using DDMExtension.DDMHandler;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// KVMPage.xaml 的互動邏輯
    /// </summary>
    public partial class KVMPage : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Grid handed in by the caller; this control only passes it on to each NetworkKvmPage it
        /// creates.
        /// </summary>
        Grid parentFrame = null;
        /// <summary>
        /// Page shown in gridContent, or about to be shown there. Null means no page has been
        /// chosen yet, which makes Init and InitUIComponent pick a start page from the saved
        /// setting. ReInit and the window-removal event reset it to null so that this choice is
        /// made again.
        /// </summary>
        System.Windows.UIElement PageCurrent = null;
        /// <summary>
        /// Empty KVMPageBase that Navigate briefly places in the grid before the target page. It is
        /// created lazily in InitUIComponent.
        /// </summary>
        UIElement PageBlank = null;
        KVMPageBase PageMain = null;
        KVMPageBase PageUsb1 = null;
        /// <summary>
        /// One USB2 page per PC, indexed by iPageUsb2Index. CreatePageUsb2IfNeed resizes it to the
        /// PC count, and the USB2 previous and next buttons step through it.
        /// </summary>
        List<KVMPageBase> PageUsb2 = null;
        KVMPageBase PageUsb3 = null;
        KVMPageBase PageUsb4 = null;
        KVMPageBase PageUsb5 = null;
        KVMPageBase PageUsb6 = null;
        KVMPageBase PageUsb7 = null;
        KVMPageBase PageUsb8 = null;
        /// <summary>
        /// Position in PageUsb2 of the page being shown. It is reset to 0 whenever the user enters
        /// the per-PC pages from an earlier step.
        /// </summary>
        int iPageUsb2Index = 0;
        /// <summary>
        /// Slot 0 holds the low byte of the input source value, and slots 1 to 3 hold three 5-bit
        /// fields of the PxPPBPPIP value. The cache load and the background VCP thread write it,
        /// child pages read it through GetData code 1, and SetData code 1 replaces it outright.
        /// </summary>
        private int[] inputPxP = new int[4];
        /// <summary>
        /// PxP mode code read from PBPPxPInputSourceSelect, or 0 when the monitor has no PxP
        /// support. The values 33 and 34 are 0x21 and 0x22, the two PIP codes in
        /// TelemetrySendUSBKVMMode, and they gate the USB5 page. Child pages read the mode through
        /// GetData code 2.
        /// </summary>
        private int PxPMode = 0;
        /// <summary>
        /// Last USBUpStreamAssociationToInput value taken from the cache. It is refreshed only when
        /// the monitor supports USB upstream; otherwise it keeps its previous value, starting at 0.
        /// </summary>
        private int USBUpstreamAssociation = 0;
        /// <summary>
        /// Maps each supported input to its associated USB upstream port. UpdateUSBUpstream
        /// rebuilds it, UpdateSettingsPCs copies it onto each PC, and child pages receive it
        /// through GetData code 4.
        /// </summary>
        Dictionary<int, USBUpstreamPort> dicInput_USBPort = new Dictionary<int, USBUpstreamPort>();
        /// <summary>
        /// Created on first use inside SetSetting2Monitor, where its delegate is hooked to
        /// OnChildDelegate once.
        /// </summary>
        private USBKVMHandler ukh;
        /// <summary>
        /// Wait dialog created on the UI thread in InitUIComponent. The USB5 PIP launch shows it,
        /// and the UpdateProgressContentDialog event closes it.
        /// </summary>
        private ModernWpf.SampleApp.ControlPages.spinnerContentDialog progressRingDialog;

        /// <summary>
        /// Closed by the UpdateProgressContentDialog event and again before ShowKVMConfigureScreen
        /// opens its dialog.
        /// </summary>
        CustomWindow window = null;

        public KVMPage(Grid frame)
        {
            // This constructor leaves PageCurrent null, so Init picks the start page from the
            // saved setting.
            parentFrame = frame;
            InitializeComponent();
        }
        public KVMPage(Grid frame, KVMPageStatus ps)
        {
            parentFrame = frame;
            // All page fields are still null at this point, so the requested page is always
            // constructed here. For USB7, the saved setting decides: a finished USB setup opens
            // the USB7 summary page, and otherwise the wizard starts at USB1. Any other status
            // leaves PageCurrent null for Init to fill.
            switch (ps)
            {
                case KVMPageStatus.MAIN:
                    if (PageMain == null) PageMain = new KVMPageMain(OnChildDelegate);
                    PageCurrent = PageMain;
                    break;
                case KVMPageStatus.USB7:
                    KVMSetting kVMSetting = GetSetting();
                    if (kVMSetting.bIsFinishUSBKVM)
                    {
                        if (PageUsb7 == null) PageUsb7 = new KVMPageUSB7(OnChildDelegate);
                        PageCurrent = PageUsb7;
                    }
                    else
                    {
                        if (PageUsb1 == null) PageUsb1 = new KVMPageUSB1(OnChildDelegate);
                        PageCurrent = PageUsb1;
                    }
                    break;
                case KVMPageStatus.USB8:
                    if (PageUsb8 == null) PageUsb8 = new KVMPageUSB8(OnChildDelegate);
                    PageCurrent = PageUsb8;
                    break;
                default:
                    break;
            }
            // InitializeComponent runs after the page is chosen. The page only reaches the grid
            // later, when Page_Loaded leads through Init to Navigate.
            InitializeComponent();
        }


        /// <summary>
        /// check if multistream mode enabled
        /// </summary> 
        private bool IsiMSTOn()
        {
            // Returns false both when no monitor info is available and when reading it throws; the
            // exception is only logged.
            try
            {
                MonitorInfo mi = MISCEX.GetMonitorInfo();
                if (mi == null)
                    return false;
                return mi.iMST;
            }
            catch (Exception ex)
            {
                TryCacheLogger.LogLine(ex.ToString());
                return false;
            }
        }
        private bool IsLimitedSW()
        {
            try
            {
                MonitorInfo mi = MISCEX.GetMonitorInfo();
                if (mi == null)
                    return false;
                // Any limited-software type other than Type4 counts as limited. Callers then show
                // the main page instead of the USB7 summary.
                return (mi.bLimitedSW != LimitedSWType.Type4);
            }
            catch (Exception ex)
            {
                TryCacheLogger.LogLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// KVMPage.OnChildDelegate
        /// </summary>
        /// <param name="mo"></param>
        private object OnChildDelegate(MessageObject mo)
        {
            this.LogLine(string.Format("{0} onChildDelegate, mo.job = {1}, mo.param1 = {2}, mo.param2 = {3}", GetType().Name, mo.job, mo.param1, mo.param2));
            
            // Default result for messages that produce nothing. Navigation messages, and GetData
            // codes other than 0, 1, 2 and 4, hand back int.MinValue. The exception is the USB
            // path on the main page, which returns null while multistream is on.
            object ret = int.MinValue;

            switch (mo.job)
            {
                // Applies cached values first so the page can redraw at once. It then starts the
                // background read of live values, which redraws the page again when it finishes.
                case TargetJob.UpdateVcpValue:
                    InitUIComponentWithVCPCache();
                    GetVCPValue();

                    if (PageCurrent != null) (PageCurrent as KVMPageBase)?.Invalidate();

                    break;
                case TargetJob.PageNavigate:
                    // Navigation messages are acted on only when the sender is a KVM page. param1
                    // names the page the button was pressed on, and param2 carries the button
                    // code.
                    if (mo.obj is KVMPageBase)
                    {
                        KVMPageStatus nextPage = (KVMPageStatus)mo.param1;
                        switch (nextPage)
                        {
                            case KVMPageStatus.MAIN:
                                switch (mo.param2)
                                {
                                    case 0://press next
                                           //write KVMSetting
                                        {
                                            // Pressing next on the main page starts a fresh setup:
                                            // the setting is cleared, and the chosen mode is
                                            // stored and reported through telemetry. If there is
                                            // no setting, the control is reset through ReInit
                                            // instead.
                                            KVMSetting setting = GetSetting();
                                            if (setting == null)
                                            {
                                                ReInit();
                                                return ret;
                                            }
                                            setting.Clear();
                                            // The mode is whichever option has focus on the main
                                            // page. The chained assignment stores it in the
                                            // setting and also keeps it for the checks below.
                                            KVMType mode = ((KVMPageMain)PageMain).CurrentFocus;
                                            var kvm = setting.KVMMode = mode;

                                            MISCEX.TelemetrySend(EventTag.DisplayFeatures, new TelemEventData.DisplayFeatures()
                                            {
                                                KVMMode = kvm.ToString()
                                            });

                                            // Network mode opens a new network page at its add-PC
                                            // step, but only when network KVM is enabled and not
                                            // disabled. Otherwise the main page stays.
                                            if (kvm == KVMType.Network)
                                            {
                                                var netKvmSetting = GetNetworkKvmSetting();
                                                if (netKvmSetting == null)
                                                {
                                                    ReInit();
                                                    return ret;
                                                }
                                                if (DDMNetworkKVMSettings.isNetworkKVMEnable())
                                                {
                                                    if (!DDMNetworkKVMSettings.isNetworkKVMDisable())
                                                    {
                                                        var netPage = new NetworkKvmPage(gridContent, parentFrame);
                                                        netPage.ShowAddPcPage();
                                                        Navigate(netPage);
                                                    }
                                                }
                                            }
                                            else if (kvm == KVMType.USB)
                                            {
                                                // USB setup is refused while multistream is on, and
                                                // null goes back to the page. Otherwise the setting
                                                // is marked unfinished and saved before the wizard
                                                // starts.
                                                if (IsiMSTOn())
                                                    return null;
                                                setting.bIsFinishUSBKVM = false;
                                                setting.SavePreference();
                                                MISC m = new();
                                                int maxPcCnt = m.parseSupportUSBUpstreamPortList().Count;
                                                // With exactly two upstream ports, the USB1 step is
                                                // skipped and the first per-PC page opens at once,
                                                // sized from USB1's PC count. For example, a count
                                                // of 2 yields two USB2 pages and shows the first.
                                                if (maxPcCnt == 2)
                                                {
                                                    iPageUsb2Index = 0;
                                                    int count = ((KVMPageUSB1)PageUsb1).getPCCount();
                                                    CreatePageUsb2IfNeed(count);
                                                    Navigate(PageUsb2[iPageUsb2Index]);
                                                }
                                                else
                                                    Navigate(PageUsb1);
                                            }
                                        }
                                        break;
                                    case 1://press ok
                                        // Pressing ok runs synchronously on the UI thread and
                                        // opens the network KVM main page. It then marks the
                                        // network setup finished and its wizard as run, so later
                                        // visits skip the wizard. If a setting is absent, the
                                        // method stops after the navigation.
                                        Dispatcher.Invoke(new Action(() =>
                                        {
                                            if (DDMNetworkKVMSettings.isNetworkKVMEnable())
                                            {
                                                if (!DDMNetworkKVMSettings.isNetworkKVMDisable())
                                                {
                                                    var netPage = new NetworkKvmPage(gridContent, parentFrame);
                                                    netPage.ShowNetworkKVMMainPage();
                                                    Navigate(netPage);
                                                    KVMSetting kVMSetting = GetSetting();
                                                    if (kVMSetting == null)
                                                    {
                                                        return;
                                                    }
                                                    kVMSetting.bIsFinishNetworkKVM = true;

                                                    //write NetworkKvmSetting
                                                    UISetting.NetworkKvmSetting netKvmSetting = GetNetworkKvmSetting();
                                                    if (netKvmSetting == null)
                                                    {
                                                        return;
                                                    }

                                                    netKvmSetting.IsWizardRuned = true;
                                                }
                                            }
                                        }));
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case KVMPageStatus.USB1:
                                switch (mo.param2)
                                {
                                    case 1://Previous
                                        {
                                            // Going back from USB1 returns to the main page unless
                                            // a network setup was finished. In that case it
                                            // reopens the network page: if the wizard already ran,
                                            // it skips the wizard and resumes network KVM; if not,
                                            // it shows the add-PC step. When network KVM is
                                            // unavailable, the main page opens. With no network
                                            // settings, the page stays unchanged.
                                            KVMSetting kVMSetting = GetSetting();
                                            if (kVMSetting == null || !kVMSetting.bIsFinishNetworkKVM)
                                            {
                                                Navigate(PageMain);
                                            }
                                            else
                                            {
                                                var netKvmSetting = GetNetworkKvmSetting();
                                                if (netKvmSetting == null)
                                                {
                                                    return ret;
                                                }
                                                if (DDMNetworkKVMSettings.isNetworkKVMEnable())
                                                {
                                                    if (!DDMNetworkKVMSettings.isNetworkKVMDisable())
                                                    {
                                                        var netPage = new NetworkKvmPage(gridContent, parentFrame);
                                                        if (netKvmSetting.IsWizardRuned)
                                                        {
                                                            netPage.SkipWizard();
                                                            MISCEX.SetNetworkKVMOnAndResume();
                                                        }
                                                        else
                                                            netPage.ShowAddPcPage();
                                                        Navigate(netPage);
                                                    }
                                                    else
                                                    {
                                                        Navigate(PageMain);
                                                    }
                                                }
                                                else
                                                {
                                                    Navigate(PageMain);
                                                }
                                            }
                                        }
                                        break;
                                    case 0://next
                                        // Next from USB1 rebuilds the per-PC pages for the chosen
                                        // count and shows the first one.
                                        iPageUsb2Index = 0;
                                        int count = ((KVMPageUSB1)PageUsb1).getPCCount();
                                        CreatePageUsb2IfNeed(count);
                                        Navigate(PageUsb2[iPageUsb2Index]);
                                        break;
                                }
                                break;
                            case KVMPageStatus.USB2:
                                {
                                    KVMSetting settings = GetSetting();
                                    if (settings == null)
                                    {
                                        ReInit();
                                        return ret;
                                    }
                                    // The PC count in the saved setting decides how many USB2
                                    // pages are walked before USB3.
                                    int v = settings.PCList.Count;

                                    switch (mo.param2)
                                    {
                                        case 1://previous
                                            {
                                                // On the first PC page, "previous" goes back to
                                                // USB1, or to the main page for a two-port monitor,
                                                // matching the skip of USB1 there.
                                                if (iPageUsb2Index == 0)
                                                {
                                                    if (new MISC().parseSupportUSBUpstreamPortList().Count == 2)
                                                        Navigate(PageMain);
                                                    else
                                                        Navigate(PageUsb1);
                                                }
                                                else
                                                {
                                                    iPageUsb2Index--;
                                                    Navigate(PageUsb2[iPageUsb2Index]);
                                                }
                                            }
                                            break;
                                        case 0://next
                                            {
                                                // Stay among the USB2 pages while another PC
                                                // remains. With 3 PCs, next moves index 0 to 1 and
                                                // then 1 to 2. At index 2 the test 3 > 3 is false,
                                                // so USB3 opens.
                                                if (v > iPageUsb2Index + 1)
                                                {
                                                    iPageUsb2Index++;
                                                    Navigate(PageUsb2[iPageUsb2Index]);
                                                }
                                                else
                                                {
                                                    Navigate(PageUsb3);
                                                }
                                            }
                                            break;
                                    }
                                }
                                break;
                            case KVMPageStatus.USB3:
                                switch (mo.param2)
                                {
                                    case 1://previous
                                        {
                                            // Back from USB3 shows the last per-PC page, found
                                            // from the list's count.
                                            Navigate(PageUsb2[PageUsb2.Count - 1]);
                                        }
                                        break;
                                    case 0://next
                                        {
                                            MISC m = new();
                                            // Without PxP support, or with multistream on, the PxP
                                            // steps USB4 and USB5 are skipped and USB6 follows.
                                            if (!m.isMonitorSupportPxP(null) || IsiMSTOn())
                                            {
                                                Navigate(PageUsb6);
                                            }
                                            else
                                            {
                                                Navigate(PageUsb4);
                                            }
                                        }
                                        break;
                                    case 3://Home
                                        Navigate(PageMain);
                                        break;
                                }
                                break;
                            case KVMPageStatus.USB4:
                                switch (mo.param2)
                                {
                                    case 1://previous
                                        Navigate(PageUsb3);
                                        break;
                                    case 0://next
                                        MISC m = new();
                                        KVMSetting settings = GetSetting();
                                        if (settings == null)
                                        {
                                            ReInit();
                                            return ret;
                                        }
                                        // USB5 (PIP position) follows only when the live PxP mode
                                        // and the saved one are both 33 or 34, and the monitor
                                        // supports PIP position. Any other combination goes
                                        // straight to USB6. For example, a live mode of 33 with a
                                        // saved mode of 0 skips USB5.
                                        if ((PxPMode == 33 || PxPMode == 34) && (settings.PxPMode == 33 || settings.PxPMode == 34) && m.isMonitorSupportPIPPosision())
                                        {
                                            Navigate(PageUsb5);
                                        }
                                        else
                                        {
                                            Navigate(PageUsb6);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case KVMPageStatus.USB5:
                                switch (mo.param2)
                                {
                                    case 1://previous
                                        Navigate(PageUsb4);
                                        break;
                                    case 0://next
                                        Navigate(PageUsb6);
                                        break;
                                    case 4://Launch Windows PIP/PBP Mode 
                                        // Button 4 on USB5 acts only for the PIP modes 0x21 and
                                        // 0x22. The mode change runs on a worker thread while the
                                        // UI thread shows the wait dialog, which the
                                        // UpdateProgressContentDialog event later closes. The
                                        // dialog exists only once InitUIComponent has run.
                                        int tempPxPMode = PxPMode;
                                        switch (tempPxPMode)
                                        {
                                            case 0x21:
                                            case 0x22:
                                                Thread cmdThreadPIP = new Thread(() =>
                                                {
                                                    MISCEX.SetPIPPBPMode(MISCEX.GetMonitorInfo(), 2);
                                                });
                                                cmdThreadPIP.Start();

                                                progressRingDialog.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 5, FormHandler.GetInstance()?.GetCurrentShowWindow());

                                                break;
                                            default:
                                                break;
                                        }
                                        break;
                                }
                                break;
                            case KVMPageStatus.USB6:
                                switch (mo.param2)
                                {
                                    case 1://previous
                                        {
                                            KVMSetting settings = GetSetting();
                                            if (settings == null)
                                            {
                                                ReInit();
                                                return ret;
                                            }
                                            MISC m6 = new();
                                            // Back from USB6 mirrors the forward rules of USB3 and
                                            // USB4. It returns to USB3 when the PxP steps were
                                            // skipped, to USB5 when the PIP-position step was
                                            // shown, and to USB4 otherwise.
                                            if (IsiMSTOn() || !m6.isMonitorSupportPxP(null))
                                            {
                                                Navigate(PageUsb3);
                                            }
                                            else if ((PxPMode == 33 || PxPMode == 34) && (settings.PxPMode == 33 || settings.PxPMode == 34) && m6.isMonitorSupportPIPPosision())
                                            {
                                                Navigate(PageUsb5);
                                            }
                                            else
                                            {
                                                Navigate(PageUsb4);
                                            }
                                        }
                                        break;
                                    case 0:
                                    case 2:
                                        this.LogLine(string.Format("{0} {1} GetSetting IN", GetType().Name, MethodBase.GetCurrentMethod().Name));
                                        // Buttons 0 and 2 finish the USB setup. Both settings must
                                        // be present; otherwise the control is reset through
                                        // ReInit.
                                        KVMSetting kVMSetting = GetSetting();
                                        this.LogLine(string.Format("{0} {1} GetInputSelectSetting IN", GetType().Name, MethodBase.GetCurrentMethod().Name));
                                        InputSelectSetting inputSelectSettings = GetInputSelectSetting();
                                        if (kVMSetting == null || inputSelectSettings == null)
                                        {
                                            this.LogLine(string.Format("{0} {1} ReInit IN", GetType().Name, MethodBase.GetCurrentMethod().Name));
                                            ReInit();
                                            return ret;
                                        }
                                        // The finished flag is saved before network KVM is
                                        // switched off and the monitor is written, so a later Init
                                        // opens the USB7 summary.
                                        kVMSetting.bIsFinishUSBKVM = true;
                                        kVMSetting.SavePreference();

                                        //delete NetworkKVM
                                        this.LogLine(string.Format("{0} {1} SetNetworkKVMOn IN", GetType().Name, MethodBase.GetCurrentMethod().Name));
                                        MISCEX.SetNetworkKVMOn(false);

                                        //Save Input Source Setting for USB-KVM
                                        foreach (var pcParam in kVMSetting.PCList)
                                        {
                                            // PC names become input names. An empty name is
                                            // written only when the user deliberately cleared it,
                                            // so an untouched empty name leaves the existing input
                                            // name alone.
                                            if (pcParam.name.Length == 0)
                                            {
                                                if (pcParam.bIsUserSetInputName2Empty)
                                                {
                                                    inputSelectSettings.SavePreferenceInputName(pcParam.inputId, pcParam.name);
                                                }
                                            }
                                            else
                                            {
                                                inputSelectSettings.SavePreferenceInputName(pcParam.inputId, pcParam.name);
                                            }
                                        }

                                        this.LogLine(string.Format("{0} {1} TelemetrySendKVMMaxMonitorPerPCs IN", GetType().Name, MethodBase.GetCurrentMethod().Name));
                                        // Telemetry for per-PC monitors, PxP mode and PC count is
                                        // sent before the monitor is written.
                                        TelemetrySendKVMMaxMonitorPerPCs(((KVMPageUSB1)PageUsb1).getPCCount());

                                        this.LogLine(string.Format("{0} {1} TelemetrySendUSBKVMMode IN", GetType().Name, MethodBase.GetCurrentMethod().Name));
                                        TelemetrySendUSBKVMMode(kVMSetting);

                                        this.LogLine(string.Format("{0} {1} TelemetrySendKVMPCs IN", GetType().Name, MethodBase.GetCurrentMethod().Name));
                                        TelemetrySendKVMPCs(kVMSetting.PCList.Count);

                                        this.LogLine(string.Format("{0} {1} SetSetting2Monitor IN", GetType().Name, MethodBase.GetCurrentMethod().Name));
                                        // Starts the monitor write on a worker thread and shows
                                        // USB7 without waiting for it.
                                        SetSetting2Monitor();

                                        this.LogLine(string.Format("{0} {1} Navigate IN", GetType().Name, MethodBase.GetCurrentMethod().Name));
                                        Navigate(PageUsb7);
                                        break;
                                }
                                break;
                            case KVMPageStatus.USB7:
                                switch (mo.param2)
                                {
                                    // On the USB7 summary, button 5 returns to the main page and 6
                                    // opens USB8, marking USB7 as its caller. Button 7 opens the
                                    // configure dialog, and 9 switches to the network page.
                                    case 5:
                                        Navigate(PageMain);
                                        break;
                                    case 6:
                                        KVMPageUSB8.pageCallByOther = PageCallByOther.USB7;
                                        Navigate(PageUsb8);
                                        break;
                                    case 7://press Configure button
                                        ShowKVMConfigureScreen();
                                        break;
                                    case 9:
                                        {
                                            var kvmSetting = GetSetting();
                                            if (kvmSetting == null)
                                            {
                                                return ret;
                                            }

                                            var mode = kvmSetting.KVMMode;
                                            // Button 9 acts only when the saved mode is Network
                                            // and network KVM is enabled and not disabled. It then
                                            // reopens the network page the same way the USB1 back
                                            // path does.
                                            if (mode == KVMType.Network)
                                            {
                                                var netKvmSetting = GetNetworkKvmSetting();
                                                if (netKvmSetting == null)
                                                {
                                                    return ret;
                                                }
                                                if (DDMNetworkKVMSettings.isNetworkKVMEnable())
                                                {
                                                    if (!DDMNetworkKVMSettings.isNetworkKVMDisable())
                                                    {
                                                        var netPage = new NetworkKvmPage(gridContent, parentFrame);
                                                        if (netKvmSetting.IsWizardRuned)
                                                        {
                                                            netPage.SkipWizard();
                                                            MISCEX.SetNetworkKVMOnAndResume();
                                                        }
                                                        else
                                                            netPage.ShowAddPcPage();
                                                        Navigate(netPage);
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    default:
                                        break;
                                }

                                break;
                            case KVMPageStatus.USB8:
                                switch (mo.param2)
                                {
                                    case 1://Previous
                                    // Back and the network KVM hotkey code both return to USB7.
                                    // The input source hotkey code first marks USB8 as the caller,
                                    // then switches the full UI form to the InputSource page.
                                    case (int)HotkeyFunTable.NetworkKVMPage:
                                        Navigate(PageUsb7);
                                        break;
                                    case (int)HotkeyFunTable.InputSrcPage:
                                        InputSourcePage.pageCallByOther = PageCallByOther.KVMPageUsb8;
                                        FormHandler.GetInstance()?.FullUIForm.SwitchPageEx("InputSource");
                                        break;
                                }
                                break;
                        }
                    }
                    break;
                case TargetJob.GetData:
                    // Data requests from child pages, keyed by param1. The array and the
                    // dictionary are returned as references, so the caller sees later updates from
                    // the background thread. PxPMode is returned as a boxed copy of the int.
                    switch (mo.param1)
                    {
                        case 0:
                            ret = GetSetting();
                            break;
                        case 1:
                            ret = inputPxP;
                            break;
                        case 2:
                            ret = PxPMode;
                            break;
                        case 4:
                            ret = dicInput_USBPort;
                            break;
                        default:
                            break;
                    }
                    break;
                case TargetJob.SetData:
                    switch (mo.param1)
                    {
                        // param1 0 copies a whole KVMSetting into the stored one and saves it. It
                        // does nothing when no monitor info is available.
                        case 0:
                            {
                                KVMSetting kVMSetting = GetSetting();
                                if (kVMSetting != null)
                                {
                                    KVMSetting km = (KVMSetting)mo.obj;
                                    // The incoming setting is copied into the stored instance
                                    // rather than replacing it, so other holders of the stored
                                    // reference see the change, and stored.
                                    kVMSetting.Clone(km);
                                    kVMSetting.SavePreference();
                                }
                            }
                            break;
                        case 1:
                            // param1 1 replaces the array reference, so later writes from
                            // GetVCPValue go into the new array.
                            inputPxP = (int[])mo.obj;
                            break;
                        default:
                            break;
                    }
                    break;

                // Progress and response messages are accepted but need no action here.
                case TargetJob.UpdateProgress:
                    break;
                case TargetJob.Response:
                    break;
                default:
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Maps the PC count to a telemetry label. Counts outside 0 to 4 send an empty label.
        /// </summary>
        private void TelemetrySendKVMPCs(int count)
        {
            string PCs = "";
            switch (count)
            {
                case 0:
                    PCs = "None";
                    break;
                case 1:
                    PCs = "USB_1Pc";
                    break;
                case 2:
                    PCs = "USB_2PC";
                    break;
                case 3:
                    PCs = "USB_3PC";
                    break;
                case 4:
                    PCs = "USB_2PC";
                    break;
                default:
                    break;
            }
            MISCEX.TelemetrySend(EventTag.DisplayFeatures, new TelemEventData.DisplayFeatures()
            {
                KVMPCs = PCs
            });
        }

        /// <summary>
        /// Sends a DisplayFeatures event that carries only the per-PC monitor label.
        /// </summary>
        private void TelemetrySendKVMMaxMonitorPerPCs(int count)
        {
            string Monitors = "";
            Monitors = "USB_1Monitor";
            MISCEX.TelemetrySend(EventTag.DisplayFeatures, new TelemEventData.DisplayFeatures()
            {
                KVMMaxMonitorPerPCs = Monitors
            });
        }

        private void TelemetrySendUSBKVMMode(KVMSetting setting)
        {
            string mode = "";
            // Order matters here: the two PIP codes 0x21 and 0x22 are checked before the range
            // tests, which would otherwise class them as 2-PBP. For example, 0x05 gives Full, 0x24
            // gives 2-PBP, 0x31 gives 3-PBP, and anything from 0x40 up gives 4-PBP.
            if (setting.PxPMode == 0x21)
            {
                mode = "PIP-Small";
            }
            else if (setting.PxPMode == 0x22)
            {
                mode = "PIP-Large";
            }
            else if (setting.PxPMode < 0x20)
            {
                mode = "Full";
            }
            else if (setting.PxPMode < 0x30)
            {
                mode = "2-PBP";
            }
            else if (setting.PxPMode < 0x40)
            {
                mode = "3-PBP";
            }
            else if (setting.PxPMode >= 0x40)
            {
                mode = "4-PBP";
            }
            MISCEX.TelemetrySend(EventTag.DisplayFeatures, new TelemEventData.DisplayFeatures()
            {
                USBKVMMode = mode
            });
        }

        /// <summary>
        /// KVMPage.Page_Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Both subscriptions are made first, then Init chooses the page and loads values.
            // Page_Unloaded removes both subscriptions.
            ClassMessageBroker.Subscribe_RecvVcpData(new ClassUwpVcpEngine.GetDataHandler(VCPEngine_GetDataEvent));


            DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;


            Init();
        }

        /// <summary>
        /// KVMPage.Page_Unloaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes the VCP handler using a new delegate built from the same method and
            // instance, and detaches the broadcast handler, so an unloaded page stops refreshing.
            ClassMessageBroker.Unsubscribe_RecvVcpData(new ClassUwpVcpEngine.GetDataHandler(VCPEngine_GetDataEvent));

            DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
        }

        /// <summary>
        /// KVMPage.VCPEngine_GetDataEvent
        /// </summary>
        /// <param name="target"></param>
        /// <param name="data"></param>
        /// <param name="max"></param>
        private void VCPEngine_GetDataEvent(VcpTypes target, int data, int max)
        {
            // Any of the five listed VCP codes starts a full re-read through GetVCPValue instead
            // of applying the single value passed in. Acknowledgements and other codes are
            // ignored, and exceptions are swallowed.
            try
            {
                switch (target)
                {
                    case VcpTypes.InputSource:
                        GetVCPValue();
                        break;
                    case VcpTypes.USBUpStreamAssociationToInput:
                        GetVCPValue();
                        break;
                    case VcpTypes.PxPPBPPIP:
                        GetVCPValue();
                        break;
                    case VcpTypes.PBPPxPInputSourceSelect:
                        GetVCPValue();
                        break;
                    case VcpTypes.ClearUSBKVM:
                        GetVCPValue();
                        break;
                    case VcpTypes.ACKDataToHost:
                        break;
                    default:
                        break;
                }
            }
            catch
            {
            }
        }

        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            try
            {
                // Broadcast events carry their job under the Job key. A missing key or a bad cast
                // ends in the empty catch.
                var job = (TargetJob)args.Value["Job"];
                switch (job)
                {
                    case TargetJob.MsgToRemoveWindow:
                        {
                            // A window-removal event restarts page selection only when the USB
                            // setup is finished, so Init reopens USB7 or the main page.
                            KVMSetting kVMSetting = GetSetting();
                            if (kVMSetting.bIsFinishUSBKVM)
                            {
                                PageCurrent = null;
                                Init();
                            }
                        }
                        break;
                    case TargetJob.MsgToPreDeleteMonitor:
                        // Before a monitor is deleted, Init runs again. PageCurrent is kept, so
                        // only values and pages are refreshed.
                        Init();
                        break;
                    case TargetJob.ShowOsd:
                        // OSD broadcasts give the VCP code under UpdateUI and the value and
                        // maximum under NOW and MAX, then take the same path as a VCP event.
                        VcpTypes name = (VcpTypes)Convert.ToByte(args.Value["UpdateUI"]);
                        int value = Convert.ToInt32(args.Value["NOW"]);
                        int max = Convert.ToInt32(args.Value["MAX"]);
                        VCPEngine_GetDataEvent(name, value, max);
                        break;
                    case TargetJob.UpdateProgressContentDialog:
                        // Closes the configure window and the wait dialog on the UI thread at
                        // background priority.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                        {
                            window?.Close();
                            progressRingDialog?.CloseDialog();
                        }));
                        break;
                    case TargetJob.ShowCommandReply:
                        // Only SetVcp replies are handled: param1 holds the VCP code, param2 the
                        // value, and the maximum is passed as 0.
                        if (MessageObject.parseMessage(args, out MessageObject mo))
                        {
                            switch (mo.job)
                            {
                                case TargetJob.SetVcp:
                                    VCPEngine_GetDataEvent((VcpTypes)(byte)mo.param1, mo.param2, 0);
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch { }
        }

        private void Init()
        {
            // Without monitor info this returns at once. That early return also stops ReInit from
            // looping when UpdateUSBUpstream finds no monitor.
            this.LogLine(string.Format("{0} {1} IN", GetType().Name, MethodBase.GetCurrentMethod().Name));
            KVMSetting kVMSetting = GetSetting();
            if (kVMSetting == null) return;
            #region Logger
            bool bIsFinishNetworkKVM = kVMSetting.bIsFinishNetworkKVM;
            bool bIsSetupWizardPage = kVMSetting.bIsSetupWizardPage;
            bool bIsDownloadWizardPage = kVMSetting.bIsDownloadWizardPage;
            bool bIsSelectPxPWizardPage = kVMSetting.bIsSelectPxPWizardPage;
            this.LogLine(string.Format("{0} {1}, bIsFinishNetworkKVM={2}, bIsSetupWizardPage={3}, bIsDownloadWizardPage={4}, bIsSelectPxPWizardPage={5}",
                GetType().Name, MethodBase.GetCurrentMethod().Name, bIsFinishNetworkKVM, bIsSetupWizardPage, bIsDownloadWizardPage, bIsSelectPxPWizardPage));
            #endregion
            bool bIsFinishUSBKVM = kVMSetting.bIsFinishUSBKVM;
            var mode = kVMSetting.KVMMode;
            this.LogLine(string.Format("{0} {1}, bIsFinishUSBKVM={2}, mode={3}", GetType().Name, MethodBase.GetCurrentMethod().Name, bIsFinishUSBKVM, mode));
            // A start page is chosen here only when none is set. If both flags are finished, or
            // only the network one, the saved mode decides. If only USB is finished, USB7 is
            // chosen. If neither is, PageCurrent stays null for InitUIComponent. Multistream or
            // limited software always replaces USB7 with the main page.
            if (PageCurrent == null)
            {
                if (bIsFinishNetworkKVM && bIsFinishUSBKVM)
                {
                    switch (mode)
                    {
                        case KVMType.USB:
                            if (PageUsb7 != null)
                                PageUsb7 = new KVMPageUSB7(OnChildDelegate);
                            PageCurrent = PageUsb7;
                            if (IsiMSTOn()) PageCurrent = PageMain;
                            if (IsLimitedSW()) PageCurrent = PageMain;
                            break;
                        case KVMType.Network:
                            this.LogLine(string.Format("{0} {1} KVMType.Network IN", GetType().Name, MethodBase.GetCurrentMethod().Name, bIsFinishUSBKVM, mode));
                            // Network mode resumes network KVM directly on its main screen,
                            // skipping the wizard, when network KVM is enabled and not disabled.
                            // Otherwise PageCurrent stays null and InitUIComponent decides.
                            if (DDMNetworkKVMSettings.isNetworkKVMEnable())
                            {
                                if (!DDMNetworkKVMSettings.isNetworkKVMDisable())
                                {
                                    NetworkKvmPage netPage = new NetworkKvmPage(gridContent, parentFrame);
                                    PageCurrent = netPage;
                                    netPage.SkipWizard();
                                    MISCEX.SetNetworkKVMOnAndResume();
                                }
                            }
                            this.LogLine(string.Format("{0} {1} KVMType.Network OUT", GetType().Name, MethodBase.GetCurrentMethod().Name, bIsFinishUSBKVM, mode));
                            break;
                        default:
                            break;
                    }
                }
                else if (!bIsFinishNetworkKVM && bIsFinishUSBKVM)
                {
                    if (PageUsb7 != null)
                    {
                        // The replacement USB7 page is queued on the UI thread, so PageCurrent
                        // takes the instance that exists when the next line runs.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            PageUsb7 = new KVMPageUSB7(OnChildDelegate);
                        }));
                    }
                    PageCurrent = PageUsb7;
                    if (IsiMSTOn()) PageCurrent = PageMain;
                    if (IsLimitedSW()) PageCurrent = PageMain;
                }
                else if (bIsFinishNetworkKVM && !bIsFinishUSBKVM)
                {
                    // With only the network setup finished, the same mode-based choice as in the
                    // first branch applies.
                    switch (mode)
                    {
                        case KVMType.USB:
                            if (PageUsb7 != null)
                                PageUsb7 = new KVMPageUSB7(OnChildDelegate);
                            PageCurrent = PageUsb7;
                            if (IsiMSTOn()) PageCurrent = PageMain;
                            if (IsLimitedSW()) PageCurrent = PageMain;
                            break;
                        case KVMType.Network:
                            this.LogLine(string.Format("{0} {1} KVMType.Network 2 IN", GetType().Name, MethodBase.GetCurrentMethod().Name, bIsFinishUSBKVM, mode));
                            if (DDMNetworkKVMSettings.isNetworkKVMEnable())
                            {
                                if (!DDMNetworkKVMSettings.isNetworkKVMDisable())
                                {
                                    NetworkKvmPage netPage = new NetworkKvmPage(gridContent, parentFrame);
                                    PageCurrent = netPage;
                                    netPage.SkipWizard();
                                    MISCEX.SetNetworkKVMOnAndResume();
                                }
                            }
                            this.LogLine(string.Format("{0} {1} KVMType.Network 2 OUT", GetType().Name, MethodBase.GetCurrentMethod().Name, bIsFinishUSBKVM, mode));
                            break;
                        default:
                            break;
                    }
                }
            }

            try
            {
                this.LogLine(string.Format("{0} {1} Task.Run IN", GetType().Name, MethodBase.GetCurrentMethod().Name));

                this.LogLine(string.Format("{0} {1} InitUIComponentWithVCPCache IN", GetType().Name, MethodBase.GetCurrentMethod().Name));
                // Cached values are applied first, which also queues page creation and navigation.
                // GetVCPValue then starts a worker thread for live values. Exceptions from either
                // call are logged.
                InitUIComponentWithVCPCache();

                this.LogLine(string.Format("{0} {1} GetVCPValue IN", GetType().Name, MethodBase.GetCurrentMethod().Name));
                GetVCPValue();
                this.LogLine(string.Format("{0} {1} GetVCPValue OUT", GetType().Name, MethodBase.GetCurrentMethod().Name));

                this.LogLine(string.Format("{0} {1} Task.Run OUT", GetType().Name, MethodBase.GetCurrentMethod().Name));
            }
            catch (Exception e)
            {
                this.LogLine(string.Format("{0} {1} exception, e = {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }


        /// <summary>
        /// Resets the page choice and empties the grid before rebuilding. Being async void, it can
        /// await the dispatcher operation so the grid is cleared before Init runs, while its
        /// callers continue without waiting.
        /// </summary>
        private async void ReInit()
        {
            PageCurrent = null;

            await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                gridContent.Children.Clear();
            }));
            Init();
        }


        private void GetVCPValue()
        {
            // Reads live VCP values on a new thread for each call, writing shared fields that the
            // UI thread also reads. The upstream map must be rebuilt before UpdateSettingsPCs
            // copies from it, and the page is redrawn once all values are stored.
            Thread getSetting = new(() =>
            {
                try
                {
                    MISC m = new();
                    MonitorInfo mi = MISCEX.GetMonitorInfo();
                    if (mi == null) return;
                    int vcpValue = 0;
                    int maxVal = 0;
                    MISCEX.GetVCP(mi, VcpTypes.InputSource, ref vcpValue, ref maxVal);
                    // Only the low byte of the input source value is kept. For example, 0x0F11
                    // puts 0x11 in slot 0.
                    inputPxP[0] = vcpValue & 0xFF;

                    MISCEX.GetVCP(mi, VcpTypes.USBUpStreamAssociationToInput, ref vcpValue, ref maxVal);
                    UpdateUSBUpstream(vcpValue);
                    UpdateSettingsPCs();

                    if (m.isMonitorSupportPxP(mi))
                    {
                        MISCEX.GetVCP(mi, VcpTypes.PBPPxPInputSourceSelect, ref vcpValue, ref maxVal);
                        // A new PxP mode is taken only when it is a known PIPPBPMode key other
                        // than 1 or 2; otherwise the earlier mode stays. Without PxP support, the
                        // mode is forced to 0.
                        if (InputSelectStructure.PIPPBPMode.ContainsKey(vcpValue) && vcpValue != 1 && vcpValue != 2)
                        {
                            PxPMode = vcpValue;
                            Logger.LogLine(string.Format("{0} {1} PxPMode={2}", GetType().Name, MethodBase.GetCurrentMethod().Name, PxPMode));
                        }
                    }
                    else
                    {
                        PxPMode = 0;
                    }

                    MISCEX.GetVCP(mi, VcpTypes.PxPPBPPIP, ref vcpValue, ref maxVal);
                    // Three 5-bit fields are unpacked. For example, 0x0C41 (3137) gives slot 1 =
                    // 1, slot 2 = (3137 >> 5) & 31 = 2, and slot 3 = (3137 >> 10) & 31 = 3.
                    inputPxP[1] = vcpValue & 0x1F;
                    inputPxP[2] = (vcpValue >> 5) & 0x1F;
                    inputPxP[3] = (vcpValue >> 10) & 0x1F;

                    if (PageCurrent != null) (PageCurrent as KVMPageBase)?.Invalidate();
                }
                catch (Exception e)
                {
                    this.LogLine(string.Format("{0} {1} exception, e = {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message));
                }
            });
            getSetting.Start();
        }

        private void InitUIComponent()
        {
            // Creates each child page once on the UI thread, then picks a start page if none is
            // set and navigates to it. Existing page instances are reused.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                // The wait dialog is owned by the window that FormHandler reports as currently
                // showing.
                if (progressRingDialog == null)
                {
                    progressRingDialog = new ModernWpf.SampleApp.ControlPages.spinnerContentDialog();
                    progressRingDialog.SetOwner(FormHandler.GetInstance()?.GetCurrentShowWindow());
                }

                if (PageBlank == null)
                {
                    PageBlank = new KVMPageBase();
                }
                if (PageMain == null)
                {
                    PageMain = new KVMPageMain(OnChildDelegate);
                }
                if (PageUsb1 == null)
                {
                    PageUsb1 = new KVMPageUSB1(OnChildDelegate);
                }
                if (PageUsb2 == null)
                {
                    PageUsb2 = new List<KVMPageBase>();
                }
                if (PageUsb3 == null)
                {
                    PageUsb3 = new KVMPageUSB3(OnChildDelegate);
                }
                if (PageUsb4 == null)
                {
                    PageUsb4 = new KVMPageUSB4(OnChildDelegate);
                }
                if (PageUsb5 == null)
                {
                    PageUsb5 = new KVMPageUSB5(OnChildDelegate);
                }
                if (PageUsb6 == null)
                {
                    PageUsb6 = new KVMPageUSB6(OnChildDelegate);
                }
                if (PageUsb7 == null)
                {
                    PageUsb7 = new KVMPageUSB7(OnChildDelegate);
                }
                if (PageUsb8 == null)
                {
                    PageUsb8 = new KVMPageUSB8(OnChildDelegate);
                }
                if (PageCurrent == null)
                {
                    KVMSetting kVMSetting = GetSetting();
                    if (kVMSetting == null)
                    {
                        return;
                    }

                    // Start page rules: under USB mode, a finished USB setup opens USB7 (or the
                    // main page under multistream or limited software). Under any other mode, a
                    // finished network setup opens the main page. Otherwise a finished USB setup
                    // switches the in-memory mode to USB and opens USB7. Everything else opens the
                    // main page.
                    if (kVMSetting.KVMMode == KVMType.USB)
                    {
                        if (kVMSetting.bIsFinishUSBKVM)
                        {
                            PageCurrent = PageUsb7;
                            if (IsiMSTOn()) PageCurrent = PageMain;
                            if (IsLimitedSW()) PageCurrent = PageMain;
                        }
                        else
                        {
                            PageCurrent = PageMain;
                        }
                    }
                    else
                    {
                        if (kVMSetting.bIsFinishNetworkKVM)
                        {
                            PageCurrent = PageMain;
                        }
                        else
                        {
                            if (kVMSetting.bIsFinishUSBKVM)
                            {
                                kVMSetting.KVMMode = KVMType.USB;
                                PageCurrent = PageUsb7;
                                if (IsiMSTOn()) PageCurrent = PageMain;
                                if (IsLimitedSW()) PageCurrent = PageMain;
                            }
                            else
                            {
                                PageCurrent = PageMain;
                            }
                        }
                    }
                }
                // Navigating to the already chosen page adds it back to the grid, which ReInit may
                // have cleared.
                Navigate(PageCurrent);
            }));
        }

        private void InitUIComponentWithVCPCache()
        {
            // Loads values from the monitor's cached VCP data rather than reading the device, then
            // queues page setup. The grid's enable state is set first, even when no monitor info
            // is available.
            InitGridKVMPage();

            MISC m = new();
            MonitorInfo mi = MISCEX.GetMonitorInfo();
            if (mi == null) return;

            // Keeps the low byte of the cached input source value, the same as the live read.
            inputPxP[0] = mi.GetVCPValue(VcpTypes.InputSource).Now & 0xFF;

            if (m.isMonitorSupportUSBUpStream())
            {
                // Without USB upstream support, the previous association value stays in use.
                USBUpstreamAssociation = mi.GetVCPValue(VcpTypes.USBUpStreamAssociationToInput).Now;
            }

            if (!m.isMonitorSupportPxP(mi))
            {
                PxPMode = 0;
            }
            else
            {
                // The cached PxP mode is taken as it stands, without the PIPPBPMode check that
                // GetVCPValue applies.
                PxPMode = mi.GetVCPValue(VcpTypes.PBPPxPInputSourceSelect).Now;
            }
            TryCacheLogger.LogLine(string.Format("{0} {1} PxPMode3={2}", GetType().Name, MethodBase.GetCurrentMethod().Name, PxPMode));

            int pxPpbppip = 0;

            // The PxPPBPPIP value is read only when the capability map has the E8 key; otherwise
            // all three slots become 0.
            if (mi.CapsDataMap.ContainsKey("E8"))
            {
                pxPpbppip = mi.GetVCPValue(VcpTypes.PxPPBPPIP).Now;
            }

            inputPxP[1] = pxPpbppip & 0x1F;
            inputPxP[2] = (pxPpbppip >> 5) & 0x1F;
            inputPxP[3] = (pxPpbppip >> 10) & 0x1F;

            // The map is rebuilt from the association value before UpdateSettingsPCs copies it
            // onto each PC. Page setup comes last, so the pages see these values.
            UpdateUSBUpstream(USBUpstreamAssociation);
            UpdateSettingsPCs();

            InitUIComponent();
        }

        private void InitGridKVMPage()
        {
            // The grid stays usable unless multistream is on. In that case it is enabled only when
            // network KVM is enabled, not disabled and supported by the monitor, because the USB
            // path is refused under multistream.
            bool enable = true;
            if (IsiMSTOn() == false)
            {
                enable = true;
            }
            else
            {
                enable = false;
                if (DDMNetworkKVMSettings.isNetworkKVMEnable())
                {
                    if (!DDMNetworkKVMSettings.isNetworkKVMDisable())
                    {
                        MISC m = new();
                        if (m.isMonitorSupportNetworkKVM())
                        {
                            enable = true;
                        }
                    }
                }
            }
            // The flag is computed on the calling thread and applied to the grid on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                gridContent.IsEnabled = enable;
            }));
        }

        /// <summary>
        /// Builds the input-to-port map from the packed argument, one 2-bit field per supported
        /// input, in list order. When the monitor has a VCPEE table, fields are taken from the top
        /// down and looked up in that table; otherwise they are taken from the bottom up and used
        /// directly.
        /// </summary>
        private void UpdateUSBUpstream(int E7)
        {
            try
            {
                MonitorInfo mi = MISCEX.GetMonitorInfo();
                if (mi == null)
                {
                    // With no monitor info, the control is reset. Init returns early in that case,
                    // so this does not loop.
                    ReInit();
                    return;
                }
                List<int> supportInput = new MISC().parseSupportInputList();
                dicInput_USBPort.Clear();
                for (int i = 0; i < supportInput.Count; i++)
                {
                    int input = 0;
                    if (mi.VCPEE != null)
                    {
                        // Example with a table: input index 0 shifts by 2 * 7 = 14, so 0x4000
                        // yields field 1 and then the table's entry 1. Without a table, 0x0006
                        // gives index 0 field 2 and index 1 field 1.
                        input = (E7 >> (2 * (7 - i))) & 0x3;
                        input = mi.VCPEE[input];
                    }
                    else
                    {
                        input = (E7 >> (2 * i)) & 0x3;
                    }
                    // The number becomes a USBUpstreamPort through its numeric string. Any
                    // exception is logged and leaves the map holding only the inputs handled so
                    // far.
                    var pipm = (USBUpstreamPort)Enum.Parse(typeof(USBUpstreamPort), input.ToString());
                    dicInput_USBPort[supportInput[i]] = pipm;
                }
            }
            catch (Exception e)
            {
                this.LogLine(string.Format("{0} {1} exception, e = {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message));
            }

        }

        private void UpdateSettingsPCs()
        {
            try
            {
                KVMSetting kVMSetting = GetSetting();
                // Copies the upstream port for each PC's input from the map. A PC whose input is
                // not in the map throws from the indexer; the exception is logged, and the
                // remaining PCs keep their old port.
                List<KVMPCParam> pCParams = kVMSetting?.PCList;
                if (pCParams != null)
                {
                    foreach (var pCParam in pCParams)
                    {
                        int input = pCParam.inputId;
                        pCParam.usbUpStreamPort = dicInput_USBPort[input];
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(string.Format("{0} {1} exception, e = {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }
        private KVMSetting GetSetting()
        {
            // Each of these getters returns null when no monitor info is available, and callers
            // treat null as a reason to stop or to ReInit.
            MonitorInfo mi = MISCEX.GetMonitorInfo();
            if (mi == null) return null;
            KVMSetting kVMSetting = ClassKVMSetting.GetInstance().GetKVMSetting(mi);
            return kVMSetting;
        }
        private InputSelectSetting GetInputSelectSetting()
        {
            MonitorInfo mi = MISCEX.GetMonitorInfo();
            if (mi == null) return null;
            return ClassInputSelect.GetInstance().GetInputSelectSetting(mi);
        }
        private UISetting.NetworkKvmSetting GetNetworkKvmSetting()
        {
            MonitorInfo mi = MISCEX.GetMonitorInfo();
            if (mi == null) return null;
            return ClassNetworkKvmSetting.GetInstance().GetNetworkKvmSetting(mi);
        }

        private void CreatePageUsb2IfNeed(int count)
        {
            // Tells the setting the new PC count, then resizes PageUsb2 to match. An empty list
            // gets count pages, a longer list keeps its first count pages, and a shorter list gets
            // new pages numbered from its old length. For example, two pages and a count of 4 add
            // pages 2 and 3.
            KVMSetting settings = GetSetting();
            settings.ChangePCCount(count);
            if (PageUsb2.Count == 0)
            {
                for (int i = 0; i < count; i++)
                {
                    PageUsb2.Add(new KVMPageUSB2(OnChildDelegate, i));
                }
            }
            else
            {
                if (PageUsb2.Count == count)
                {
                    return;
                }
                else if (PageUsb2.Count > count)
                {
                    List<KVMPageBase> temp = new();
                    for (int i = 0; i < count; i++)
                    {
                        temp.Add(PageUsb2[i]);
                    }
                    PageUsb2 = temp;
                }
                else if (PageUsb2.Count < count)
                {
                    int iPageUsb2Count = PageUsb2.Count;
                    for (int i = 0; i < count - iPageUsb2Count; i++)
                    {
                        PageUsb2.Add(new KVMPageUSB2(OnChildDelegate, iPageUsb2Count + i));
                    }
                }
            }
            // Keeps the index inside the list; an index past the new end falls back to 0.
            iPageUsb2Index = (iPageUsb2Index >= 0 && iPageUsb2Index < PageUsb2.Count) ? iPageUsb2Index : 0;
        }

        /// <summary>
        /// Switches the visible page. PageCurrent is set at once, but the grid changes later on the
        /// UI thread, and that callback reads PageCurrent only when it runs. So if two navigations
        /// are queued, both show the latest page. A null argument is ignored and leaves the current
        /// page.
        /// </summary>
        private void Navigate(UIElement o)
        {
            this.LogLine(string.Format("{0} {1} Navigate IN", GetType().Name, MethodBase.GetCurrentMethod().Name));
            if (o == null) return;
            this.LogLine(string.Format("{0} Navigate, o = {1}", GetType().Name, o.GetType().Name));
            PageCurrent = o;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.LogLine(string.Format("{0} {1} Clear IN", GetType().Name, MethodBase.GetCurrentMethod().Name));
                gridContent.Children.Clear();
                // Within the same callback, the blank page is added and then removed before the
                // target page goes in, and the target is redrawn once it has been added.
                gridContent.Children.Add(PageBlank);
                gridContent.Children.Clear();
                gridContent.Children.Add(PageCurrent);
                (PageCurrent as KVMPageBase)?.Invalidate();
                this.LogLine(string.Format("{0} {1} Clear OUT", GetType().Name, MethodBase.GetCurrentMethod().Name));
            }));
        }

        private void ShowKVMConfigureScreen()
        {
            // Opens the configure page in a modal window on the UI thread. The page is given
            // OnChildDelegate, so its messages go through the same dispatch as the wizard pages.
            // ShowDialog blocks this callback until the window closes.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                window?.Close();
                CustomWindow configureWindow = (CustomWindow)MISC.InitCustomWindowForShowDialog("KVMConfigureScreenPage", -1);
                // The content of the previous window's parent is cleared before the new window is
                // shown.
                DependencyObject tempWindow = window?.Parent;
                tempWindow?.SetValue(ContentPresenter.ContentProperty, null);

                configureWindow.UserControlContent = (new KVMConfigureScreenPage(OnChildDelegate));
                configureWindow.ShowDialog();
            }));
        }

        /// <summary>
        /// this call will cause DDC notify monitor to reset input source and pxp for KVM setting change
        /// </summary>
        private void SetSetting2Monitor()
        {
            // Runs the monitor write on a new thread. The handler is created once, and its
            // delegate is hooked to OnChildDelegate only at creation, so repeated calls do not add
            // further handlers.
            Thread KVMThread = new(() =>
            {
                if (ukh == null)
                {
                    ukh = new();
                    ukh.onDelegate += OnChildDelegate;

                }
                ukh.StartSetKVMSetting2Monitor();
            });
            KVMThread.Start();
        }

    }
}
