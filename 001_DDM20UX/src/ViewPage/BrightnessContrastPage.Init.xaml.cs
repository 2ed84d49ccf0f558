/*
 * Drives the brightness and contrast page for the selected monitor. init reads that monitor's
 * capability map and model to show or hide the brightness, contrast, luminance and matrix
 * controls, then requests fresh VCP reads whose replies come back through VCPEngine_GetDataEvent.
 * Nearly every UI change is queued onto the application dispatcher with BeginInvoke, so these
 * methods can be called from worker threads and their effects land later, in queue order. Shared
 * page state ties the calls together: sCurrMonitorKey, BrightNessContrastSetting, BriEnalbeStatus,
 * isDCR_ON and the send IDs. UpdateBriEnableStatus combines the BriEnalbeStatus flags to decide
 * whether the brightness slider is usable. Slider, combo box and switch handlers are detached
 * while values are written from code, so device-driven updates are not handled as user changes.
 */
using DDMextension.BrightContrastHotkey;
using DDMExtension.DDMHandler;
using DorreTia;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDMExtension.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using static DorreTia.Utility.ALSStructure;

namespace DDM2._0_UX.ViewPage
{
    public partial class BrightnessContrastPage : UserControl
    {
        /// <summary>
        /// Queues the whole page setup on the dispatcher, so it returns before any of it runs. The
        /// work reads hDDM.iCurrMonitorIndex when it runs, not when init is called, so a monitor
        /// switch in between changes which monitor is set up.
        /// </summary>
        public void init()
        {
            ((DispatcherObject)Application.Current).Dispatcher.BeginInvoke(
                DispatcherPriority.Normal, new Action(() =>
                {
                    // Without monitor data nothing is touched, and the page stays as it was.
                    if (hDDM.monitorInfos is null)
                        return;

                    sCurrMonitorKey = hDDM.sCurrMonitorKey;

                    // Must run before the capability checks below, because it replaces
                    // BrightNessContrastSetting with the object for sCurrMonitorKey, and the
                    // bBrightness and bContrast flags are then written onto that new object.
                    initSetting();

                    // check support vcp10
                    int currMonitor = hDDM.iCurrMonitorIndex;

                    // Capability key "10" gates brightness. When it is absent only stkBri is
                    // collapsed, while the P1 and P2 brightness grids keep whatever visibility
                    // they already had.
                    if (hDDM.monitorInfos[currMonitor].CapsDataMap.ContainsKey("10"))
                    {
                        stkBri.Visibility = Visibility.Visible;
                        BrightNessContrastSetting.bBrightness = true;

                        P1_grdBrightness.Visibility = Visibility.Visible;
                        P2_grdBrightness.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        stkBri.Visibility = Visibility.Collapsed;
                        BrightNessContrastSetting.bBrightness = false;
                    }
                    // Capability key "12" gates contrast. Without it, the contrast column and
                    // splitter on both schedule panels collapse, and each brightness grid gets a
                    // -55 right margin so it widens into the freed space.
                    if (hDDM.monitorInfos[currMonitor].CapsDataMap.ContainsKey("12"))
                    {
                        stkCon.Visibility = Visibility.Visible;
                        BrightNessContrastSetting.bContrast = true;

                        P1_grdBrightness.Margin = new Thickness(0, 0, 0, 0);
                        P1_grdSplitter.Visibility = Visibility.Visible;
                        P1_grdContrast.Visibility = Visibility.Visible;

                        P2_grdBrightness.Margin = new Thickness(0, 0, 0, 0);
                        P2_grdSplitter.Visibility = Visibility.Visible;
                        P2_grdContrast.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        stkCon.Visibility = Visibility.Collapsed;
                        BrightNessContrastSetting.bContrast = false;

                        P1_grdBrightness.Margin = new Thickness(0, 0, -55, 0);
                        P1_grdSplitter.Visibility = Visibility.Collapsed;
                        P1_grdContrast.Visibility = Visibility.Collapsed;

                        P2_grdBrightness.Margin = new Thickness(0, 0, -55, 0);
                        P2_grdSplitter.Visibility = Visibility.Collapsed;
                        P2_grdContrast.Visibility = Visibility.Collapsed;
                    }

                    // The schedule and main slider handlers are detached while the minimum
                    // changes. Raising Minimum above the current Value makes WPF coerce Value,
                    // which raises ValueChanged and would otherwise be handled as if the user had
                    // moved the slider.
                    UnregisterAllSchSliderChangedEvent();

                    SliderBri.ValueChanged -= SliderBri_ValueChanged;


                    string model = hDDM.monitorInfos[currMonitor].name;
                    // Models that the category table counts as UP series show luminance with a
                    // floor of 45 and the unit cd/m2, so a reading of 120 shows as 120 cd/m2 and
                    // the slider and entry box stop at 45. All other models run from 0 in percent.
                    if (MonitorCategoryTable.IsUPSeries(model))
                    {
                        string Localization = LanguageLibrary.FindResourceString("lbLuminance");
                        AutomationProperties.SetName(ImgBri, Localization);
                        AutomationProperties.SetName(SliderBri, Localization);
                        SliderBri.Minimum = 45;
                        ntBri.MinValue = 45;
                        lbBriUnit.Text = "cd/m2";

                        AutomationProperties.SetName(P1_BriImage, Localization);
                        AutomationProperties.SetName(P1_SchSliderBri, Localization);

                        AutomationProperties.SetName(P2_BriImage, Localization);
                        AutomationProperties.SetName(P2_SchSliderBri, Localization);
                    }
                    else
                    {
                        string Localization = LanguageLibrary.FindResourceString("lbBrightness");
                        AutomationProperties.SetName(ImgBri, Localization);
                        AutomationProperties.SetName(SliderBri, Localization);
                        SliderBri.Minimum = 0;
                        ntBri.MinValue = 0;
                        lbBriUnit.Text = "%";

                        AutomationProperties.SetName(P1_BriImage, Localization);
                        AutomationProperties.SetName(P1_SchSliderBri, Localization);

                        AutomationProperties.SetName(P2_BriImage, Localization);
                        AutomationProperties.SetName(P2_SchSliderBri, Localization);
                    }

                    SliderBri.ValueChanged += SliderBri_ValueChanged;


                    RegisterAllSchSliderChangedEvent();

                    // The HDR state of the current monitor is cached here once per init.
                    isHDR_ON = hDDM.monitorInfos[hDDM.iCurrMonitorIndex].ColorInfos.bHDROn;
                    // The DCR flag comes from bit 0 of the cached VCP value of the monitor this
                    // call returns, and only when that monitor lists "F2". For example, Now = 3
                    // gives on and Now = 2 gives off. Otherwise isDCR_ON keeps its previous value.
                    MonitorInfo moInfo = MISCEX.GetMonitorInfo(int.MinValue);
                    if (moInfo != null)
                    {
                        VCPValue vcp = moInfo.vcpValues.GetVCPValue(VcpTypes.VcpDynamicContrast);
                        if (moInfo.CapsDataMap.ContainsKey("F2"))
                            isDCR_ON = ((int)vcp.Now & 1) == 1;
                    }

                    // Asks for a fresh dynamic contrast read. VCPEngine_GetDataEvent handles that
                    // VCP type and sets isDCR_ON and the F2 setting again when the data arrives.
                    if (hDDM.monitorInfos[currMonitor].CapsDataMap.ContainsKey("F2"))
                    {
                        ClassMessageBroker.Publish_GetVcp(VcpTypes.VcpDynamicContrast, default, default, -1);//for DCR
                    }
                    // Applies the cached DCR state right away, so the page is consistent before
                    // the fresh read comes back.
                    UpdateF2Setting();
                    ClassMessageBroker.Publish_RefreshBriConsVal();

                    // The ALS read is requested before InitMatrix runs, and the ALS branch of
                    // VCPEngine_GetDataEvent calls InitMatrix once more.
                    ClassMessageBroker.Publish_GetVcp(VcpTypes.VcpALS, default, default, -1);
                    InitMatrix();
                }));
        }

        /// <summary>
        /// Also queued on the dispatcher, so when it is called from init it runs after the rest of
        /// that queued block has finished.
        /// </summary>
        public void InitMatrix()
        {
            ((DispatcherObject)Application.Current).Dispatcher.BeginInvoke(
                DispatcherPriority.Normal, new Action(() =>
                {
                    bool matrixEnable = DDMUserSettings.isDisplayMatrixEnable();
                    // The handler is detached so that setting IsOn from the stored user setting
                    // does not run MatrixSwitch_Toggled. The hotkey handler receives the same
                    // flag, so both stay in step.
                    MatrixSwitch.Toggled -= MatrixSwitch_Toggled;
                    MatrixSwitch.IsOn = matrixEnable;
                    BCHKHandler.GetInstance().bMatrixOn = matrixEnable;
                    MatrixSwitch.Toggled += MatrixSwitch_Toggled;

                    iSameModelId.Clear();
                    // Takes a new copy of the monitor's MatrixControlID list, so later changes to
                    // iSameModelId do not reach the monitor info.
                    iSameModelId = new List<int>(hDDM.monitorInfos[hDDM.iCurrMonitorIndex].MatrixControlID);
                    // stkmatrix.IsEnabled comes from CheckMatrixEnable, separately from the
                    // visibility decided below.
                    bool matrixDispEnable = MISCLibrary.CheckMatrixEnable(hDDM.iCurrMonitorIndex, iSameModelId);
                    stkmatrix.IsEnabled = matrixDispEnable;

                    // Matrix sync needs at least two IDs, so with zero or one the panel hides.
                    // With two or more it shows, except on UP series models whose
                    // IsBriConSyncEnabled is false.
                    if (iSameModelId.Count < 2)
                    {
                        stkmatrix.Visibility = Visibility.Collapsed;
                        briConProperty.MatrixVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        stkmatrix.Visibility = Visibility.Visible;
                        briConProperty.MatrixVisibility = Visibility.Visible;
                        if (MonitorCategoryTable.IsUPSeries(hDDM.monitorInfos[hDDM.iCurrMonitorIndex].name))
                        {
                            if (hDDM.monitorInfos[hDDM.iCurrMonitorIndex].IsBriConSyncEnabled == false)
                            {
                                stkmatrix.Visibility = Visibility.Collapsed;
                                briConProperty.MatrixVisibility = Visibility.Collapsed;
                            }
                        }
                    }
                    // Runs after the visibility choice, so the schedule sync state follows the
                    // matrix state just set.
                    UpdateSchSyncIsEnabled();
                }));
        }

        /// <summary>
        /// Chooses between the ALS tab and the schedule tab, so that exactly one of them is visible
        /// once the update has applied.
        /// </summary>
        private void InitALSorSchedule(MonitorInfo info)
        {
            bool support_als = MISCLibrary.IsALSSupport(info);

            if (support_als)
            {
                // On the UI thread the tabs are set at once. From any other thread the change is
                // queued, because WPF elements may only be touched on their owning thread.
                if (Thread.CurrentThread == ((DispatcherObject)Application.Current).Dispatcher.Thread)
                {
                    tabALS.Visibility = Visibility.Visible;
                    tabSch.Visibility = Visibility.Collapsed;
                }
                else
                {
                    ((DispatcherObject)Application.Current).Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal, new Action(() =>
                    {
                        tabALS.Visibility = Visibility.Visible;
                        tabSch.Visibility = Visibility.Collapsed;
                    }));
                }

                // Uses the cached ALS VCP value rather than a new device read. The same value
                // seeds the range combo box and UpdateALS.
                int val = info.vcpValues.GetVCPValue(VcpTypes.VcpALS).Now;
                InitAutoBrightnessRange(val);
                InitNITs();
                UpdateALS(val);
            }
            else
            {
                if (Thread.CurrentThread == ((DispatcherObject)Application.Current).Dispatcher.Thread)
                {
                    tabALS.Visibility = Visibility.Collapsed;
                    tabSch.Visibility = Visibility.Visible;
                }
                else
                {
                    ((DispatcherObject)Application.Current).Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal, new Action(() =>
                    {
                        tabALS.Visibility = Visibility.Collapsed;
                        tabSch.Visibility = Visibility.Visible;
                    }));
                }
            }
        }

        /// <summary>
        /// Builds the range list on the calling thread and binds it to the combo box only on the
        /// dispatcher.
        /// </summary>
        private void InitAutoBrightnessRange(int als)
        {
            // Initialize the dictionary
            Dictionary<AutoBrightnessRange, string> DicList = new Dictionary<AutoBrightnessRange, string>();

            // Iterate through all values of the AutoBrightnessRange enum
            foreach (AutoBrightnessRange range in (AutoBrightnessRange[])Enum.GetValues(typeof(AutoBrightnessRange)))
            {
                string localizationKey;

                // Determine the localized text based on the enum range
                switch (range)
                {
                    case AutoBrightnessRange.Low:
                        localizationKey = LanguageLibrary.FindResourceString("AutoBrightnessRangeLow");
                        break;

                    case AutoBrightnessRange.Mid:
                        localizationKey = LanguageLibrary.FindResourceString("AutoBrightnessRangeMid");
                        break;

                    case AutoBrightnessRange.High:
                        localizationKey = LanguageLibrary.FindResourceString("AutoBrightnessRangeHigh");
                        break;

                    default:
                        continue;
                }

                // Add the enum range and its corresponding localized string to the dictionary
                DicList[range] = localizationKey;
            }
            // The mask -65344 is 0xFFFF00C0, so for a value within 0..0xFFFF only bits 6 and 7
            // survive, and the shift gives 0 to 3. For example, als = 0x80 gives 2 and als = 0x41
            // gives 1.
            AutoBrightnessRange curr_level = (AutoBrightnessRange)((als & -65344) >> 6);

            ((DispatcherObject)Application.Current).Dispatcher.BeginInvoke(
                DispatcherPriority.Normal, new Action(() =>
                {
                    // Detaching first stops the new ItemsSource and the selection of curr_level
                    // from firing cb_SelectionChanged. If curr_level is not a key in DicList,
                    // nothing is selected.
                    cbAutoBrightnessRange.SelectionChanged -= cb_SelectionChanged;
                    cbAutoBrightnessRange.ItemsSource = DicList;
                    cbAutoBrightnessRange.SelectedValuePath = "Key";
                    cbAutoBrightnessRange.DisplayMemberPath = "Value";
                    cbAutoBrightnessRange.SelectedValue = curr_level;
                    cbAutoBrightnessRange.SelectionChanged += cb_SelectionChanged;
                }));
        }

        /// <summary>
        /// Reads the ALS nits value from the device only in test mode on an ALS capable monitor. In
        /// every other case UpdateNITs receives 0.
        /// </summary>
        private void InitNITs()
        {
            int id_now = 0;
            int id_max = 0;

            var settings = ClassMonitorControllerBase.GetInstance().ddmConfig;

            bool test_mode = settings.bTestMode;

            MonitorInfo mi = MISCEX.GetMonitorInfo(Int32.MinValue);
            if (mi != null)
            {
                if (test_mode && MISCLibrary.IsALSSupport(mi))
                {
                    CLI.GetVCP(mi, VcpTypes.VcpALSnits, ref id_now, ref id_max);
                }
            }

            ((DispatcherObject)Application.Current).Dispatcher.BeginInvoke(
                DispatcherPriority.Normal, new Action(() =>
                {
                    // The nits text is visible only in test mode.
                    tbNITs.Visibility = test_mode ? Visibility.Visible : Visibility.Collapsed;
                }));

            UpdateNITs(id_now);
        }

        private void UpdateBriEnableStatus()
        {
            ((DispatcherObject)Application.Current).Dispatcher.BeginInvoke(
                DispatcherPriority.Normal, new Action(() =>
                {
                    // The slider is enabled only when all seven flags are true. Any single false
                    // flag, such as HDR on or the locked state, disables it.
                    if (BriEnalbeStatus.F2 && BriEnalbeStatus.F2_0 && BriEnalbeStatus.HDRoff && BriEnalbeStatus.Color && BriEnalbeStatus.ALSfunc && BriEnalbeStatus.CapSupport10 && BriEnalbeStatus.unlock)
                    {
                        SliderBri.IsEnabled = true;
                    }
                    else
                    {
                        SliderBri.IsEnabled = false;
                    }
                }));
        }

        /// <summary>
        /// The argument is negated, so true marks HDR as on and disables brightness, the matrix
        /// switch, the matrix hotkey flag and the reset button. With HDR off they are all enabled,
        /// and a visible brightness entry box is hidden.
        /// </summary>
        public void HDRStatusChange(bool bEnable)
        {
            ((DispatcherObject)Application.Current).Dispatcher.BeginInvoke(
               DispatcherPriority.Normal, new Action(() =>
               {
                   bEnable = !bEnable;
                   BriEnalbeStatus.HDRoff = bEnable;
                   UpdateBriEnableStatus();
                   if (bEnable && sknbBRI.Visibility == Visibility.Visible)
                       HideNtBri();

                   MatrixSwitch.IsEnabled = bEnable;
                   BCHKHandler.GetInstance().bMatrixEnable = bEnable;
                   btnResetBri.IsEnabled = bEnable;
               }));
        }

        private void initSetting()
        {
            BrightNessContrastSetting = ClassBrightNessContrastSetting.GetInstance().GetBrightNessContrastSetting(sCurrMonitorKey);
        }

        /// <summary>
        /// Keeps the hotkey handler's cached brightness and contrast in step with the UI. When
        /// IsDoMatrix reports matrix mode, the value goes to every ID it returns instead of only
        /// curIdx. Any type other than "brightness" or "contrast" is only logged.
        /// </summary>
        private void updateHotkeyValue(string type, int value, int curIdx)
        {
            List<int> iTargetId;
            bool IsMatrix = IsDoMatrix(out iTargetId, true);

            if (type == "brightness")
            {
                if (!IsMatrix)
                    BCHKHandler.GetInstance().nowBri[curIdx] = value;
                else
                {
                    foreach (int id in iTargetId)
                        BCHKHandler.GetInstance().nowBri[id] = value;
                }
            }
            else if (type == "contrast")
            {
                if (!IsMatrix)
                    BCHKHandler.GetInstance().nowCon[curIdx] = value;
                else
                {
                    foreach (int id in iTargetId)
                        BCHKHandler.GetInstance().nowCon[id] = value;
                }
            }
            else
                Logger.LogLine(LogLevel.Debug, "[updateHokeyValue] wrong string = " + type);
        }

        /// <summary>
        /// Only monitors whose "E2" capability lists "0A" or "15" are checked. For them, a current
        /// preset of 0x0A or 0x15 clears the Color flag and disables brightness, and any other
        /// preset sets it again. For all other monitors the flag is left unchanged.
        /// </summary>
        void CheckColorpreset(MonitorInfo mo, int data)
        {
            if (mo.CapsDataMap.TryGetValue("E2", out List<string> e2) && (e2.Contains("0A") || e2.Contains("15")))
            {
                ((DispatcherObject)Application.Current).Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal, new Action(() =>
                    {
                        if (data == 0x000A || data == 0x0015)
                        {
                            BriEnalbeStatus.Color = false;
                            UpdateBriEnableStatus();
                        }
                        else
                        {
                            BriEnalbeStatus.Color = true;
                            UpdateBriEnableStatus();
                        }
                    }));
            }
        }

        /// <summary>
        /// Handles VCP replies for the current monitor. SendID 0 marks a reading this page did not
        /// ask for through a set. Any other ID is compared with the latest SendBriID or SendConID,
        /// so only the newest set updates the slider.
        /// </summary>
        private void VCPEngine_GetDataEvent(VcpTypes target, int data, int max, int SendID = 0, int targetMoID = -1)
        {
            // Replies are dropped unless the full page is shown, and also while either unfocus
            // timer is running.
            if (FormHandler.GetInstance().curPage != "Full")
                return;

            if (timerBrightunfocus.IsEnabled || timerContrastunfocus.IsEnabled)
                return;

            // -1 stands for the current monitor. A reply for any other monitor is logged and
            // ignored.
            if (targetMoID == -1)
            {
                targetMoID = hDDM.iCurrMonitorIndex;
            }
            else if (targetMoID != hDDM.iCurrMonitorIndex)
            {
                Logger.LogLine(LogLevel.Info, string.Format("VCPEngine_GetDataEvent targetMoID:{0}, iCurrMonitorIndex:{1} is not same.", targetMoID, hDDM.iCurrMonitorIndex));
                return;
            }

            if (target == VcpTypes.VcpBrightness)
            {
                // Brightness replies are ignored while mousedown is set, so device values do not
                // fight a drag in progress.
                if (!mousedown)
                {
                    if (SendID == 0 && max != 0 && !bBriSetting)
                    {
                        // An unsolicited reading is applied only if it equals the value recorded
                        // on unfocus, or no value is recorded (-1). For example, with
                        // briUnfocusVal = 50, a reading of 48 is skipped. Readings that arrive
                        // during a reset are dropped.
                        if (isReset) return;

                        if (data == briUnfocusVal || briUnfocusVal == -1)
                        {
                            ((DispatcherObject)Application.Current).Dispatcher.BeginInvoke(
                                DispatcherPriority.Normal, new Action(() =>
                                {
                                    // Both schedule slider handlers are detached along with the
                                    // main one, and all three are reattached once the new values
                                    // are in.
                                    P1_SchSliderBri.ValueChanged -= SchSlider_ValueChanged;
                                    P2_SchSliderBri.ValueChanged -= SchSlider_ValueChanged;
                                    SliderBri.ValueChanged -= SliderBri_ValueChanged;
                                    updateHotkeyValue("brightness", data, targetMoID);
                                    SliderBri.Maximum = max;
                                    SliderBri.Value = data;
                                    ntBri.MaxValue = max;
                                    ntBri.Value = data;
                                    Logger.LogLine(LogLevel.Info, string.Format("VCPEngine_GetDataEvent OSD max:{0}, now:{1}", max, data));
                                    BrightNessContrastSetting.BrightnessVal = data;
                                    lbBri.Text = data.ToString();
                                    lbBriPercent.SetValue(AutomationProperties.NameProperty, lbBri.Text + "%");
                                    Logger.LogLine(LogLevel.Debug, "!!!!!SliderBri Update UI:" + lbBri.Text + "->" + data.ToString());
                                    SliderBri.ValueChanged += SliderBri_ValueChanged;
                                    P1_SchSliderBri.ValueChanged += SchSlider_ValueChanged;
                                    P2_SchSliderBri.ValueChanged += SchSlider_ValueChanged;
                                    // Publishes a brightness refresh using the current SendBriID.
                                    ClassMessageBroker.Publish_RefreshBri(SendBriID);
                                }));
                        }
                    }
                    else
                    {
                        // The wait runs on a new thread, so the caller is not blocked, and after a
                        // reset the reply applies at once. The ID is checked only after the wait,
                        // so if a newer set is made during that second, this reply is dropped.
                        Thread thdrefbri = new Thread(() =>
                        {
                            if(!isReset)
                                Thread.Sleep(1000);
                            ((DispatcherObject)Application.Current).Dispatcher.BeginInvoke(
                            DispatcherPriority.Normal, new Action(() =>
                            {
                                if (SendID == SendBriID && max != 0)
                                {
                                    Logger.LogLine(LogLevel.Debug, "bri SendID:" + SendID.ToString() + ", SendBriID" + SendBriID.ToString());
                                    SliderBri.ValueChanged -= SliderBri_ValueChanged;
                                    updateHotkeyValue("brightness", data, targetMoID);
                                    SliderBri.Maximum = max;
                                    SliderBri.Value = data;
                                    ntBri.MaxValue = max;
                                    ntBri.Value = data;
                                    BrightNessContrastSetting.BrightnessVal = data;
                                    Logger.LogLine(LogLevel.Info, "SliderBri Update UI:" + lbBri.Text + "->" + data.ToString());
                                    lbBri.Text = data.ToString();
                                    lbBriPercent.SetValue(AutomationProperties.NameProperty, lbBri.Text + "%");
                                    SliderBri.ValueChanged += SliderBri_ValueChanged;
                                    // Only this delayed path updates the brightness level display.
                                    UpdateBrightnessLevel();
                                }
                            }));
                        });
                        thdrefbri.Start();
                    }
                }
            }
            else if (target == VcpTypes.VcpContrast)
            {
                if (!mousedown)
                {
                    // Follows the same flow as brightness: unsolicited contrast readings must
                    // match conUnfocusVal unless it is -1, and readings that arrive during a reset
                    // are dropped.
                    if (SendID == 0 && max != 0 && !bConSetting)
                    {
                        if (isReset) return;
                        if (data == conUnfocusVal || conUnfocusVal == -1)
                        {
                            ((DispatcherObject)Application.Current).Dispatcher.BeginInvoke(
                                DispatcherPriority.Normal, new Action(() =>
                                {
                                    P1_SchSliderCon.ValueChanged -= SchSlider_ValueChanged;
                                    P2_SchSliderCon.ValueChanged -= SchSlider_ValueChanged;
                                    SliderCon.ValueChanged -= SliderCon_ValueChanged;
                                    updateHotkeyValue("contrast", data, targetMoID);
                                    SliderCon.Maximum = max;
                                    SliderCon.Value = data;
                                    ntCon.MaxValue = max;
                                    ntCon.Value = data;
                                    BrightNessContrastSetting.ContrastVal = data;
                                    Logger.LogLine(LogLevel.Info, string.Format("VCPEngine_GetDataEvent OSD max:{0}, now:{1}", max, data));
                                    lbCont.Text = data.ToString();
                                    lbContPercent.SetValue(AutomationProperties.NameProperty, lbCont.Text + "%");
                                    Logger.LogLine(LogLevel.Debug, "!!!!!SliderCon Update UI:" + lbCont.Text + "->" + data.ToString());
                                    SliderCon.ValueChanged += SliderCon_ValueChanged;
                                    P1_SchSliderCon.ValueChanged += SchSlider_ValueChanged;
                                    P2_SchSliderCon.ValueChanged += SchSlider_ValueChanged;
                                    ClassMessageBroker.Publish_RefreshCons(SendConID);
                                }));
                        }
                    }
                    else
                    {
                        // Uses the same one-second delay and ID check as brightness, here against
                        // SendConID.
                        Thread thdrefcon = new Thread(() =>
                        {
                            if (!isReset)
                                Thread.Sleep(1000);
                            ((DispatcherObject)Application.Current).Dispatcher.BeginInvoke(
                            DispatcherPriority.Normal, new Action(() =>
                            {
                                if (SendID == SendConID && max != 0)
                                {
                                    Logger.LogLine(LogLevel.Debug, "con SendID:" + SendID.ToString() + ", SendConID" + SendConID.ToString());
                                    SliderCon.ValueChanged -= SliderCon_ValueChanged;
                                    updateHotkeyValue("contrast", data, targetMoID);
                                    SliderCon.Maximum = max;
                                    SliderCon.Value = data;
                                    ntCon.MaxValue = max;
                                    ntCon.Value = data;
                                    BrightNessContrastSetting.ContrastVal = data;
                                    Logger.LogLine(LogLevel.Info, "SliderCon Update UI:" + lbCont.Text + "->" + data.ToString());
                                    lbCont.Text = data.ToString();
                                    lbContPercent.SetValue(AutomationProperties.NameProperty, lbCont.Text + "%");
                                    SliderCon.ValueChanged += SliderCon_ValueChanged;
                                }
                            }));
                        });
                        thdrefcon.Start();
                    }
                }
            }
            else if ((int)target == (int)VcpTypes.VcpDynamicContrast)
            {
                //DCR on/off
                isDCR_ON = ((data & 1) == 1);
                // DCR state comes from bit 0 only, so data 5 means on and 4 means off.
                UpdateF2Setting();
            }
            else if ((int)target == (int)VcpTypes.VcpColorPreset)
            {
                // Checks the preset against the brightness rule, then, on monitors listing "F2",
                // requests dynamic contrast again so that the DCR state is reread.
                CheckColorpreset(hDDM.monitorInfos[targetMoID], data);
                //DCR on/off
                ((DispatcherObject)Application.Current).Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal, new Action(() =>
                    {
                        // This local hDDM, obtained from DDMHandler.GetInstance, hides the field
                        // of the same name inside the queued action.
                        DDMHandler hDDM = DDMHandler.GetInstance();
                        if (hDDM.monitorInfos[targetMoID].CapsDataMap.ContainsKey("F2"))
                        {
                            ClassMessageBroker.Publish_GetVcp(VcpTypes.VcpDynamicContrast, default, default, -1);//for DCR
                        }
                    }));
            }
            else if ((int)target == (int)VcpTypes.VcpHDRDynamicMetadataLibrary)
            {
                // Only a brightness refresh is published, and the data value is not used.
                ClassMessageBroker.Publish_RefreshBri(SendBriID);
            }
            else if (target == VcpTypes.VcpALS)
            {
                ((DispatcherObject)Application.Current).Dispatcher.BeginInvoke(
                DispatcherPriority.Normal, new Action(() =>
                {
                    // bDisplay is read when the queued action runs, not when the reply arrives.
                    tbHotkeyBri.IsEnabled = bDisplay;
                }));

                UpdateALS(data);
                // InitMatrix is rerun after each ALS reply, which refreshes the matrix switch and
                // panel.
                InitMatrix();
            }
            else if (target == VcpTypes.VcpALSnits)
            {
                UpdateNITs(data);

                //read special vcp after ALS nits is set because scaler needs time to update.
                ClassMessageBroker.Publish_GetVcp(VcpTypes.VcpBrightness, default, default, -1);
                // Each Sleep blocks the thread delivering this event, for about three seconds in
                // total across the four reads.
                System.Threading.Thread.Sleep(1000);
                ClassMessageBroker.Publish_GetVcp(VcpTypes.VcpBrightness, default, default, -1);
                System.Threading.Thread.Sleep(1000);
                ClassMessageBroker.Publish_GetVcp(VcpTypes.VcpBrightness, default, default, -1);
                System.Threading.Thread.Sleep(1000);
                ClassMessageBroker.Publish_GetVcp(VcpTypes.VcpBrightness, default, default, -1);
            }
        }
    }
}
