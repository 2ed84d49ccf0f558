/*
 * Handles the brightness/contrast page's input events and keeps its auto-brightness controls in
 * step with the monitor. The numeric boxes ntBri and ntCon mirror the sliders and accept only
 * integer text. One ALS value read from the monitor goes to UpdateALS, which splits it into flag
 * bits and hands it to helpers. Each helper posts its UI changes to the dispatcher and detaches
 * its own Toggled or SelectionChanged handler while it sets a control, so a refresh does not send
 * the value back to the monitor. IsDoMatrix and GetMonitorsForMatrixWithoutScheduleOn decide
 * whether a brightness/contrast change goes to several monitors in iSameModelId, and which ones.
 * SetAutoBrightness applies a toggle directly or asks for confirmation first, depending on the ALS
 * monitor count and primary-monitor sync.
 */
using DDM2._0_UX.UI.UIComponent;
using DDM2._0_UX.ViewPage;
using DorreTia;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using static DorreTia.Utility.ALSStructure;
using DDM2._0_UX.DorreTia.Utility;
using DDMExtension.Utility;
using DDM2._0_UX.DorreTia;
using ModernWpf.SampleApp.ControlPages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ModernWpf.Controls;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// Interaction logic for BrightnessContrastPage.xaml
    /// </summary>
    public partial class BrightnessContrastPage : UserControl
    {
        /// <summary>
        /// Focus moves to ntBri, after ShowNtBri is called, only while the brightness slider is
        /// enabled, so the user can type a value. If the slider is disabled, focus stays on the
        /// label.
        /// </summary>
        private void lbBriPercent_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (SliderBri.IsEnabled)
            {
                ShowNtBri();
                ntBri.Focus();
            }
        }

        /// <summary>
        /// The contrast counterpart of lbBriPercent_GotKeyboardFocus. It is gated on SliderCon and
        /// moves focus to ntCon.
        /// </summary>
        private void lbContPercent_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (SliderCon.IsEnabled)
            {
                ShowNtCon();
                ntCon.Focus();
            }
        }

        /// <summary>
        /// While sknbCon is visible, this keeps ntCon holding an integer. Text that does not parse
        /// is replaced by the slider's current value, and text that parses is pushed into the
        /// field's Value. Null or empty text is left untouched, so the user can clear the box while
        /// typing. For example, with the slider at 50, typing "5x" puts the box back to the
        /// slider's text.
        /// </summary>
        private void ntCon_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is NumericUpDownTextBox2)
            {
                // This local shadows the page's ntCon field. The code uses this.ntCon when it
                // means the field.
                NumericUpDownTextBox2 ntCon = sender as NumericUpDownTextBox2;
                if (sknbCon.Visibility == Visibility.Visible)
                {
                    if (ntCon.Text != null && ntCon.Text.Length != 0)
                    {
                        int result;
                        bool isNumeric = int.TryParse(ntCon.Text, out result);
                        if (!isNumeric)
                        {
                            // Assigning Text raises TextChanged again. That second pass parses the
                            // slider value instead of the rejected input.
                            ntCon.Text = SliderCon.Value.ToString();
                            Logger.LogLine(LogLevel.Info, "[ntCon_TextChanged] isNumeric:" + ntCon.Text);
                        }
                        else
                        {
                            // Convert.ToInt32 runs only after TryParse has succeeded on the same
                            // text, so it does not throw here.
                            this.ntCon.Value = Convert.ToInt32(ntCon.Text);
                            Logger.LogLine(LogLevel.Info, "[ntCon_TextChanged] setVal:" + this.ntCon.Value);
                        }

                    }
                }
            }

        }

        /// <summary>
        /// The brightness counterpart of ntCon_TextChanged. It only acts while sknbBRI is visible
        /// and falls back to SliderBri's value.
        /// </summary>
        private void ntBri_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is NumericUpDownTextBox2)
            {
                NumericUpDownTextBox2 ntBri = sender as NumericUpDownTextBox2;
                if (sknbBRI.Visibility == Visibility.Visible)
                {
                    if (ntBri.Text != null && ntBri.Text.Length != 0)
                    {
                        int result;
                        bool isNumeric = int.TryParse(ntBri.Text, out result);
                        if (!isNumeric)
                        {
                            ntBri.Text = SliderBri.Value.ToString();
                            Logger.LogLine(LogLevel.Info, "[ntBri_TextChanged] isNumeric:" + ntBri.Text);
                        }
                        else
                        {
                            this.ntBri.Value = Convert.ToInt32(ntBri.Text);
                            Logger.LogLine(LogLevel.Info, "[ntBri_TextChanged] setVal:" + this.ntBri.Value);
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Returns whether a brightness/contrast change should be applied to several monitors, and
        /// fills modelIDforMatrix with their IDs. With at most one ID in iSameModelId, it returns
        /// false with an empty list. Otherwise it branches on whether the monitor from
        /// GetMonitorInfo(int.MinValue) supports ALS and, if it does not, on whether that monitor's
        /// brightness/contrast schedule is enabled. An exception is logged, and the bMatrix value
        /// reached so far is returned.
        /// </summary>
        private bool IsDoMatrix(out List<int> modelIDforMatrix, bool isSetBriCon = false)
        {
            bool bMatrix = false;
            // The out list is created before any other step, so the early null-monitor return and
            // an early exception still hand the caller an empty list rather than null.
            modelIDforMatrix = new List<int>();

            try
            {
                if (iSameModelId.Count > 1)
                {
                    MonitorInfo nowMo = DDMExtension.Utility.MISCEX.GetMonitorInfo(int.MinValue);
                    if (nowMo == null)
                        return false;

                    if (!MISCLibrary.IsALSSupport(nowMo)) //非ALS機種
                    {
                        var tempBvrICT = DDMMonitorSettings.getBriConSchedule(nowMo.name, nowMo.ServiceTag);
                        if (tempBvrICT?.IsEnabled ?? false)
                        {
                            // With the schedule on, the result follows scheduleProperty.IsSync and
                            // the monitor's IsBriConSyncEnabled, where a null setting counts as
                            // true. MatrixSwitch and isSetBriCon are not consulted in this branch.
                            bMatrix = (scheduleProperty?.IsSync ?? false) && nowMo.IsBriConSyncEnabled.GetValueOrDefault(true); 
                            List<string> modelList = new List<string>();

                            if (bMatrix)
                            {
                                // First keeps only IDs whose monitors do not support ALS.
                                modelIDforMatrix = iSameModelId.FindAll(x => !MISCLibrary.IsALSSupport(DDMExtension.Utility.MISCEX.GetMonitorInfo(x)));

                                // The schedule filter runs only when more than one non-ALS ID
                                // remains. A single remaining ID is kept without the check, and
                                // modelList then stays empty in the log line.
                                if (modelIDforMatrix.Count > 1)
                                {
                                    List<int> modelIDforMatrixFilter = new List<int>();
                                    foreach (int index in modelIDforMatrix)
                                    {
                                        MonitorInfo mo = DDMExtension.Utility.MISCEX.GetMonitorInfo(index);
                                        var tempBvrIT = DDMMonitorSettings.getBriConSchedule(mo.name, mo.ServiceTag);
                                        if (tempBvrIT?.IsEnabled ?? false)
                                        {
                                            modelIDforMatrixFilter.Add(index);
                                            modelList.Add(mo.name + "_" + mo.ServiceTag);
                                        }
                                    }
                                    modelIDforMatrix = modelIDforMatrixFilter;
                                }
                            }
                            Logger.LogLine(LogLevel.Info, $"IsDoMatrix() : Current monitor {nowMo.name}_{nowMo.ServiceTag} is non-ALS. Schedule is on, Schedule.IsSync={scheduleProperty?.IsSync.ToString() ?? "INVALID"}, Monitors for Matrix = {string.Join(",", modelList.ToArray())}");
                        }
                        else //非ALS & Schedule關閉
                        {
                            // With the schedule off, MatrixSwitch must be both on and enabled.
                            // When isSetBriCon is true, IsBriConSyncEnabled must also hold, with
                            // null counting as true. For example, if the switch is on and enabled
                            // but IsBriConSyncEnabled is false, the result is false only when
                            // isSetBriCon is true.
                            bMatrix = MatrixSwitch.IsOn && MatrixSwitch.IsEnabled;
                            if (isSetBriCon) bMatrix = bMatrix && nowMo.IsBriConSyncEnabled.GetValueOrDefault(true);
                            List<string> modelList = new List<string>();
                            if (bMatrix)
                            {
                                modelIDforMatrix = this.GetMonitorsForMatrixWithoutScheduleOn(ref modelList);
                            }
                            Logger.LogLine(LogLevel.Info, $"IsDoMatrix() : Current monitor {nowMo.name}_{nowMo.ServiceTag} is non-ALS. Schedule is off, bMatrix={bMatrix}, isSetBriCon={isSetBriCon}, Monitors for Matrix = {string.Join(",", modelList.ToArray())}");
                        }
                    }
                    else //ALS機種
                    {
                        bMatrix = MatrixSwitch.IsOn && MatrixSwitch.IsEnabled;
                        // The list starts as iSameModelId itself, not a copy, and is returned that
                        // way when bMatrix is false. When bMatrix is true, it is replaced by the
                        // filtered list.
                        modelIDforMatrix = iSameModelId;
                        List<string> modelList = new List<string>();
                        if (bMatrix)
                        {
                            modelIDforMatrix = this.GetMonitorsForMatrixWithoutScheduleOn(ref modelList);
                        }
                        Logger.LogLine(LogLevel.Info, $"IsDoMatrix(), bMatrix: {bMatrix} ==> MatrixSwitch.IsOn {MatrixSwitch.IsOn}, iSameModelId.Count {iSameModelId.Count}, MatrixSwitch.IsEnabled {MatrixSwitch.IsEnabled}, Monitors for Matrix = {string.Join(",", modelList.ToArray())}");
                    }
                }
                else
                {
                    Logger.LogLine(LogLevel.Info, "IsDoMatrix() : bMatrix=" + bMatrix + " ==> iSameModelId.Count = " + iSameModelId.Count);
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[IsDoMatrix]" + ex.ToString());
            }

            return bMatrix;
        }
        /// <summary>
        /// Returns the IDs from iSameModelId minus each non-ALS monitor whose brightness/contrast
        /// schedule is enabled. ALS monitors are always kept. Each kept monitor's "name_ServiceTag"
        /// is appended to modelList, which the shown callers only log. For example, IDs [1,2,3]
        /// where 2 is non-ALS with its schedule on give [1,3].
        /// </summary>
        private List<int> GetMonitorsForMatrixWithoutScheduleOn(ref List<string> modelList)
        {
            // Removal is done on a copy because removing from the list being enumerated inside
            // foreach would throw InvalidOperationException.
            List<int> monitorIDs = new List<int>(this.iSameModelId);
            foreach (int index in this.iSameModelId)
            {
                MonitorInfo mo = DDMExtension.Utility.MISCEX.GetMonitorInfo(index);
                if (!MISCLibrary.IsALSSupport(mo))
                {
                    var tempBvrTm = DDMMonitorSettings.getBriConSchedule(mo.name, mo.ServiceTag);
                    if (tempBvrTm?.IsEnabled ?? false)
                        monitorIDs.Remove(index);
                    else
                        modelList.Add(mo.name + "_" + mo.ServiceTag);

                }//非ALS機種
                else
                    modelList.Add(mo.name + "_" + mo.ServiceTag);
            }
            return monitorIDs;
        }

        /// <summary>
        /// Without a current monitor the method returns before marking the event handled. Only
        /// cbAutoBrightnessRange is acted on. Its SelectedValue is cast straight to
        /// AutoBrightnessRange, so the combo's values must be of that enum.
        /// </summary>
        private void cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
            MonitorInfo nowMo = DDMExtension.Utility.MISCEX.GetMonitorInfo(int.MinValue);
            if (nowMo == null) return;

            // Marking the event handled stops this routed SelectionChanged from bubbling to
            // ancestor SelectionChanged handlers.
            e.Handled = true;

            if (sender is ComboBox)
            {
                ComboBox cb = sender as ComboBox;
                switch (cb.Name)
                {
                    case "cbAutoBrightnessRange":
                        AutoBrightnessRange ABRange = (AutoBrightnessRange)cb.SelectedValue;
                        SetAutoBrightnessRange(nowMo, ABRange);
                        break;                 
                }
            }            
        }

        /// <summary>
        /// Enter opens or closes the drop-down. Focus is then put back on the combo box so further
        /// keys reach it.
        /// </summary>
        private void cb_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && sender is ComboBox)
            {
                ComboBox cb = sender as ComboBox;
                cb.IsDropDownOpen = !cb.IsDropDownOpen;
                cb.Focus();
            }
        }

        /// <summary>
        /// Dispatches on the switch's Name. IsOn is already the new state when Toggled fires. Names
        /// not listed are ignored. Only the primary-monitor switch shows the wait dialog before it
        /// calls MISCEX; the auto-brightness path shows its own dialog inside SetAutoBrightness.
        /// </summary>
        private void ts_Toggled(object sender, RoutedEventArgs e)
        {
            if (sender != null && sender is ToggleSwitch)
            {
                ToggleSwitch ts = sender as ToggleSwitch;
                bool isOn = ts.IsOn;

                MonitorInfo nowMo = DDMExtension.Utility.MISCEX.GetMonitorInfo(int.MinValue);
                switch (ts.Name)
                {
                    case "tsAutoBrightness":
                        this.SetAutoBrightness(nowMo, isOn);
                        break;                    
                    case "tsAutoColorTemperature":                        
                        this.SetAutoColorTemperature(nowMo, isOn);
                        break;
                    case "tsPrimaryMonitorForSync":
                        progressRingDialog?.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 0, FormHandler.GetInstance()?.GetCurrentShowWindow());
                        DDMExtension.Utility.MISCEX.SetPrimaryMonitorForSync(nowMo, isOn);
                        break;
                }
            }
        }

        /// <summary>
        /// Fans one ALS value out to every helper. Each helper posts to the dispatcher at Normal
        /// priority, so their UI updates run in this call order.
        /// </summary>
        private void UpdateALS(int als)
        {
            this.UpdateAutoBrightness(als);
            this.UpdateAutoBrightnessRange(als);
            this.UpdateBrightnessLevel(als);
            this.UpdateAutoColorTemperature(als);
            this.UpdatePrimaryMonitorForSync(als);
        }

        private void UpdateAutoBrightness(int als)
        {
            // Bit value 2 is read as AutoBrightness and 16 as AutoColorTemperature. The matrix
            // panel is enabled only when no monitor is primary for sync, both flags are off, and
            // the schedule-off non-ALS count plus the GetNonALSOnMonitors count is at least 2. For
            // example, 1 + 1 enables it, and 1 + 0 does not.
            bool AutoBrightness = (als & 2) > 0 ? true : false;
            bool AutoColorTemperature = (als & 16) > 0 ? true : false;
            bool isPrimaryMonitorForSync = MISCLibrary.IsAnyPrimaryMonitorForSync();

            int isAlsCount = MISCLibrary.GetALSSupportMonitors(DDMExtension.Utility.MISCEX.GetMonitorInfos()).Count;
            int isNonAlsCount = MISCLibrary.GetNonALSSupportAndScheduleOffMonitors(DDMExtension.Utility.MISCEX.GetMonitorInfos()).Count;
            int isALsOnCount = MISCLibrary.GetNonALSOnMonitors(DDMExtension.Utility.MISCEX.GetMonitorInfos()).Count;

            bool EnableDisplayMatrix = false;
            if (!isPrimaryMonitorForSync)
            {
                if (!AutoBrightness && !AutoColorTemperature)
                {
                    if ((isNonAlsCount + isALsOnCount) >= 2)
                    {
                        EnableDisplayMatrix = true;
                    }
                }
            }
                      

            // Posting to Application.Current.Dispatcher lets this run when called off the UI
            // thread. Removing ts_Toggled around the IsOn assignment keeps the refresh from
            // calling SetAutoBrightness.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                tsAutoBrightness.Toggled -= new RoutedEventHandler(ts_Toggled);
                tsAutoBrightness.IsOn = AutoBrightness;
                lblAutoBrightnessRange.IsEnabled = cbAutoBrightnessRange.IsEnabled = AutoBrightness;
                tsAutoBrightness.Toggled += new RoutedEventHandler(ts_Toggled);
                lblAutoBrightnessRange.IsEnabled = cbAutoBrightnessRange.IsEnabled = AutoBrightness;
                stkmatrix.IsEnabled = EnableDisplayMatrix;
                UpdateHotkeyEnable();
            }));
        }

        /// <summary>
        /// Logs the value, then posts the tbNITs text update to the UI thread.
        /// </summary>
        private void UpdateNITs(int NITs)
        {
            Logger.LogLine(LogLevel.Info, $"{this.GetType().Name} {MethodBase.GetCurrentMethod().Name} NITs = {NITs}");

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                tbNITs.Text = $"NITs = {NITs.ToString()}";
            }));
        }

        private void UpdateAutoBrightnessRange(int als)
        {
            bool isEnable = ((als & 2) > 0) ? true : false;
            // The mask -65344 (0xFFFF00C0) keeps bits 6–7 and bits 16 and up, and the shift moves
            // them down by 6. For example, als = 130 (128 + 2) gives 128 >> 6 = 2 as the range,
            // with auto brightness enabled.
            AutoBrightnessRange level = (AutoBrightnessRange)((als & -65344) >> 6);            

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                lblAutoBrightnessRange.IsEnabled =  cbAutoBrightnessRange.IsEnabled = isEnable;
                // Detaching cb_SelectionChanged keeps SetAutoBrightnessRange from writing back the
                // level that was just read.
                cbAutoBrightnessRange.SelectionChanged -= new SelectionChangedEventHandler(cb_SelectionChanged);
                cbAutoBrightnessRange.SelectedValue = level;
                cbAutoBrightnessRange.SelectionChanged += new SelectionChangedEventHandler(cb_SelectionChanged);
            }));
        }

        private void UpdateBrightnessLevel(int als)
        {
            // The brightness-level grid is shown only while the auto-brightness bit (2) is set.
            // The level text below is refreshed whether or not the grid is shown.
            Visibility visibility = (als & 2) > 0 ? Visibility.Visible : Visibility.Collapsed;

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                gridBrightnessLevel.Visibility = visibility;
            }));

            this.UpdateBrightnessLevel();
        }
        /// <summary>
        /// Reads the current brightness VCP value on the calling thread and posts only the text
        /// assignment. A negative value shows "Unknow". For example, 75 becomes the localized label
        /// followed by ":75%". With no current monitor, the text is left unchanged.
        /// </summary>
        private void UpdateBrightnessLevel()
        {
            MonitorInfo nowMo = DDMExtension.Utility.MISCEX.GetMonitorInfo(int.MinValue);
            if (nowMo != null)
            {
                string val = "Unknow";
                int brightnessLevel = nowMo.vcpValues.GetVCPValue(VcpTypes.BRIGHTNESS).Now;

                if (brightnessLevel >= 0)
                {
                    string levelStr = DDMExtension.Utility.MISCEX.getLocalizationStr("BrightnessLevel");
                    val = $"{levelStr}:{brightnessLevel}%";
                }

                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    tbBrightnessLevel.Text = val;
                }));
            }
        }

        /// <summary>
        /// Records the selected tab index in FormHandler.curSubPage unless bSwitchPage is set. If
        /// tabBC is selected while SelectedIndex is not 0, brightness/contrast values are refreshed
        /// through the message broker. Leaving tabSch for tabBC runs the schedule tick job for
        /// nowShowedMo's "name_ServiceTag". Any exception, such as a removed item that is not a
        /// TabItem, is logged rather than rethrown.
        /// </summary>
        private void tab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Set first so the selection change does not bubble to ancestor handlers, even if
                // a later step throws.
                e.Handled = true;
                if (!(FormHandler.GetInstance().bSwitchPage)) FormHandler.GetInstance().curSubPage = tabControl.SelectedIndex;

                if (sender != null && sender is TabControl)
                {
                    TabControl tc = sender as TabControl;
                    if (tc != null)
                    {

                        if (tabBC.IsSelected
                            && tabControl.SelectedIndex != 0)
                        {
                            ClassMessageBroker.Publish_RefreshBriConsVal();
                        }

                        if (tabBC.IsSelected) // for Schedule sync
                        {
                            if (e.RemovedItems.Count > 0)
                            {
                                if (((TabItem)e.RemovedItems[0]).Name.Equals("tabSch")) // Schedule->Manual
                                {
                                    Logger.LogLine(LogLevel.Info, "[" + "SchBC" + "] " + "tab_SelectionChanged() : change tab from Schedule to Manual");

                                    SchSettingChangeTimer_TickJob(nowShowedMo.name + "_" + nowShowedMo.ServiceTag);
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[tab_SelectionChanged]" + ex.ToString());
            }
        }

        private void UpdateAutoColorTemperature(int als)
        {
            // Uses the same flags and matrix rule as UpdateAutoBrightness. It also reapplies the
            // range controls' enabled state from bit 2, so they agree whichever helper's posted
            // work runs last.
            bool AutoBrightness = (als & 2) > 0 ? true : false;
            bool AutoColorTemperature = (als & 16) > 0 ? true : false;
            bool isPrimaryMonitorForSync = MISCLibrary.IsAnyPrimaryMonitorForSync();

            int isAlsCount = MISCLibrary.GetALSSupportMonitors(DDMExtension.Utility.MISCEX.GetMonitorInfos()).Count;
            int isNonAlsCount = MISCLibrary.GetNonALSSupportAndScheduleOffMonitors(DDMExtension.Utility.MISCEX.GetMonitorInfos()).Count;
            int isALsOnCount = MISCLibrary.GetNonALSOnMonitors(DDMExtension.Utility.MISCEX.GetMonitorInfos()).Count;

            bool EnableDisplayMatrix = false;
            if (!isPrimaryMonitorForSync)
            {
                if (!AutoBrightness && !AutoColorTemperature)
                {
                    if ((isNonAlsCount + isALsOnCount) >= 2)
                    {
                        EnableDisplayMatrix = true;
                    }
                }
            }

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                // The handler is detached while IsOn is set so that SetAutoColorTemperature is not
                // called for a refresh.
                tsAutoColorTemperature.Toggled -= new RoutedEventHandler(ts_Toggled);
                tsAutoColorTemperature.IsOn = AutoColorTemperature;
                tsAutoColorTemperature.Toggled += new RoutedEventHandler(ts_Toggled);
                lblAutoBrightnessRange.IsEnabled = cbAutoBrightnessRange.IsEnabled = AutoBrightness;
                stkmatrix.IsEnabled = EnableDisplayMatrix;
                UpdateHotkeyEnable();
            }));
        }


        private void UpdatePrimaryMonitorForSync(int als)
        {
            bool AutoBrightness = (als & 2) > 0 ? true : false;
            bool AutoColorTemperature = (als & 16) > 0 ? true : false;
            // Bit value 32 sets the primary-sync toggle. The switch and its label are enabled only
            // while this value has the auto-brightness or auto-color-temperature bit set. The
            // matrix panel still depends on IsAnyPrimaryMonitorForSync across all monitors.
            bool PrimaryMonitorForSync = (als & 32) > 0 ? true : false;

            bool isPrimaryMonitorForSync = MISCLibrary.IsAnyPrimaryMonitorForSync();

            int isAlsCount = MISCLibrary.GetALSSupportMonitors(DDMExtension.Utility.MISCEX.GetMonitorInfos()).Count;
            int isNonAlsCount = MISCLibrary.GetNonALSSupportAndScheduleOffMonitors(DDMExtension.Utility.MISCEX.GetMonitorInfos()).Count;
            int isALsOnCount = MISCLibrary.GetNonALSOnMonitors(DDMExtension.Utility.MISCEX.GetMonitorInfos()).Count;

            bool EnableDisplayMatrix = false;
            if (!isPrimaryMonitorForSync)
            {
                if (!AutoBrightness && !AutoColorTemperature)
                {
                    if ((isNonAlsCount + isALsOnCount) >= 2)
                    {
                        EnableDisplayMatrix = true;
                    }
                }
            }

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                tsPrimaryMonitorForSync.Toggled -= new RoutedEventHandler(ts_Toggled);
                tsPrimaryMonitorForSync.IsOn = PrimaryMonitorForSync;
                lblPrimaryMonitorForSync.IsEnabled = tsPrimaryMonitorForSync.IsEnabled = AutoBrightness || AutoColorTemperature;
                tsPrimaryMonitorForSync.Toggled += new RoutedEventHandler(ts_Toggled);
                lblAutoBrightnessRange.IsEnabled = cbAutoBrightnessRange.IsEnabled = AutoBrightness;
                stkmatrix.IsEnabled = EnableDisplayMatrix;
                UpdateHotkeyEnable();
            }));
        }





        /// <summary>
        /// Enables tbHotkeyBri unless the controller's current monitor supports ALS, has auto
        /// brightness on, and has no key above 0 in hot keys 15 to 18. The result is kept in the
        /// bDisplay field. The try block only covers posting the delegate, so an exception inside
        /// it surfaces on the dispatcher rather than being logged here.
        /// </summary>
        public void UpdateHotkeyEnable()
        {
            try
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    ClassMonitorControllerBase tempCMCBase = ClassMonitorControllerBase.GetInstance();
                    bool flag = false;
                    if (tempCMCBase != null)
                    {
                        var monitorInfo = tempCMCBase.GetCurrMonitorInfo();

                        if (monitorInfo != null)
                        {
                            if (monitorInfo != null && MISCLibrary.IsALSSupport(monitorInfo))
                            {//ALS的機種要看AutoBrightness
                                if (MISCLibrary.GetAutoBrightness(monitorInfo))
                                {
                                    flag = true;
                                }
                            }
                        }
                    }
                    bDisplay = true;
                    if (flag)
                    {
                        HotkeyWinform hw = new HotkeyWinform();
                        // The lookups are checked in order, and the first one with key > 0 stops
                        // the chain. For example, if 15 is unset and 16 is set, bDisplay stays
                        // true.
                        hw.setHotkeyBykeyList(DDMUserSettings.getHotKey(15));
                        if (hw.key <= 0)
                        {
                            hw.setHotkeyBykeyList(DDMUserSettings.getHotKey(16));
                            if (hw.key <= 0)
                            {
                                hw.setHotkeyBykeyList(DDMUserSettings.getHotKey(17));
                                if (hw.key <= 0)
                                {
                                    hw.setHotkeyBykeyList(DDMUserSettings.getHotKey(18));
                                    if (hw.key <= 0)
                                    {
                                        bDisplay = false;
                                    }
                                }
                            }
                        }
                    }

                    tbHotkeyBri.IsEnabled = bDisplay;
                }));
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[UpdateHotkeyEnable]" + ex.ToString());
            }

        }

        /// <summary>
        /// Swallows copy, paste, delete and cut commands on the element it is attached to, so
        /// values reach the numeric boxes only by typing, where TextChanged validates them.
        /// </summary>
        private void ntPreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Copy ||
                e.Command == ApplicationCommands.Paste ||
                e.Command == ApplicationCommands.Delete ||
                e.Command == ApplicationCommands.Cut
                )
            {
                e.Handled = true;
            }
        }

        

        /// <summary>
        /// Has three outcomes. With at most one ALS monitor, or with sync off, the change is
        /// applied with the monitor's own primary flag. With sync on and this monitor primary, it
        /// is applied with true. With sync on and this monitor not primary, the user is asked
        /// first. Being async void, exceptions are caught only inside the confirmation path.
        /// </summary>
        private async void SetAutoBrightness(MonitorInfo info, bool isOn)
        {
            bool AutoBrightness = MISCLibrary.GetAutoBrightness(info);
            bool AutoColorTemperature = MISCLibrary.GetAutoColorTemperature(info);
            bool IsPrimaryMonitorForSync = MISCLibrary.IsPrimaryMonitorForSync(info);
            bool IsAnyPrimaryMonitorForSync = MISCLibrary.IsAnyPrimaryMonitorForSyncForUI();
            int AlsMonitorCount = MISCLibrary.GetALSSupportMonitors(DDMExtension.Utility.MISCEX.GetMonitorInfos()).Count;

            // For example, an AlsMonitorCount of 0 or 1 takes this branch without looking at any
            // sync state.
            if (AlsMonitorCount <= 1)//單顯
            {
                progressRingDialog?.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 0, FormHandler.GetInstance()?.GetCurrentShowWindow());
                DDMExtension.Utility.MISCEX.SetAutoBrightness(info, isOn, IsPrimaryMonitorForSync); //單台螢幕直接執行
            }
            else//多顯
            {
                if (IsAnyPrimaryMonitorForSync)//Sync開啟
                {
                    if (IsPrimaryMonitorForSync)//對主螢幕做設定，執行
                    {
                        progressRingDialog?.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 0, FormHandler.GetInstance()?.GetCurrentShowWindow());
                        DDMExtension.Utility.MISCEX.SetAutoBrightness(info, isOn, true); 
                    }
                    else//非主螢幕，先 Messagebox 問使用者，OK後 再做執行 ; Cancel則恢復toggle
                    {
                        try
                        {
                            var cd = new CustomDialog();
                            // Awaiting the posted setup ensures the dialog is configured and
                            // ALSfunc is cleared before ShowAsync runs. SetDefault(0) makes Cancel
                            // the default button.
                            await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                            {
                                BriEnalbeStatus.ALSfunc = false;
                                UpdateBriEnableStatus();
                                MISC.ClosePreviousPopup(null);

                                cd.Owner = FormHandler.GetInstance()?.GetCurrentShowWindow();
                                cd.SetContent(LanguageLibrary.FindResourceString("ThisIsNotYourPrimaryMonitor"));
                                cd.SetButton(0, LanguageLibrary.FindResourceString("Cancel"));
                                cd.SetButton(1, LanguageLibrary.FindResourceString("OK"));
                                cd.SetDefault(0);
                                cd.Parent?.SetValue(ContentPresenter.ContentProperty, null);
                            }));
                            Logger.LogLine(LogLevel.Error, "[BriPage.SetAutoBrightness] ThisIsNotYourPrimaryMonitor ShowAsync");

                            await cd.ShowAsync();
                            int result = cd.actionIndex;
                            // Index 1 is the OK button set above. Any other index is treated as
                            // cancel.
                            if (result == 1)
                            {
                                progressRingDialog?.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 0, FormHandler.GetInstance()?.GetCurrentShowWindow());
                                DDMExtension.Utility.MISCEX.SetAutoBrightness(info, isOn, true);
                            }
                            else
                            {
                                // On cancel, the toggle is restored from the monitor's current ALS
                                // value. A negative value leaves the toggle as it is.
                                int ALS = info.vcpValues.GetVCPValue(VcpTypes.VCP_AMBIENT_LIGHT_SENSOR).Now;
                                if (ALS >= 0) this.UpdateAutoBrightness(ALS);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.LogLine(LogLevel.Error, "[SetAutoBrightness]" + ex.ToString());
                        }
                        // Runs after the try/catch, so ALSfunc is turned back on after OK, cancel
                        // or an exception. The call is posted without being awaited.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                        {
                            BriEnalbeStatus.ALSfunc = true;
                            UpdateBriEnableStatus();
                        }));
                    }
                }
                else
                {
                    // With sync off, each monitor is set independently, passing its own primary
                    // flag.
                    progressRingDialog?.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 0, FormHandler.GetInstance()?.GetCurrentShowWindow());
                    DDMExtension.Utility.MISCEX.SetAutoBrightness(info, isOn, IsPrimaryMonitorForSync); 
                }//Sync關閉，執行
            }
        }
    }
}
