/*
 * Runs the schedule section and the automatic ambient-light options of the brightness/contrast
 * page. SetAutoColorTemperature and SetAutoBrightnessRange look at how many ALS-capable monitors
 * exist and which monitor is the sync primary. From that they either apply the change at once or
 * ask the user to confirm first. InitSchedule loads the stored two-profile schedule of the current
 * monitor into scheduleProperty and scheduleUISetting. The slider, wheel and numeric text box
 * handlers share that state: slider moves push values onto stacks and restart timers, so
 * SchBriConChangeTimer_Tick sends only the newest value once input pauses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DDM2._0_UX.UI.UIComponent;
using DorreTia;
using DorreTia.Monitor;
using DorreTia.Utility;
using DDMExtension.Utility;
using ModernWpf.Controls;
using static DorreTia.Monitor.ClassMonitorControllerBase;
using static DorreTia.Utility.MISCLibrary;
using static DDMExtension.Utility.MISCEX;
using System.Threading;

namespace DDM2._0_UX.ViewPage
{
    public partial class BrightnessContrastPage : UserControl
    {
        #region Schedule
        #region SetAutoColorTemperature / SetAutoBrightnessRange
        /// <summary>
        /// Applies the auto color temperature switch and picks the sync flag passed to
        /// MISCEX.SetAutoColorTemperature. With at most one ALS monitor, or with no sync primary
        /// anywhere, it applies at once with this monitor's own primary flag. If a primary exists
        /// and this monitor is it, it applies with true. Otherwise the user is asked: OK applies
        /// with true, Cancel only refreshes the UI. Being async void, it cannot be awaited by the
        /// caller, so the dialog branch catches and logs its own exceptions.
        /// </summary>
        private async void SetAutoColorTemperature(MonitorInfo info, bool isOn)
        {
            bool AutoBrightness = MISCLibrary.GetAutoBrightness(info);
            bool AutoColorTemperature = MISCLibrary.GetAutoColorTemperature(info);
            bool IsPrimaryMonitorForSync = MISCLibrary.IsPrimaryMonitorForSync(info);
            bool IsAnyPrimaryMonitorForSync = MISCLibrary.IsAnyPrimaryMonitorForSyncForUI();
            // Counts monitors that report ambient-light sensor support. The primary-monitor
            // question only matters above one. For example, a count of 0 or 1 skips the dialog and
            // applies directly.
            int AlsMonitorCount = MISCLibrary.GetALSSupportMonitors(MISCEX.GetMonitorInfos()).Count;
            if (AlsMonitorCount <= 1)
            {
                progressRingDialog?.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 0, FormHandler.GetInstance()?.GetCurrentShowWindow());
                MISCEX.SetAutoColorTemperature(info, isOn, IsPrimaryMonitorForSync);
                return;
            }
            // A sync primary exists somewhere, so only that monitor may change the setting without
            // confirmation.
            if (IsAnyPrimaryMonitorForSync)
            {
                if (IsPrimaryMonitorForSync)
                {
                    progressRingDialog?.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 0, FormHandler.GetInstance()?.GetCurrentShowWindow());
                    MISCEX.SetAutoColorTemperature(info, isOn, true);
                    return;
                }
                // Non-primary monitor. ALS controls are turned off while the dialog is up and
                // turned back on after this try/catch, whatever the answer, and also after a
                // caught exception.
                try
                {
                    CustomDialog cd = new CustomDialog();
                    // The dialog is built on the UI dispatcher, and the call is awaited so the
                    // setup is complete before ShowAsync. Any earlier popup is closed first, and
                    // cd is detached from a previous parent's content.
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        BriEnalbeStatus.ALSfunc = false;
                        UpdateBriEnableStatus();
                        DorreTia.Utility.MISC.ClosePreviousPopup(null);
                        cd.Owner = FormHandler.GetInstance()?.GetCurrentShowWindow();
                        cd.SetContent(LanguageLibrary.FindResourceString("ThisIsNotYourPrimaryMonitor"));
                        cd.SetButton(0, LanguageLibrary.FindResourceString("Cancel"));
                        cd.SetButton(1, LanguageLibrary.FindResourceString("OK"));
                        cd.SetDefault(0);
                        cd.Parent?.SetValue(ContentPresenter.ContentProperty, null);
                    }));
                    Logger.LogLine(LogLevel.Error, "[BriPage.SetAutoColorTemperature] ThisIsNotYourPrimaryMonitor ShowAsync");
                    await cd.ShowAsync();
                    // Index 1 is the OK button set above. Every other value, including the default
                    // Cancel at index 0, takes the refresh path.
                    int actionIndex = cd.actionIndex;
                    if (actionIndex == 1)
                    {
                        progressRingDialog?.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 0, FormHandler.GetInstance()?.GetCurrentShowWindow());
                        // Confirming applies with sync true, exactly as when this monitor is
                        // itself the primary.
                        MISCEX.SetAutoColorTemperature(info, isOn, true);
                    }
                    else
                    {
                        // On cancel the UI is refreshed from the monitor's current
                        // ambient-brightness VCP value. A negative value leaves the UI as it is.
                        int ALS = info.vcpValues.GetVCPValue(VcpTypes.AmbientBrightness).Now;
                        if (ALS >= 0)
                            UpdateAutoColorTemperature(ALS);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogLine(LogLevel.Error, "[SetAutoColorTemperature]" + ex.ToString());
                }
                // Runs after either answer and after a caught exception, so ALSfunc is always
                // restored here. The call is not awaited, so the method can finish before the UI
                // shows the controls enabled again.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    BriEnalbeStatus.ALSfunc = true;
                    UpdateBriEnableStatus();
                }));
            }
            else
            {
                // No sync primary is defined, so the monitor's own primary flag is passed through
                // unchanged.
                progressRingDialog?.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 0, FormHandler.GetInstance()?.GetCurrentShowWindow());
                MISCEX.SetAutoColorTemperature(info, isOn, IsPrimaryMonitorForSync);
                return;
            }
        }
        /// <summary>
        /// Follows the same decision path as SetAutoColorTemperature: a single ALS monitor or no
        /// primary applies at once, the primary applies with true, and any other monitor asks
        /// first. Here the chosen AutoBrightnessRange level is sent through
        /// MISCEX.SetAutoBrightnessRange.
        /// </summary>
        private async void SetAutoBrightnessRange(MonitorInfo info, ALSStructure.AutoBrightnessRange level)
        {
            bool AutoBrightness = MISCLibrary.GetAutoBrightness(info);
            bool AutoColorTemperature = MISCLibrary.GetAutoColorTemperature(info);
            bool IsPrimaryMonitorForSync = MISCLibrary.IsPrimaryMonitorForSync(info);
            bool IsAnyPrimaryMonitorForSync = MISCLibrary.IsAnyPrimaryMonitorForSyncForUI();
            int AlsMonitorCount = MISCLibrary.GetALSSupportMonitors(MISCEX.GetMonitorInfos()).Count;
            if (AlsMonitorCount <= 1)
            {
                progressRingDialog?.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 0, FormHandler.GetInstance()?.GetCurrentShowWindow());
                MISCEX.SetAutoBrightnessRange(info, level, IsPrimaryMonitorForSync);
                return;
            }
            if (IsAnyPrimaryMonitorForSync)
            {
                if (IsPrimaryMonitorForSync)
                {
                    progressRingDialog?.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 0, FormHandler.GetInstance()?.GetCurrentShowWindow());
                    MISCEX.SetAutoBrightnessRange(info, level, true);
                    return;
                }
                try
                {
                    CustomDialog cd = new CustomDialog();
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        BriEnalbeStatus.ALSfunc = false;
                        UpdateBriEnableStatus();
                        DorreTia.Utility.MISC.ClosePreviousPopup(null);
                        cd.Owner = FormHandler.GetInstance()?.GetCurrentShowWindow();
                        cd.SetContent(LanguageLibrary.FindResourceString("ThisIsNotYourPrimaryMonitor"));
                        cd.SetButton(0, LanguageLibrary.FindResourceString("Cancel"));
                        cd.SetButton(1, LanguageLibrary.FindResourceString("OK"));
                        cd.SetDefault(0);
                        cd.Parent?.SetValue(ContentPresenter.ContentProperty, null);
                    }));
                    Logger.LogLine(LogLevel.Error, "[BriPage.SetAutoBrightnessRange] ThisIsNotYourPrimaryMonitor ShowAsync");
                    await cd.ShowAsync();
                    int actionIndex = cd.actionIndex;
                    if (actionIndex == 1)
                    {
                        progressRingDialog?.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 0, FormHandler.GetInstance()?.GetCurrentShowWindow());
                        MISCEX.SetAutoBrightnessRange(info, level, true);
                    }
                    else
                    {
                        // On cancel the range display is refreshed from the monitor's
                        // ambient-brightness VCP value. Only a value above zero is applied, so 0
                        // or a negative reading leaves the display as it is.
                        int ALS = info.vcpValues.GetVCPValue(VcpTypes.AmbientBrightness).Now;
                        if (ALS > 0)
                            UpdateAutoBrightnessRange(ALS);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogLine(LogLevel.Error, "[SetAutoBrightnessRange]" + ex.ToString());
                }
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    BriEnalbeStatus.ALSfunc = true;
                    UpdateBriEnableStatus();
                }));
            }
            else
            {
                progressRingDialog?.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 0, FormHandler.GetInstance()?.GetCurrentShowWindow());
                MISCEX.SetAutoBrightnessRange(info, level, IsPrimaryMonitorForSync);
                return;
            }
        }
        #endregion
        #region InitSchedule
        /// <summary>
        /// Builds the schedule view state for the monitor at CurrentMonitorIdx from its stored
        /// BriConSchedule. A missing piece returns early and keeps any earlier scheduleProperty: no
        /// selected monitor, an empty monitor list, a null entry or no stored schedule. Exceptions
        /// are logged and swallowed, for example a profile time not in "hh:mm tt" form.
        /// </summary>
        private void InitSchedule()
        {
            try
            {
                int moIdx;
                // -1 means no monitor is selected. If GetInstance() returns null, casting the null
                // int? to int throws, and the catch below logs it.
                if ((moIdx = (int)ClassMonitorControllerBase.GetInstance()?.CurrentMonitorIdx!) == -1)
                    return;
                MonitorInfo[] hMonitorInfos = ClassMonitorControllerBase.GetInstance()?.MonitorInfos;
                // The | operator evaluates both sides. With a null array the lifted length
                // comparison yields false, so the null test alone triggers the return. An empty
                // array returns as well.
                if (hMonitorInfos == null | hMonitorInfos?.Length <= 0)
                {
                    Logger.LogLine(LogLevel.Debug, "BCSch InitSchedule() unfinish: MonitorInfos is null or MonitorInfos.Length <= 0");
                    return;
                }
                // An index past the end of the array throws IndexOutOfRangeException, which the
                // catch below logs.
                MonitorInfo selectedMonitor = hMonitorInfos?[moIdx];
                if (selectedMonitor == null)
                    return;
                string serviceTag = new EDIDParser().GetServiceTag(selectedMonitor.edid);
                // The stored schedule is looked up by monitor name together with the service tag
                // read from the EDID.
                BriConSchedule briConSchedule = DDMMonitorSettings.getBriConSchedule(selectedMonitor.name, serviceTag);
                if (briConSchedule == null)
                {
                    Logger.LogLine(LogLevel.Debug, "BCSch InitSchedule() unfinish: getBriConSchedule() is null.");
                    return;
                }

                BriConProfile p1 = briConSchedule.Profile1;
                BriConProfile p2 = briConSchedule.Profile2;
                // Profile times are stored as 12-hour text with AM/PM and parsed with the
                // invariant culture. For example, "07:30 PM" gives Hour 19 and Minute 30.
                DateTime p1Time = DateTime.ParseExact(p1.Time, "hh:mm tt", DateTimeFormatInfo.InvariantInfo);
                DateTime p2Time = DateTime.ParseExact(p2.Time, "hh:mm tt", DateTimeFormatInfo.InvariantInfo);
                bool isSync = DDMUserSettings.getScheduleBriConIsSync();
                // The hotkey handler receives the same sync flag, so it follows the stored
                // setting.
                DDMextension.BrightContrastHotkey.BCHKHandler.GetInstance().bSchSync = isSync;
                // Hours are split back into 12-hour parts. Hour 0 becomes 12 AM, hours 1 to 11
                // stay with AM, 12 stays 12 with PM, and 13 to 23 subtract 12 with PM. Example:
                // 19:30 passes 7 and 30 to PadLeftWithZeroTimeFormat and marks PM.
                this.scheduleProperty = new BriConScheduleProperty
                {
                    IsEnabled = briConSchedule.IsEnabled,
                    IsSync = isSync,
                    P1_Name = p1.PresetName,
                    P1_Time = p1.Time,
                    P1_Time_Hour = (p1Time.Hour == 0) ? PadLeftWithZeroTimeFormat(12) : (p1Time.Hour <= 12) ? PadLeftWithZeroTimeFormat(p1Time.Hour) : PadLeftWithZeroTimeFormat((p1Time.Hour - 12)),
                    P1_Time_Mins = PadLeftWithZeroTimeFormat(p1Time.Minute),
                    P1_Time_ShortTime = (p1Time.Hour < 12) ? "AM" : "PM",
                    P1_Duration = p1.Duration,
                    P1_Brightness = p1.Brightness,
                    P1_Contrast = p1.Contrast,
                    P2_Name = p2.PresetName,
                    P2_Time = p2.Time,
                    P2_Time_Hour = (p2Time.Hour == 0) ? PadLeftWithZeroTimeFormat(12) : (p2Time.Hour <= 12) ? PadLeftWithZeroTimeFormat(p2Time.Hour) : PadLeftWithZeroTimeFormat((p2Time.Hour - 12)),
                    P2_Time_Mins = PadLeftWithZeroTimeFormat(p2Time.Minute),
                    P2_Time_ShortTime = (p2Time.Hour < 12) ? "AM" : "PM",
                    P2_Duration = p2.Duration,
                    P2_Brightness = p2.Brightness,
                    P2_Contrast = p2.Contrast
                };
                // The handler is attached after the object initializer, so assigning the loaded
                // values above cannot reach it.
                this.scheduleProperty.RaiseMainMenuSchSettingsChange += ScheduleProperty_RaiseMainMenuSchSettingsChange;
                this.briConProperty = new BriConPageProperty
                {
                    IsSupportSchedule = true,
                };
                // IsInitFinish is set only after every field is filled and the handler is
                // attached.
                this.scheduleProperty.IsInitFinish = true;
                // Holds a separate copy of the loaded on/off, sync and profile values, kept apart
                // from scheduleProperty, which the numeric boxes and sliders write to.
                this.scheduleUISetting = new ScheduleUISetting
                {
                    IsOn = briConSchedule.IsEnabled,
                    IsSync = isSync,
                    P1_Brightness = p1.Brightness,
                    P1_Contrast = p1.Contrast,
                    P2_Brightness = p2.Brightness,
                    P2_Contrast = p2.Contrast,
                };
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Debug, ex.ToString());
            }
        }

        /// <summary>
        /// Debounces schedule edits made from the main menu. Each change restarts
        /// schSettingChangeTimer, so its tick runs once after the last change, and the change flag
        /// is set.
        /// </summary>
        private void ScheduleProperty_RaiseMainMenuSchSettingsChange()
        {
            schSettingChangeTimer.Stop();
            schSettingChangeTimer.Start();
            isUIScheduleSettingChange = true;
        }
        #endregion
        #region ShowNumTextBox_HideValueTextBlock / HideNumTextBox_ShowValueTextBlock
        /// <summary>
        /// Hovering a value label swaps it for its numeric box. The label's Tag names the slider it
        /// belongs to.
        /// </summary>
        private void tbSchValue_MouseEnter(object sender, MouseEventArgs e)
        {
            SchBri_ShowNumTextBox_HideValueTextBlock(((TextBlock)sender).Tag.ToString()!);
        }
        /// <summary>
        /// Keyboard focus does the same swap and also records which numeric box is active, so a
        /// later slider move or LostFocus can commit it. A tag outside the four slider names leaves
        /// currentFocusNumTextBox unchanged.
        /// </summary>
        private void tbSchValue_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            isKeyboardFocusOnNumTextBox = true;
            string _focusName = ((TextBlock)sender).Tag.ToString()!;
            switch (_focusName)
            {
                case "P1_SchSliderBri"  : currentFocusNumTextBox = P1_ntSchBri; break;
                case "P1_SchSliderCon"  : currentFocusNumTextBox = P1_ntSchCon; break;
                case "P2_SchSliderBri"  : currentFocusNumTextBox = P2_ntSchBri; break;
                case "P2_SchSliderCon"  : currentFocusNumTextBox = P2_ntSchCon; break;
            }
            SchBri_ShowNumTextBox_HideValueTextBlock(_focusName);
        }
        /// <summary>
        /// Seeds the numeric box with the slider value as an int, shows its panel, hides the label
        /// and focuses the box. Convert.ToInt32 rounds halves to even, so 50.5 becomes 50. An
        /// unknown tag does nothing.
        /// </summary>
        private void SchBri_ShowNumTextBox_HideValueTextBlock(string tag)
        {
            switch (tag)
            {
                case "P1_SchSliderBri":
                    P1_ntSchBri.Text = Convert.ToInt32(P1_SchSliderBri.Value).ToString();
                    P1sp_ntSchBri.Visibility = Visibility.Visible;
                    P1_tbSchBriValue.Visibility = Visibility.Hidden;
                    P1_ntSchBri.Focus();
                    break;
                case "P1_SchSliderCon":
                    P1_ntSchCon.Text = Convert.ToInt32(P1_SchSliderCon.Value).ToString();
                    P1sp_ntSchCon.Visibility = Visibility.Visible;
                    P1_tbSchConValue.Visibility = Visibility.Hidden;
                    P1_ntSchCon.Focus();
                    break;
                case "P2_SchSliderBri":
                    P2_ntSchBri.Text = Convert.ToInt32(P2_SchSliderBri.Value).ToString();
                    P2sp_ntSchBri.Visibility = Visibility.Visible;
                    P2_tbSchBriValue.Visibility = Visibility.Hidden;
                    P2_ntSchBri.Focus();
                    break;
                case "P2_SchSliderCon":
                    P2_ntSchCon.Text = Convert.ToInt32(P2_SchSliderCon.Value).ToString();
                    P2sp_ntSchCon.Visibility = Visibility.Visible;
                    P2_tbSchConValue.Visibility = Visibility.Hidden;
                    P2_ntSchCon.Focus();
                    break;
            }
        }
        /// <summary>
        /// Moving the mouse off the numeric panel commits its value and closes it, whatever the
        /// focus state.
        /// </summary>
        private void ntStackPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            SchBri_HideNumTextBox_ShowValueTextBlock(((StackPanel)sender).Tag.ToString()!);
        }
        /// <summary>
        /// Commits only when the box was opened through keyboard focus; boxes opened by hover are
        /// closed by MouseLeave instead. Clearing the flag makes a repeated LostFocus do nothing.
        /// </summary>
        private void ntSch_LostFocus(object sender, RoutedEventArgs e)
        {
            if (isKeyboardFocusOnNumTextBox)
            {
                SchBri_HideNumTextBox_ShowValueTextBlock(((NumericUpDownTextBox2)sender).Tag.ToString()!);
                isKeyboardFocusOnNumTextBox = false;
            }
        }
        /// <summary>
        /// Commits the numeric box value to the matching scheduleProperty field as a ushort,
        /// dropping any fraction, then shows the label again. Public so callers outside these
        /// handlers can close an open box with the same tag strings.
        /// </summary>
        public void SchBri_HideNumTextBox_ShowValueTextBlock(string tag)
        {
            switch (tag)
            {
                case "P1_SchSliderBri":
                    P1_tbSchBriValue.Visibility = Visibility.Visible;
                    P1sp_ntSchBri.Visibility = Visibility.Hidden;
                    scheduleProperty.P1_Brightness = (ushort)P1_ntSchBri.Value;
                    break;
                case "P1_SchSliderCon":
                    P1_tbSchConValue.Visibility = Visibility.Visible;
                    P1sp_ntSchCon.Visibility = Visibility.Hidden;
                    scheduleProperty.P1_Contrast = (ushort)P1_ntSchCon.Value;
                    break;
                case "P2_SchSliderBri":
                    P2_tbSchBriValue.Visibility = Visibility.Visible;
                    P2sp_ntSchBri.Visibility = Visibility.Hidden;
                    scheduleProperty.P2_Brightness = (ushort)P2_ntSchBri.Value;
                    break;
                case "P2_SchSliderCon":
                    P2_tbSchConValue.Visibility = Visibility.Visible;
                    P2sp_ntSchCon.Visibility = Visibility.Hidden;
                    scheduleProperty.P2_Contrast = (ushort)P2_ntSchCon.Value;
                    break;
            }
        }
        #endregion
        #region UIControl
        /// <summary>
        /// Keeps the numeric box Value in step with the typed text. Empty text is ignored. Text
        /// that does not parse resets Value from the matching slider, so typing "5a" restores the
        /// slider's current number. Parsed text is assigned as is, with no range clamp in this
        /// handler.
        /// </summary>
        private void ntSch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is NumericUpDownTextBox2)
            {
                NumericUpDownTextBox2 ntsender = sender as NumericUpDownTextBox2;
                if (ntsender.Text != null && ntsender.Text.Length > 0)
                {
                    Slider senderSlider = null;
                    switch ((((NumericUpDownTextBox2)sender).Tag as string))
                    {
                        case "P1_SchSliderBri": senderSlider = P1_SchSliderBri; break;
                        case "P1_SchSliderCon": senderSlider = P1_SchSliderCon; break;
                        case "P2_SchSliderBri": senderSlider = P2_SchSliderBri; break;
                        case "P2_SchSliderCon": senderSlider = P2_SchSliderCon; break;
                    }
                    if (senderSlider != null)
                    {
                        if (!Int32.TryParse(ntsender.Text, out _))
                        {
                            ntsender.Value = Convert.ToInt32(senderSlider.Value);
                            Logger.LogLine(LogLevel.Debug, $"[SchBC][ntSchBri_TextChanged] input text '{ntsender.Text}' is not numeric.");
                        }
                        else
                        {
                            int setVal = Convert.ToInt32(ntsender.Text);
                            ntsender.Value = setVal;
                            Logger.LogLine(LogLevel.Debug, "[SchBC][ntSchBri_TextChanged] setVal:" + setVal);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// One wheel notch reports a Delta of 120, so each notch moves the value by SmallChange.
        /// For example, SmallChange 1 with Delta -240 lowers the value by 2. The result is clamped
        /// to the range Minimum to Maximum.
        /// </summary>
        private void SchSlider_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            Slider thisSlider = sender as Slider;
            if (thisSlider != null)
            {
                double newVal = thisSlider.Value + (thisSlider.SmallChange * e.Delta / 120d);
                if (newVal < thisSlider.Minimum)
                    newVal = thisSlider.Minimum;
                else if (newVal > thisSlider.Maximum)
                    newVal = thisSlider.Maximum;
                thisSlider.Value = newVal;
            }
        }
        /// <summary>
        /// Shared by all four schedule sliders, which are told apart by Tag. A tag without an
        /// underscore makes the Split index throw, and the catch logs it.
        /// </summary>
        private void SchSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                Slider thisSlider = sender as Slider;
                if (thisSlider != null)
                {
                    int setVal = Convert.ToInt32(thisSlider.Value);
                    // Contrast has a floor of 25, so moving a contrast slider to 10 yields setVal
                    // 25. Brightness has no floor here.
                    if (((string)thisSlider.Tag).Split("_", StringSplitOptions.None)[1].Equals("SchSliderCon"))
                    {
                        if (setVal < 25)
                            setVal = 25;
                    }

                    // An open keyboard-focused numeric box is committed and closed first. For
                    // contrast, the slider's value written below then replaces what the box
                    // stored.
                    if (isKeyboardFocusOnNumTextBox)
                    {
                        if (currentFocusNumTextBox != null)
                        {
                            ntSch_LostFocus(currentFocusNumTextBox, null);
                            currentFocusNumTextBox = null;
                        }
                    }
                    switch (((string)thisSlider.Tag))
                    {
                        // Both profiles share one brightness stack and timer. For brightness,
                        // scheduleProperty is not updated in this handler.
                        case "P1_SchSliderBri"  :
                        case "P2_SchSliderBri"  :
                            schBriStack.Push(setVal);
                            schBriChangeTimer.Stop();
                            schBriChangeTimer.Start();
                            break;
                        case "P1_SchSliderCon":
                            // Writing back a value that was raised to 25, or rounded, fires
                            // ValueChanged once more with that value. Writing an unchanged value
                            // raises nothing.
                            P1_SchSliderCon.Value = setVal;
                            scheduleProperty.P1_Contrast = (ushort)setVal;
                            schConStack.Push(setVal);
                            schConChangeTimer.Stop();
                            schConChangeTimer.Start();
                            break;
                        case "P2_SchSliderCon":
                            P2_SchSliderCon.Value = setVal;
                            scheduleProperty.P2_Contrast = (ushort)setVal;
                            schConStack.Push(setVal);
                            schConChangeTimer.Stop();
                            schConChangeTimer.Start();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Debug, ex.ToString());
            }
        }
        /// <summary>
        /// Attaches the shared handlers to the four sliders and the four numeric boxes. Calls must
        /// pair with UnregisterAllSchSliderChangedEvent, because attaching twice runs each handler
        /// twice per event.
        /// </summary>
        private void RegisterAllSchSliderChangedEvent()
        {
            P1_SchSliderBri.ValueChanged += SchSlider_ValueChanged;
            P1_SchSliderCon.ValueChanged += SchSlider_ValueChanged;
            P2_SchSliderBri.ValueChanged += SchSlider_ValueChanged;
            P2_SchSliderCon.ValueChanged += SchSlider_ValueChanged;
            P1_ntSchBri.TextChanged += ntSch_TextChanged;
            P1_ntSchCon.TextChanged += ntSch_TextChanged;
            P2_ntSchBri.TextChanged += ntSch_TextChanged;
            P2_ntSchCon.TextChanged += ntSch_TextChanged;
        }
        /// <summary>
        /// Detaches the same eight handlers. While they are detached, setting slider values or text
        /// from code pushes nothing and restarts no timer.
        /// </summary>
        private void UnregisterAllSchSliderChangedEvent()
        {
            P1_SchSliderBri.ValueChanged -= SchSlider_ValueChanged;
            P1_SchSliderCon.ValueChanged -= SchSlider_ValueChanged;
            P2_SchSliderBri.ValueChanged -= SchSlider_ValueChanged;
            P2_SchSliderCon.ValueChanged -= SchSlider_ValueChanged;
            P1_ntSchBri.TextChanged -= ntSch_TextChanged;
            P1_ntSchCon.TextChanged -= ntSch_TextChanged;
            P2_ntSchBri.TextChanged -= ntSch_TextChanged;
            P2_ntSchCon.TextChanged -= ntSch_TextChanged;
        }
        #endregion
        #region SchBriConChangeTimer_Tick
        /// <summary>
        /// Debounce tick for both timers, chosen by the timer's Tag. Only the newest pushed value,
        /// the stack top, is sent, and the older ones are discarded. Example: pushes of 40, 45 and
        /// 50 followed by a pause send 50.
        /// </summary>
        private void SchBriConChangeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                int setVal = -1;
                // A setVal of -1 means nothing to send, so an empty stack or an unknown Tag skips
                // the VCP write below.
                VcpTypes vcpTypes = 0;
                switch ((((DispatcherTimer)sender).Tag as string))
                {
                    case "Brightness":
                        if (schBriStack.Count > 0)
                        {
                            schBriChangeTimer.Stop();
                            setVal = schBriStack.Peek();
                            schBriStack.Clear();
                            vcpTypes = VcpTypes.Luminance;
                        }
                        break;
                    case "Contrast":
                        if (schConStack.Count > 0)
                        {
                            schConChangeTimer.Stop();
                            setVal = schConStack.Peek();
                            schConStack.Clear();
                            vcpTypes = VcpTypes.Contrast;
                        }
                        break;
                }
                if (scheduleProperty != null)
                {
                    // The value is sent only if the monitor returned for int.MinValue is still the
                    // one shown on this page and the schedule is enabled.
                    if (IsSameMonitor(MISCEX.GetMonitorInfo(int.MinValue), nowShowedMo))
                    {
                        if (scheduleProperty.IsEnabled && setVal != -1)
                        {
                            Logger.LogLine(LogLevel.Debug, $"[SchBC] SchBriConChangeTimer_Tick() : vcpTypes={vcpTypes}, setVal={setVal}");
                            ScheduleSetVcpBriCon(vcpTypes, setVal);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Debug, ex.ToString());
            }
        }
        /// <summary>
        /// Writes one brightness or contrast VCP value to the current monitor, and also to the
        /// matrix targets when IsDoMatrix reports any. It then requests a read-back and stores the
        /// value for hotkeys. Monitors in the UP series skip contrast writes entirely.
        /// </summary>
        private void ScheduleSetVcpBriCon(VcpTypes vcpTypes, int setVal)
        {
            if (MonitorCategoryTable.IsUPSeries(nowShowedMo.name) && vcpTypes == VcpTypes.Contrast) return;
            // IsDoMatrix fills targetNames, which is passed along with the matrix flag to the
            // publish call.
            var matrixMonitors = IsDoMatrix(out List<int> targetNames, true);
            ClassMessageBroker.Publish_GetSetVcp(MessageTypes.VcpCommand_Set, new VcpStruct
                {
                    vcptype = vcpTypes,
                    Value = setVal,
                    MonitorIdx = hDDM.iCurrMonitorIndex
                },
                matrixMonitors, targetNames);
            Logger.LogLine(LogLevel.Debug, $"BCSch ScheduleSetVcpBriCon(), VcpTypes={vcpTypes}, set value to {setVal}, bMatrix={matrixMonitors}");
            // The follow-up get refreshes the displayed value from the monitor. The hotkey store
            // receives setVal for hDDM.iCurrMonitorIndex.
            switch (vcpTypes)
            {
                case VcpTypes.Luminance:
                    ClassMessageBroker.Publish_GetVcp(VcpTypes.Luminance);
                    updateHotkeyValue("brightness", setVal, hDDM.iCurrMonitorIndex);
                    break;
                case VcpTypes.Contrast:
                    ClassMessageBroker.Publish_GetVcp(VcpTypes.Contrast);
                    updateHotkeyValue("contrast", setVal, hDDM.iCurrMonitorIndex);
                    break;
            }
        }
        #endregion
        #region SetScheduleHyperlink_Click
        /// <summary>
        /// The hyperlink and the button below both open the same schedule settings window.
        /// </summary>
        private void SetScheduleHyperlink_Click(object sender, RoutedEventArgs e)
        {
            Logger.LogLine(LogLevel.Debug, "[SchBC] SetScheduleHyperlink_Click()");
            this.OpenScheduleSettingsWindow();
        }
        #endregion
        #region SetScheduleButton_Click
        /// <summary>
        /// Same action as the hyperlink: logs the click and opens the schedule settings window.
        /// </summary>
        private void SetScheduleButton_Click(object sender, RoutedEventArgs e)
        {
            Logger.LogLine(LogLevel.Debug, "[SchBC] SetScheduleButton_Click()");
            this.OpenScheduleSettingsWindow();
        }
        #endregion
        #endregion
    }
}
