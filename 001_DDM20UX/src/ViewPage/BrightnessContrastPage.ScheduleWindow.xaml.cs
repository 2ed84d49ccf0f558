/*
 * Manages the brightness/contrast schedule for the monitor shown on this page. It opens a modal
 * schedule settings window and reacts to that window's events. It compares edited values with the
 * last saved snapshot to decide what changed, then saves that change to per-monitor settings and
 * forwards it to the WinForm side. Hovering over a profile previews that profile's values, and
 * leaving the profile restores the values for the current time. Shared state includes
 * scheduleProperty (current values), scheduleUISetting (last saved snapshot), the change and hover
 * flags, and iSameModelId. The save must happen before the notification that follows it.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.Data;
using TelemEventData = DorreTia.Data.TelemEventData;
using DorreTia.Monitor;
using DorreTia.Utility;
using DDM2._0_UX.UIComponent;
using DDM2._0_UX.DorreTia.Utility;
using DDMextension.BriConScheduleHandler;
using DDMextension.BrightContrastHotkey;
using DDMExtension.DDMHandler;
using DDMExtension.Utility;
using Newtonsoft.Json;
using SnapWpfLibrary;
using System;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using static System.Windows.Forms.AxHost;
using static System.Net.Mime.MediaTypeNames;
using MISC = DDM2._0_UX.DorreTia.Utility.MISC;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// BrightnessContrastPage.xaml 的互動邏輯
    /// </summary>
    public partial class BrightnessContrastPage : UserControl
    {
        /// <summary>
        /// The dialog is built and shown through BeginInvoke, so the caller returns before the
        /// window opens. All three Raise handlers are attached before ShowDialog, because
        /// ShowDialog blocks until the window is closed. The page receives scheduleProperty and the
        /// current IsEnabled state of the brightness and contrast sliders.
        /// </summary>
        private void OpenScheduleSettingsWindow()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                CustomWindow customWindow = (CustomWindow)MISC.InitCustomWindowForShowDialog(nameof(ScheduleSettingsPage));
                ScheduleSettingsPage schSettingPage = new ScheduleSettingsPage(scheduleProperty, ref customWindow, SliderBri.IsEnabled, SliderCon.IsEnabled);
                schSettingPage.RaiseSaveProfile += SchSettingPage_RaiseSaveProfile;
                schSettingPage.RaiseSetBriCon += SchSettingPage_RaiseSetBriCon;
                schSettingPage.RaiseRestoreBriCon += SchSettingPage_RaiseRestoreBriCon;
                customWindow.PageContent = schSettingPage;

                // The Closed handler only writes a log line; it restores nothing.
                customWindow.Closed += ScheduleSettingsWindow_Closed;
                customWindow.Tag = nameof(ScheduleSettingsPage);
                customWindow.ShowDialog();
            }));
        }
        /// <summary>
        /// When a schedule is running, this reapplies the last values the schedule engine itself
        /// set. Otherwise it recomputes the values from the profile that applies at the current
        /// time of day.
        /// </summary>
        private void SchSettingPage_RaiseRestoreBriCon(bool isScheduleRunning)
        {
            Logger.LogLine($"BCSch SchSettingPage_RaiseRestoreBriCon(): isScheduleRunning={isScheduleRunning}");
            if (isScheduleRunning)
            {
                RestoreToTheLastSetScheduleValue();
            }
            else
            {
                RestoreBaseOnCurrentTimeAfterCloseScheduleSettingsWindow();
            }
        }

        private void ScheduleSettingsWindow_Closed(object? sender, System.EventArgs e)
        {
            Logger.LogLine("[SchBC] ScheduleSettingsWindow_Closed()");
        }

        /// <summary>
        /// This forwards a live value from the settings page straight to the monitor through
        /// ScheduleSetVcpBriCon.
        /// </summary>
        private void SchSettingPage_RaiseSetBriCon(VcpTypes vcpTypes, int value)
        {
            Logger.LogLine($"BCSch SchSettingPage_RaiseSetBriCon() Set {vcpTypes} to {value}");
            ScheduleSetVcpBriCon(vcpTypes, value);
        }

        private void SchSettingPage_RaiseSaveProfile(bool isNeedApplyProfile)
        {
            Logger.LogLine($"BCSch SchSettingPage_RaiseSaveProfile()");
            // The monitor key is "name_ServiceTag". GetMonitorInfoByModelServiceTag and
            // ApplyScheduleProfile later split it on "_".
            ApplyScheduleProfile(isNeedApplyProfile, nowShowedMo.name + "_" + nowShowedMo.ServiceTag);
            // 儲存並變更值後要馬上讓亮度恢復到符合現在的時間（剛好處於正在執行的Profile真正所使用的亮度值）
            RestoreBaseOnCurrentTimeAfterCloseScheduleSettingsWindow();
        }
        /// <summary>
        /// The work runs on a pool task so the 200 ms wait does not block the UI thread. The
        /// restore is then marshalled back with Invoke because RestoreProfileBasedOnCurrentTime
        /// reads UI elements such as stkCon.
        /// </summary>
        private void RestoreBaseOnCurrentTimeAfterCloseScheduleSettingsWindow()
        {
            Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.Sleep(200); // 要讓ScheduleSettingsWindow_Closed先跑完初始化，不然執行完這裡並回到ScheduleSettingsWindow_Closed()初始化的時候亮度會再次改變。
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(RestoreProfileBasedOnCurrentTime));
            });
        }

        /// <summary>
        /// Every path starts with SaveChange, so the snapshot and the stored schedule are updated
        /// before anything else. With isNeedApplyProfile the WinForm side is told to apply the
        /// profile. Without it, and with sync on, only the two preset names are copied to the other
        /// monitors' stored schedules. Their times, brightness and contrast are left as they are.
        /// </summary>
        private void ApplyScheduleProfile(bool isNeedApplyProfile, string model_serviceTag)
        {
            Logger.LogLine($"BCSch ApplyScheduleProfile(), isNeedApplyProfile={isNeedApplyProfile}");
            SaveChange(model_serviceTag);
            if (isNeedApplyProfile)
            {
                ScheduleProfileChange(model_serviceTag);
            }
            else
            {
                if (scheduleProperty.IsSync)
                {
                    // This assumes the key splits into model and service tag at index 0 and 1.
                    string[] model_serviceTags = model_serviceTag.Split("_");
                    int mIndex = DDMextension.BriConScheduleHandler.MISC.GetMonitorIndex(model_serviceTags[0], model_serviceTags[1]);
                    // The loop walks iSameModelId and skips the position whose loop index equals
                    // mIndex.
                    for (int k = 0; k < iSameModelId.Count; k++)
                    {
                        if (mIndex == k) continue;
                        MonitorInfo toBeSyncMonitor = MISCEX.GetMonitorInfo(iSameModelId[k]);
                        EDIDParser eParser = new EDIDParser();
                        // For the monitor being synced, the service tag comes from its EDID, not
                        // from MonitorInfo.ServiceTag.
                        string monitorSerial = eParser.GetServiceTag(toBeSyncMonitor.edid);

                        var briConSchedule = DDMMonitorSettings.getBriConSchedule(toBeSyncMonitor.name, monitorSerial);
                        // A monitor with no stored schedule is only logged; the loop goes on to
                        // the next one.
                        if (briConSchedule != null)
                        {
                            briConSchedule.Profile1.PresetName = scheduleProperty.P1_Name;
                            briConSchedule.Profile2.PresetName = scheduleProperty.P2_Name;
                            DDMMonitorSettings.setBriConSchedule(toBeSyncMonitor.name, monitorSerial, briConSchedule);
                        }
                        else
                        {
                            Logger.LogLine("BCSch ApplyScheduleProfile(), getBriConSchedule() is null. Do not sync new schedule PresetName successfully.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// While the pointer is over a profile zone, the tick returns before the job runs, so the
        /// timer is not stopped and the check is retried on a later tick. The same happens when the
        /// selected monitor no longer matches nowShowedMo.
        /// </summary>
        private void SchSettingChangeTimer_Tick(object? sender, EventArgs? e)
        {
            if (isMouseEnterProfileZone) return;
            Logger.LogLine($"BCSch SchSettingChangeTimer_Tick()");
            if (IsSameMonitor(MISCEX.GetMonitorInfo(), nowShowedMo))
                SchSettingChangeTimer_TickJob(nowShowedMo.name + "_" + nowShowedMo.ServiceTag);
        }
        /// <summary>
        /// The timer is stopped first, so each batch of edits is handled once. Changes are found by
        /// comparing the saved snapshot (scheduleUISetting) with scheduleProperty. The branches
        /// cover both Enabled and Sync changing, Enabled only, Sync only, or value edits. If an
        /// exception is thrown, it is logged and isUIScheduleSettingChange stays true.
        /// </summary>
        private void SchSettingChangeTimer_TickJob(string model_serviceTag)
        {
            try
            {
                Logger.LogLine($"BCSch SchSettingChangeTimer_TickJob() : model_serviceTag={model_serviceTag} , isUIScheduleSettingChange={isUIScheduleSettingChange}");
                schSettingChangeTimer.Stop();
                if (isUIScheduleSettingChange)
                {
                    // Example: the snapshot has IsOn=false and the user switched the schedule on,
                    // so IsEnabled=true. If IsSync is the same in both, only the Enabled branch
                    // runs.
                    bool isEnablChanged = scheduleUISetting.IsOn != scheduleProperty.IsEnabled;
                    bool isSyncChanged = scheduleUISetting.IsSync != scheduleProperty.IsSync;
                    if (isEnablChanged == true && isSyncChanged == true)
                    {
                        ScheduleEnabledAndSyncChange(model_serviceTag);

                        // 因為Enable改變時會影響到Sync可用的螢幕顯示器數量，所以此處再次處裡BriConSchSyncSwitchView的變化。
                        ScheduleSwitch_Toggled(null, null);
                    }
                    else if (isEnablChanged == true)
                    {
                        // Both arms make the same call. Only the "now disabled" arm also
                        // re-evaluates whether the display matrix control is usable.
                        if (scheduleProperty.IsEnabled)
                            ScheduleIsEnabledChange(model_serviceTag);
                        else
                        {
                            ScheduleIsEnabledChange(model_serviceTag);

                            // 因為Enable改變時會影響到Sync可用的螢幕顯示器數量，所以此處再次處裡BriConSchSyncSwitchView的變化。
                            ScheduleSwitch_Toggled(null, null);
                        }
                        // After any Enabled change, this recomputes whether the sync matrix can be
                        // used from the monitors that have a schedule on.
                        UpdateSchSyncIsEnabled();
                    }
                    else if (isSyncChanged == true)
                    {
                        ScheduleSyncChange(model_serviceTag);
                    }
                    else // 因此else時，是三個標籤：亮度、對比度、時間，其中二個比較設定值的改變，所以這邊就一定是時間改變這標籤的設定值而於，否則就是什麼事都沒有發生，這時候要略過Profile改變。
                    {
                        // The snapshot holds only brightness and contrast per profile, plus the
                        // two flags. So times, durations and names never set isSettingChanged
                        // here.
                        bool isSettingChanged = false;
                        if (MonitorCategoryTable.IsUPSeries(hDDM.monitorInfos[hDDM.iCurrMonitorIndex].name)) // UP表示不能調對比度
                        {
                            isSettingChanged = scheduleUISetting.P1_Brightness != scheduleProperty.P1_Brightness ||
                                               scheduleUISetting.P2_Brightness != scheduleProperty.P2_Brightness;
                        }
                        else
                        {
                            isSettingChanged = scheduleUISetting.P1_Brightness != scheduleProperty.P1_Brightness ||
                                               scheduleUISetting.P1_Contrast != scheduleProperty.P1_Contrast ||
                                               scheduleUISetting.P2_Brightness != scheduleProperty.P2_Brightness ||
                                               scheduleUISetting.P2_Contrast != scheduleProperty.P2_Contrast;
                        }
                        // This passes true, so ApplyScheduleProfile saves and then sends the
                        // ProfileChange job.
                        if (isSettingChanged) ApplyScheduleProfile(isSettingChanged, model_serviceTag);
                    }
                    // The flag is cleared only after a branch has finished without throwing.
                    isUIScheduleSettingChange = false;
                }
            }
            catch (System.Exception ex)
            {
                Logger.LogLine(ex.ToString());
            }
        }

        /// <summary>
        /// If the key does not resolve to a monitor, nothing is sent and nothing is logged.
        /// </summary>
        private void ScheduleProfileChange(string model_serviceTag)
        {
            Logger.LogLine($"BCSch ScheduleProfileChange()");
            MonitorInfo toBeSyncMonitor = GetMonitorInfoByModelServiceTag(model_serviceTag);
            if (toBeSyncMonitor != null)
                SchSendUI2WinformCommunication(new object[] { 
                    DDMextension.BriConScheduleHandler.Job.ProfileChange, 
                    toBeSyncMonitor 
                });
        }
        /// <summary>
        /// Each same-model monitor's stored IsSync is written first, then this monitor's full
        /// schedule is saved. Only after that are both flags sent to the WinForm side, followed by
        /// a telemetry event.
        /// </summary>
        private void ScheduleEnabledAndSyncChange(string model_serviceTag)
        {
            Logger.LogLine($"BCSch ScheduleEnabledAndSyncChange(), IsEnabled={scheduleProperty.IsEnabled}, IsSync={scheduleProperty.IsSync}");
            iSameModelId.ForEach(SaveSyncToAllMonitorScheduleSettings);
            SaveChange(model_serviceTag);
            MonitorInfo toBeSyncMonitor = GetMonitorInfoByModelServiceTag(model_serviceTag);
            if (toBeSyncMonitor != null)
                SchSendUI2WinformCommunication(new object[] {
                    DDMextension.BriConScheduleHandler.Job.EnabledAndSyncChange,
                    toBeSyncMonitor,
                    scheduleProperty.IsEnabled,
                    scheduleProperty.IsSync
                });

            // Telemetry schedule on/off
            DDMHandler hDDM = DDMHandler.GetInstance();
            // Telemetry records the new enabled state as "on" or "off".
            hDDM.TelemetryHandler.Send(EventTag.DisplayFeatures,
                new TelemEventData.DisplayFeatures()
                {
                    ScheduledBrightness = scheduleProperty.IsEnabled?"on" : "off"
                });
        }

        /// <summary>
        /// This is the same save, notify and telemetry sequence as the combined handler, without
        /// touching the other monitors' sync flags.
        /// </summary>
        private void ScheduleIsEnabledChange(string model_serviceTag)
        {
            Logger.LogLine($"BCSch ScheduleIsEnabledChange(), IsEnabled={scheduleProperty.IsEnabled}");
            SaveChange(model_serviceTag);
            MonitorInfo toBeSyncMonitor = GetMonitorInfoByModelServiceTag(model_serviceTag);
            if (toBeSyncMonitor != null)
                SchSendUI2WinformCommunication(new object[]
                {
                    DDMextension.BriConScheduleHandler.Job.EnabledChange,
                    toBeSyncMonitor,
                    scheduleProperty.IsEnabled
                });

            // Telemetry schedule on/off
            DDMHandler hDDM = DDMHandler.GetInstance();
            hDDM.TelemetryHandler.Send(EventTag.DisplayFeatures,
                new TelemEventData.DisplayFeatures()
                {
                    ScheduledBrightness = scheduleProperty.IsEnabled ? "on" : "off"
                });
        }

        /// <summary>
        /// The hotkey handler's bSchSync is updated first. When sync turns on, the current
        /// monitor's matrix colours are synced and the profile from GetNext_BriConProfile is
        /// applied at once. Contrast is written here without checking IsConEnabled.
        /// </summary>
        private void ScheduleSyncChange(string model_serviceTag)
        {
            Logger.LogLine($"BCSch ScheduleSyncChange(), IsSync={scheduleProperty.IsSync}");
            BCHKHandler.GetInstance().bSchSync = scheduleProperty.IsSync;
            if (scheduleProperty.IsSync)
            {
                MonitorInfo curMo = MISCEX.GetMonitorInfo();
                // If there is no current monitor, the method returns before anything is saved or
                // sent, so the stored schedules keep the old IsSync.
                if (curMo == null) return;

                MatrixSyncColor(curMo);

                BriConProfile nowBriConProfile = BriConScheduleHandler.GetInstance().GetNext_BriConProfile(curMo);
                if (nowBriConProfile != null)
                {
                    ScheduleSetVcpBriCon(VcpTypes.Brightness, nowBriConProfile.Brightness);
                    ScheduleSetVcpBriCon(VcpTypes.Contrast, nowBriConProfile.Contrast);
                }
            }
            // The engine groups the monitors whose own stored schedules are synced.
            iSameModelId.ForEach(SaveSyncToAllMonitorScheduleSettings);
            SaveChange(model_serviceTag); // 因BriConSchSyncToAllMonitorScheduleEntry是紀錄在WinForm端所以需要先SaveMonitorScheduleSettings()。
            // The job payload carries only the new IsSync flag, after the monitor info.
            MonitorInfo toBeSyncMonitor = GetMonitorInfoByModelServiceTag(model_serviceTag);
            if (toBeSyncMonitor != null)
                SchSendUI2WinformCommunication(new object[]
                {
                    DDMextension.BriConScheduleHandler.Job.SyncChange,
                    toBeSyncMonitor,
                    scheduleProperty.IsSync
                });
        }

        /// <summary>
        /// The snapshot is refreshed before the write, so the next timer tick compares against what
        /// was just saved.
        /// </summary>
        private void SaveChange(string model_serviceTag)
        {
            UpdateScheduleUISetting(scheduleProperty.IsSync);
            SaveMonitorScheduleSettings(model_serviceTag);
        }

        /// <summary>
        /// The global sync user setting is written first, even if the monitor lookup fails. A
        /// schedule is saved only if one is already stored for the monitor. From that stored
        /// record, only each profile's IsOverwrittenPresetName is carried over.
        /// IsOverwrittenTargetValue is always set to true. After a successful write, a
        /// MonitorSettingsChangedMessage is posted to the WPF side.
        /// </summary>
        private void SaveMonitorScheduleSettings(string model_serviceTag)
        {
            try
            {
                DDMUserSettings.setScheduleBriConIsSync(scheduleProperty.IsSync);
                MonitorInfo toBeSyncMonitor = GetMonitorInfoByModelServiceTag(model_serviceTag);
                if (toBeSyncMonitor != null)
                {
                    var briConSchedule = DDMMonitorSettings.getBriConSchedule(toBeSyncMonitor.name, toBeSyncMonitor.ServiceTag);
                    if (briConSchedule != null)
                    {
                        // A new object replaces the stored one, so any BriConSchedule property not
                        // set in this initializer gets its default value.
                        BriConSchedule briConScheduleX = new BriConSchedule()
                        {
                            IsOverwrittenTargetValue = true,
                            IsEnabled = scheduleProperty.IsEnabled,
                            IsSync = scheduleProperty.IsSync,
                            Profile1 = new BriConProfile()
                            {
                                IsOverwrittenPresetName = briConSchedule.Profile1.IsOverwrittenPresetName,
                                PresetName = scheduleProperty.P1_Name,
                                Time = scheduleProperty.P1_Time,
                                Duration = scheduleProperty.P1_Duration,
                                Brightness = scheduleProperty.P1_Brightness,
                                Contrast = scheduleProperty.P1_Contrast,
                            },
                            Profile2 = new BriConProfile()
                            {
                                IsOverwrittenPresetName = briConSchedule.Profile2.IsOverwrittenPresetName,
                                PresetName = scheduleProperty.P2_Name,
                                Time = scheduleProperty.P2_Time,
                                Duration = scheduleProperty.P2_Duration,
                                Brightness = scheduleProperty.P2_Brightness,
                                Contrast = scheduleProperty.P2_Contrast,
                            }

                        };
                        DDMMonitorSettings.setBriConSchedule(toBeSyncMonitor.name, toBeSyncMonitor.ServiceTag, briConScheduleX);
                        ClassMessage.sendMessage2WPF(TargetJob.MonitorSettingsChangedMessage, 0, 0, null);
                        Logger.LogLine("BCSch SaveMonitorScheduleSettings() : " + model_serviceTag);
                    }
                    else
                    {
                        Logger.LogLine("BCSch SaveMonitorScheduleSettings() : " + model_serviceTag + " fail. Because getBriConSchedule() is null.");
                    }
                }
                else
                {
                    Logger.LogLine("BCSch SaveMonitorScheduleSettings() : model_serviceTag=" + model_serviceTag + " Can't get monitor info.");
                }
            }
            catch (System.Exception ex)
            {
                Logger.LogLine(ex.ToString());
            }
        }
        
        /// <summary>
        /// The snapshot leaves out names, times and durations. Edits to those fields are never
        /// detected by the tick job's value comparison.
        /// </summary>
        private void UpdateScheduleUISetting(bool sync)
        {
            // 不自動儲存Sync，必需由BriConSchSwitchSync來決定是否要儲存，因為BriConSchSwitchSync做完不會斷開Profile改變事件。
            scheduleUISetting = new ScheduleUISetting()
            {
                IsOn = scheduleProperty.IsEnabled,
                IsSync = sync,
                P1_Brightness = scheduleProperty.P1_Brightness,
                P1_Contrast = scheduleProperty.P1_Contrast,
                P2_Brightness = scheduleProperty.P2_Brightness,
                P2_Contrast = scheduleProperty.P2_Contrast,
            };
        }

        /// <summary>
        /// The object array goes under "Parameters" and is wrapped as a
        /// MonitorSettingsChangedMessage job. Every caller puts the Job code first and the
        /// MonitorInfo second, then any flags, so the receiver reads them by position.
        /// </summary>
        private void SchSendUI2WinformCommunication(object[] parameters)
        {
            CommunityDataStruct cds = new CommunityDataStruct();
            cds.AddVal("Parameters", parameters);
            UI2WinformCommunication uI2WinformCommunication = UI2WinformCommunication.GetInstance();
            uI2WinformCommunication.DataPackage("Job", TargetJob.MonitorSettingsChangedMessage, ref cds);
            uI2WinformCommunication.Send(cds);
        }

        /// <summary>
        /// Pads to at least two digits: 7 gives "07" and 12 stays "12". Longer values such as 123
        /// are not truncated.
        /// </summary>
        private string PadLeftWithZeroTimeFormat(int value)
        {
            return value.ToString().PadLeft(2, '0');
        }

        /// <summary>
        /// Sync OFF -> ON，DFC BC會立即同步到相同機型的顯示器，但DDM的儲存記錄並不會儲存到相同機型的顯示器記錄上。
        /// </summary>
        /// <param name="mIndex">The monitor index.</param>
        private void SaveSyncToAllMonitorScheduleSettings(int mIndex)
        {
            // -1 is treated as "no monitor", and the call is only logged.
            if (mIndex != -1)
            {
                // The null-conditional guards against a missing controller instance before the
                // indexer is used.
                MonitorInfo mo = ClassMonitorControllerBase.GetInstance()?.MonitorInfos[mIndex];
                if (mo != null)
                {
                    // The service tag comes from the monitor's EDID, the same way the sync loop in
                    // ApplyScheduleProfile gets it.
                    string monitorSerial = new EDIDParser().GetServiceTag(mo.edid);
                    var briConSchedule = DDMMonitorSettings.getBriConSchedule(mo.name, monitorSerial);
                    if (briConSchedule != null)
                    {
                        // Only the IsSync flag of the stored record is changed; profile values
                        // stay per monitor.
                        briConSchedule.IsSync = scheduleProperty.IsSync;
                        DDMMonitorSettings.setBriConSchedule(mo.name, monitorSerial, briConSchedule);
                    }
                    // This log line is written whether or not a stored schedule was found.
                    Logger.LogLine("BCSch SaveSyncToAllMonitorScheduleSettings() : " + mo.name + "_" + monitorSerial);
                }
                else
                {
                    Logger.LogLine($"BCSch SaveSyncToAllMonitorScheduleSettings() : mIndex={mIndex}, Can not get monitor info.");
                }
            }
            else
            {
                Logger.LogLine("BCSch SaveSyncToAllMonitorScheduleSettings() : monitor index is -1");
            }
        }

        /// <summary>
        /// One handler serves both enter and leave. Each event restarts the preview timer and
        /// pushes "Tag_Event" onto the stack, so only the last event in the timer interval is acted
        /// on. Example: entering and then leaving P1 quickly leaves "P1_MouseLeave" on top, and no
        /// preview is applied. Cursor, focus and editor visibility change at once, without waiting
        /// for the timer.
        /// </summary>
        private void ProfileGrid_MouseEnterLeave(Object sender, MouseEventArgs e)
        {
            schMouseEnterLeaveProfileTimer.Stop();
            schMouseEnterLeaveProfileTimer.Start();
            switch (((RoutedEvent)e.RoutedEvent).Name)
            {
                case "MouseEnter":
                    // Entries look like "P1_MouseEnter". The tick job splits them on "_", so the
                    // grid Tag must not contain "_".
                    schMouseEnterLeaveProfileStack.Push($"{((Grid)sender).Tag}_MouseEnter");
                    // This flag also holds off the settings-change timer job while the pointer is
                    // over a profile.
                    isMouseEnterProfileZone = true;
                    Cursor = Cursors.Hand;
                    switch(((Grid)sender).Tag.ToString())
                    {
                        case "P1":
                            P1_BriImage.Focus();
                            break;
                        case "P2":
                            P2_BriImage.Focus();
                            break;
                    }
                    break;
                case "MouseLeave":
                    schMouseEnterLeaveProfileStack.Push($"{((Grid)sender).Tag}_MouseLeave");
                    isMouseEnterProfileZone = false;
                    Cursor = Cursors.Arrow;
                    
                    // On leave, the read-only values are shown again and the numeric editors for
                    // that profile are hidden.
                    switch (((Grid)sender).Tag.ToString())
                    {
                        case "P1":
                            P1_tbSchBriValue.Visibility = System.Windows.Visibility.Visible;
                            P1sp_ntSchBri.Visibility = System.Windows.Visibility.Collapsed;
                            P1_tbSchConValue.Visibility = System.Windows.Visibility.Visible;
                            P1sp_ntSchCon.Visibility = System.Windows.Visibility.Collapsed;
                            break;
                        case "P2":
                            P2_tbSchBriValue.Visibility = System.Windows.Visibility.Visible;
                            P2sp_ntSchBri.Visibility = System.Windows.Visibility.Collapsed;
                            P2_tbSchConValue.Visibility = System.Windows.Visibility.Visible;
                            P2sp_ntSchCon.Visibility = System.Windows.Visibility.Collapsed;
                            break;
                    }
                    break;
            }
        }

        private void SchMouseEnterLeaveProfileTimer_Tick(object sender, EventArgs e)
        {
            Logger.LogLine("[SchBC] SchMouseEnterLeaveProfileTimer_Tick()");
            SchMouseEnterLeaveProfileTimer_TickJob();
        }
        /// <summary>
        /// Only the top entry (the latest event) is used. Enter previews that profile's stored
        /// values and sets isApplyPreviewProfile. Leave restores the time-based profile, but only
        /// if a preview was applied. The stack is then cleared and the timer stopped.
        /// </summary>
        private void SchMouseEnterLeaveProfileTimer_TickJob()
        {
            try
            {
                if (schMouseEnterLeaveProfileStack.Count > 0)
                {
                    string? lastAction = schMouseEnterLeaveProfileStack.Peek();
                    Logger.LogLine($"[SchBC] SchMouseEnterLeaveProfileTimer_TickJob() : Last action is '{lastAction}', isApplyPreviewProfile={isApplyPreviewProfile}");
                    if (!string.IsNullOrEmpty(lastAction))
                    {
                        string[] lastActionInfo = lastAction.Split("_");
                        switch (lastActionInfo[1])
                        {
                            case "MouseEnter":
                                // The value 60 is kept only when the Tag is neither "P1" nor "P2".
                                int bri = 60;
                                int con = 60;
                                switch (lastActionInfo[0])
                                {
                                    case "P1":
                                        bri = scheduleProperty.P1_Brightness;
                                        con = scheduleProperty.P1_Contrast;
                                        break;
                                    case "P2":
                                        bri = scheduleProperty.P2_Brightness;
                                        con = scheduleProperty.P2_Contrast;
                                        break;
                                }
                                // Each value is written only if its slider is enabled in
                                // briConProperty.
                                if(briConProperty.IsBriEnabled) ScheduleSetVcpBriCon(VcpTypes.Brightness, bri);
                                if(briConProperty.IsConEnabled) ScheduleSetVcpBriCon(VcpTypes.Contrast, con);

                                isApplyPreviewProfile = true;
                                break;
                            case "MouseLeave":

                                if (schSettingChangeTimer.IsEnabled == true) // 表示schSettingChangeTimer.Tick還沒跑到，還沒實際改變schedule的Profile數值。
                                {
                                    Logger.LogLine($"[SchBC] SchMouseEnterLeaveProfileTimer_TickJob() action '{lastAction}' do not work. Because the change of schedule profile is not applied yet.");
                                    // The return skips the Clear and Stop below, so the timer
                                    // fires again and retries the leave until the settings timer
                                    // has run.
                                    return;
                                }

                                // A leave with no applied preview changes nothing on the monitor.
                                if (isApplyPreviewProfile)
                                {
                                    RestoreProfileBasedOnCurrentTime();
                                    isApplyPreviewProfile = false;
                                }
                                break;
                        }
                    }
                    // Clearing throws away any earlier events that the top entry has replaced.
                    schMouseEnterLeaveProfileStack.Clear();
                    schMouseEnterLeaveProfileTimer.Stop();
                }
            }
            catch(Exception ex)
            {
                // The timer is stopped on error so a failing job does not repeat on every tick;
                // the stack is kept.
                schMouseEnterLeaveProfileTimer.Stop();
                Logger.LogLine(ex.ToString());
            }
        }

        /// <summary>
        /// Brightness is written only if its slider is enabled. Contrast also needs the contrast
        /// panel to be visible. With no current monitor, nothing is written.
        /// </summary>
        private void RestoreProfileBasedOnCurrentTime()
        {
            MonitorInfo nowMo = MISCEX.GetMonitorInfo();
            if (nowMo != null)
            {
                ushort bri;
                ushort con;
                GetTargetValueOfProfile(out bri, out con);
                Logger.LogLine($"[SchBC] RestoreProfileBasedOnCurrentTime() : brightness is {bri} and contrast is {con}");
                
                if(briConProperty.IsBriEnabled) ScheduleSetVcpBriCon(VcpTypes.Brightness, bri);
                if(briConProperty.IsConEnabled && stkCon.Visibility==Visibility.Visible) ScheduleSetVcpBriCon(VcpTypes.Contrast, con);
            }
            else
            {
                Logger.LogLine($"[SchBC] RestoreProfileBasedOnCurrentTime() FAIL. Because current monitor is null.");
            }
        }

        /// <summary>
        /// Each profile's start is its Time minus Duration minutes, wrapped into one day. The
        /// method measures how far ahead each start lies from now. It picks the profile whose start
        /// is farther ahead, which is the one that began most recently; on a tie it picks P2.
        /// Example: P1 07:00/30 gives 06:30, P2 19:00/60 gives 18:00, now 12:00. Then disP1=18:30
        /// and disP2=06:00, so P1's values are used.
        /// </summary>
        private void GetTargetValueOfProfile(out ushort bri, out ushort con)
        {
            // 比較現在的時間都距離P1和P2的執行時間多遠
            TimeSpan p1t = DDMextension.BriConScheduleHandler.MISC.GetTimeSpan(scheduleProperty.P1_Time) - TimeSpan.FromMinutes(scheduleProperty.P1_Duration);
            TimeSpan p2t = DDMextension.BriConScheduleHandler.MISC.GetTimeSpan(scheduleProperty.P2_Time) - TimeSpan.FromMinutes(scheduleProperty.P2_Duration);
            // One 24-hour add wraps a start before midnight. For example, Time 00:10 with Duration
            // 30 gives -00:20, which becomes 23:40.
            if (p1t.Ticks < 0) p1t = p1t.Add(new TimeSpan(24, 0, 0));
            if (p2t.Ticks < 0) p2t = p2t.Add(new TimeSpan(24, 0, 0));
            TimeSpan curtt = DateTime.Now.TimeOfDay;
            TimeSpan disP1 = p1t - curtt;
            TimeSpan disP2 = p2t - curtt;
            // Distances are wrapped the same way, so a start earlier today counts as that time
            // tomorrow.
            if (disP1.Ticks < 0) disP1 = disP1.Add(new TimeSpan(24, 0, 0));
            if (disP2.Ticks < 0) disP2 = disP2.Add(new TimeSpan(24, 0, 0));

            // 執行距離最近的Profile：亮度和對比度
            string modeName;
            if (disP1 > disP2)
            {
                bri = scheduleProperty.P1_Brightness;
                con = scheduleProperty.P1_Contrast;
                modeName = scheduleProperty.P1_Name;
            }
            else
            {
                bri = scheduleProperty.P2_Brightness;
                con = scheduleProperty.P2_Contrast;
                modeName = scheduleProperty.P2_Name;
            }
            Logger.LogLine($"[SchBC] GetTargetValueOfProfile(): use {modeName} profile, bri={bri}. con={con}");
        }
        
        /// <summary>
        /// The display matrix control is enabled only when the schedule is off and the two monitor
        /// lists together hold at least two entries, for example 1 + 1. With the schedule on, it is
        /// always disabled. The tick job calls this with null arguments, which are not used.
        /// </summary>
        private void ScheduleSwitch_Toggled(object sender, RoutedEventArgs e)
        {
            bool EnableDisplayMatrix = false;
            if (!scheduleProperty.IsEnabled)
            {
                var ALS_ON_mos = MISCLibrary.GetNonALSOnMonitors(MISCEX.GetMonitorInfos());
                var ALS_OFF_mos = MISCLibrary.GetNonALSSupportAndScheduleOffMonitors(MISCEX.GetMonitorInfos());
                if (ALS_ON_mos.Count + ALS_OFF_mos.Count >= 2)
                {
                    EnableDisplayMatrix = true;
                }
            }

            // The result is applied through the dispatcher because stkmatrix is a UI element.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                stkmatrix.IsEnabled = EnableDisplayMatrix;
            }));
        }
        
        private bool IsSameMonitor(MonitorInfo m1, MonitorInfo m2)
        {
            // Monitors match on name and ServiceTag; null on either side gives false.
            return m1 != null && m2 != null && m1.name == m2.name && m1.ServiceTag == m2.ServiceTag;
        }

        private MonitorInfo GetMonitorInfoByModelServiceTag(string modelServiceTag)
        {
            if (!string.IsNullOrEmpty(modelServiceTag))
            {
                string[] model_serviceTags = modelServiceTag.Split("_");
                // Only a key that splits into exactly two parts resolves. Anything else returns
                // null, and callers then skip their save or send.
                if (model_serviceTags.Length == 2)
                {
                    return MISC.GetMonitorInfoByModelServiceTag(model_serviceTags[0], model_serviceTags[1]);
                }
            }
            return null;
        }

        /// <summary>
        /// This reapplies the values the schedule engine last set. If the engine reports none,
        /// nothing is written and only the result is logged.
        /// </summary>
        private void RestoreToTheLastSetScheduleValue()
        {
            MonitorInfo nowMo = MISCEX.GetMonitorInfo();
            if (nowMo != null)
            {
                ushort bri;
                ushort con;
                // The same brightness and contrast enable checks as
                // RestoreProfileBasedOnCurrentTime apply to these values.
                bool result = GetLastSetScheduleValue(out bri, out con);

                if (result == true)
                {
                    Logger.LogLine($"[SchBC] RestoreToTheLastSetScheduleValue() : brightness is {bri} and contrast is {con}");
                    if(briConProperty.IsBriEnabled) ScheduleSetVcpBriCon(VcpTypes.Brightness, bri);
                    if(briConProperty.IsConEnabled && stkCon.Visibility == Visibility.Visible) ScheduleSetVcpBriCon(VcpTypes.Contrast, con);
                }
                else
                {
                    Logger.LogLine($"[SchBC] RestoreToTheLastSetScheduleValue() : result={result}");
                }
            }
            else
            {
                Logger.LogLine($"[SchBC] RestoreToTheLastSetScheduleValue() FAIL. Because current monitor is null.");
            }
        }

        /// <summary>
        /// The out values are meaningful only when this returns true. With no current monitor, it
        /// returns false and sets both to 27.
        /// </summary>
        private bool GetLastSetScheduleValue(out ushort bri, out ushort con)
        {
            bool result = false;

            MonitorInfo nowMo = MISCEX.GetMonitorInfo();
            if (nowMo != null)
            {
                result=BriConScheduleHandler.GetInstance().GetLastSetScheduleValue(nowMo.name, nowMo.ServiceTag, out bri, out con);
            }
            else
            {
                bri = con = 27;
            }
            return result;
        }

        /// <summary>
        /// This only acts when the matrix is visible. It enables the matrix through the bound
        /// briConProperty when more than one monitor comes back from
        /// GetNonALSSupportAndScheduleOnMonitors.
        /// </summary>
        private void UpdateSchSyncIsEnabled()
        {
            if (briConProperty.MatrixVisibility == Visibility.Visible)
            {
                var ls = MISCLibrary.GetNonALSSupportAndScheduleOnMonitors(MISCEX.GetMonitorInfos());
                briConProperty.MatrixIsEnabled = ls.Count > 1 ? true : false;
            }
        }
    }
}
