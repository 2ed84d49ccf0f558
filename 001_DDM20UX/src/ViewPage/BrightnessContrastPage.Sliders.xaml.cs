/*
 * Drives the brightness and contrast sliders, their pop-up number boxes and the display-matrix
 * switch. A slider change updates its labels and number box and pushes the value onto BrightStack
 * or ContrastStack. When Brighttimer_Tick or Contrasttimer_Tick runs, it sends only the newest
 * queued value as a VCP set and starts an unfocus timer. Slider_done records the value at release
 * and restarts that timer. When the unfocus timer fires, it flushes any pending value and then
 * reads the monitor back into the slider, with the change handler detached. The bri/con SetVcpVal
 * and UnfocusVal fields carry state between these steps, with -1 meaning no value is held.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using DDMextension.BrightContrastHotkey;
using DDMExtension.DDMHandler;
using DDMExtension.Utility;
using DorreTia;
using DorreTia.Data;
using TelemEventData = DorreTia.Data.TelemEventData;
using DorreTia.Monitor;
using DorreTia.Utility;
using DDM2._0_UX.UIComponent;
using DDM2._0_UX.DorreTia.Utility;
using Window = System.Windows.Window;
using Control = System.Windows.Controls.Control;
using System.Windows.Threading;
using System.Windows.Automation.Peers;
using System.Reflection;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// Interaction logic for BrightnessContrastPage.xaml
    /// </summary>
    public partial class BrightnessContrastPage : UserControl
    {
        private void SliderBri_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // A null sender leaves the whole handler as a no-op, so code that sets SliderBri.Value
            // still comes through here with the slider as sender.
            Slider slider = sender as Slider;

            if (slider != null)
            {
                int val = Convert.ToInt32(slider.Value);
                lbBri.Text = val.ToString();
                ntBri.Value = val;
                // The stack is only the handoff to Brighttimer_Tick, which sends only the top
                // value. Pushing every step of a drag costs nothing extra, because earlier entries
                // are dropped there.
                BrightStack.Push(val);
                updateHotkeyValue("brightness", Convert.ToInt32(SliderBri.Value), hDDM.iCurrMonitorIndex);

                //PBI[CF&PO1576] Blanking BL when lowest brightness level - S
                if (val == 0)
                {
                    // The monitor read and writes run on a worker thread so the DDC round trips do
                    // not stall the slider on the UI thread. The thread is not joined, so it can
                    // still be running when later slider values arrive.
                    Thread BlankBrightLevelThread = new Thread(() =>
                    {
                        MonitorInfo info = DDMExtension.Utility.MISCEX.GetMonitorInfo(int.MinValue);
                        if (info == null)
                        {
                            return;
                        }

                        // Both values start at 0 and are filled by reference. If GetVCP cannot
                        // read the monitor, NapState keeps whatever it holds after the call, and
                        // that value decides the branch below.
                        int NapState = 0, NapLevel = 0;
                        CLI.GetVCP(info, VcpTypes.DisplaySleepLevel, ref NapState, ref NapLevel);
                        
                        //[A21W324][Bug-11761] [1.4.4007.0] No static after lamp if Nap ON and brightness adjust to 0 - S
                        if (NapState != 5) // 5:NAP_A
                        {
                            Logger.LogLine(LogLevel.Error, $"{GetType().Name} {MethodBase.GetCurrentMethod().Name} disable PowerNap dim.");
                            MISCEX.SetVCP(info, VcpTypes.DisplaySleepLevel, 1);   //Power Nap OFF
                            MISCEX.SetVCP(info, VcpTypes.DisplaySelectionDimming, 0);   //Dim OFF
                            MISCEX.SetVCP(info, VcpTypes.DisplaySelectionBlanking, 0);    //Blank OFF
                        }
                        //[A21W324][Bug-11761] [1.4.4007.0] No static after lamp if Nap ON and brightness adjust to 0 - E
                    });
                    BlankBrightLevelThread.Start();
                }
                // The shared setting is updated for every value, including 0, after the worker
                // thread has only been started.
                BrightNessContrastSetting.BrightnessVal = val;
                //PBI[CF&PO1576] Blanking BL when lowest brightness level - E
            }
        }

        private void SliderCon_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider slider = sender as Slider;

            if (slider != null)
            {
                // Convert.ToInt32 rounds halves to even, so a slider value of 24.5 becomes 24,
                // which the clamp below lifts to 25.
                int val = Convert.ToInt32(slider.Value);

                //[Bug - 5686] Unable to change contrast from scrolling slider bar even when enable[DDM2.0][Custom UX][6CC]black & white - S
                if (val < 25)
                {
                    // Contrast is kept at 25 or above. When the value actually changes, writing 25
                    // back to SliderCon re-enters this handler with 25, so the stack and labels
                    // end up at 25 either way.
                    val = 25;
                    SliderCon.Value = val;
                }
                //[Bug - 5686] Unable to change contrast from scrolling slider bar even when enable[DDM2.0][Custom UX][6CC]black & white - E

                lbCont.Text = val.ToString();
                ntCon.Value = val;

                ContrastStack.Push(val);

                // The hotkey is updated with the slider's current value, which the clamp above has
                // already set.
                updateHotkeyValue("contrast", Convert.ToInt32(SliderCon.Value), hDDM.iCurrMonitorIndex);

                // The automation name gets a percent sign so screen readers announce, for example,
                // "40%" rather than the bare number.
                lbContPercent.SetValue(AutomationProperties.NameProperty, (lbCont.Text + "%"));
                BrightNessContrastSetting.ContrastVal = val;
              }
        }

        private void BrighttimerUnfocus_Tick(object sender, object e)
        {
            try
            {
                // Returning early leaves the timer running, so the read-back is retried on later
                // ticks until the number box is hidden.
                if (this.sknbBRI.Visibility == Visibility.Visible) return; //If the skinNumBox is visiable means the mouse hover the control.

                Logger.LogLine(LogLevel.Verbose, "-----------------------cursetbri:" + briSetVcpVal.ToString() + ", briupval:" + briUnfocusVal.ToString());

                // Brighttimer_Tick clears the stack, so the body runs once when a value is
                // pending. The 2000 ms sleep then blocks the calling thread before the read-back,
                // giving the monitor time to apply the set.
                while (BrightStack.Count > 0)
                {
                    int val = BrightStack.Peek();
                    Logger.LogLine(LogLevel.Verbose, "BrighttimerUnfocus_Tick BrightStack.Peek:" + val);
                    Brighttimer_Tick(null, null);
                    Thread.Sleep(2000);
                }

                // Example: the last set sent 40 and the slider was released at 40, so both fields
                // are 40 and the monitor value is read back. If the user released at 45 while 40
                // was the last value sent, nothing is read back and briUnfocusVal keeps 45.
                if (briSetVcpVal == briUnfocusVal || briSetVcpVal == -1)    //briSetVcpVal == -1 means didn't slide bar(equal to click default btn)
                {
                    BrightStack.Clear();
                    int data = 0, max = 0;

                    bool res = MISCEX.GetVCP(MISCEX.GetMonitorInfo(int.MinValue), VcpTypes.Brightness, ref data, ref max);
                    Logger.LogLine(LogLevel.Verbose, string.Format("-----------------------BrighttimerUnfocus_Tick res:{0}, now:{1}, max:{2}", res, data, max));
                    // A zero max is treated as a failed read, because it would make the slider
                    // range empty.
                    if (res && max != 0)
                    {
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                        {
                            int CurValue = Convert.ToInt32(this.lbBri.Text);
                            // The label is compared again on the UI thread. If the user moved the
                            // slider after the set, the read-back is dropped rather than
                            // overwriting the newer value.
                            if (briSetVcpVal == CurValue)
                            {
                                // The handler is detached so that writing Value and Maximum does
                                // not push onto BrightStack and send the read-back value back to
                                // the monitor as a new set. It must be reattached on every path
                                // through this block.
                                this.SliderBri.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(this.SliderBri_ValueChanged);
                                this.updateHotkeyValue("brightness", data, hDDM.iCurrMonitorIndex);
                                this.SliderBri.Maximum = max;
                                this.SliderBri.Value = data;
                                this.ntBri.MaxValue = max;
                                this.ntBri.Value = data;
                                BrightNessContrastSetting.BrightnessVal = data;
                                this.lbBri.Text = data.ToString();
                                this.bBriSetting = false;
                                this.SliderBri.ValueChanged += new RoutedPropertyChangedEventHandler<double>(this.SliderBri_ValueChanged);
                            }
                        }));
                    }
                    // The release value is cleared whenever the comparison matched, even if the
                    // read failed or the UI update was skipped.
                    briUnfocusVal = -1;
                }
                // The timer is stopped here, so it only fires again when Slider_done or
                // Brighttimer_Tick starts it.
                timerBrightunfocus.Stop();
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[BrighttimerUnfocus_Tick]:" + ex.ToString());
            }
        }

        /// <summary>
        /// Sends the newest brightness the slider queued (the same steps as Contrasttimer_Tick):
        /// to the other ALS monitors when this one leads their sync, to the matrix monitors with
        /// it, and restarts the read-back.
        /// </summary>
        private void Brighttimer_Tick(object sender, object e)
        {
            if (BrightStack.Count > 0)
            {
                // The unfocus timer is stopped while the set is built so that a read-back cannot
                // run between taking the value and recording it in briSetVcpVal.
                timerBrightunfocus.Stop();
                SendBriID++;
                bBriSetting = true;
                // Peek then Clear sends only the newest value. For example, a drag that pushed 30,
                // 31 and 32 sends 32, and 30 and 31 are never sent.
                int val = BrightStack.Peek();
                BrightStack.Clear();

                MonitorInfo info = MISCEX.GetMonitorInfo(int.MinValue);
                // The value is copied to the other ALS monitors only when this monitor supports
                // ALS, has it switched on and is the primary monitor for their sync.
                if (info != null && MISCLibrary.IsALSSupport(info) && MISCLibrary.IsPrimaryMonitorForSync(info) && MISCLibrary.IsALSOn(info))
                    MISCLibrary.SyncBrightness2AllALSMonitors(info, val);

                // IsDoMatrix fills the list of matrix monitors that get the same set. Its result
                // tells the broker whether to compare against them.
                bool needCompare = IsDoMatrix(out List<int> lstComparisonMonitors, true);
                ClassMessageBroker.Publish_GetSetVcp(MessageTypes.VcpCommand_Set, new VcpStruct
                {
                    vcptype = VcpTypes.Brightness,
                    Value = val,
                    MonitorIdx = hDDM.iCurrMonitorIndex
                }, needCompare, lstComparisonMonitors);

                // This becomes the value that BrighttimerUnfocus_Tick compares against the release
                // value and the label.
                briSetVcpVal = val;
                updateHotkeyValue("brightness", val, hDDM.iCurrMonitorIndex);
                MISCLibrary.SendAdjustedByManualEvent(info);
                // Stop followed by Start restarts the unfocus countdown from zero, so a burst of
                // ticks defers the read-back until the sends go quiet.
                timerBrightunfocus.Stop();
                timerBrightunfocus.Start();
                // Telemetry goes to its own thread so that sending it does not hold up the UI
                // thread.
                new Thread(recordTelem).Start();
            }
        }

        private void Contrasttimer_Tick(object sender, object e)
        {
            if (ContrastStack.Count > 0)
            {
                // Mirrors Brighttimer_Tick: the read-back is paused while the newest contrast
                // value is taken, sent and recorded.
                timerContrastunfocus.Stop();
                SendConID++;
                bConSetting = true;
                int val = ContrastStack.Peek();
                ContrastStack.Clear();

                MonitorInfo info = MISCEX.GetMonitorInfo(int.MinValue);
                // Unlike the brightness path, the null check here covers only the ALS sync.
                // SendAdjustedByManualEvent below still receives info as it is.
                if (info != null)
                {
                    if (MISCLibrary.IsALSSupport(info) && MISCLibrary.IsPrimaryMonitorForSync(info) &&
                        MISCLibrary.IsALSOn(info))
                    {
                        MISCLibrary.SyncContrast2AllALSMonitors(info, val);
                    }
                }

                bool needCompare = IsDoMatrix(out List<int> lstComparisonMonitors, true);
                ClassMessageBroker.Publish_GetSetVcp(MessageTypes.VcpCommand_Set, new VcpStruct
                {
                    vcptype = VcpTypes.Contrast,
                    Value = val,
                    MonitorIdx = hDDM.iCurrMonitorIndex
                }, needCompare, lstComparisonMonitors);


                conSetVcpVal = val;
                updateHotkeyValue("contrast", val, hDDM.iCurrMonitorIndex);

                MISCLibrary.SendAdjustedByManualEvent(info);

                // Both branches leave the timer freshly started. The IsEnabled test only decides
                // whether a running countdown is reset first.
                if (timerContrastunfocus.IsEnabled)
                {
                    timerContrastunfocus.Stop();
                    timerContrastunfocus.Start();
                }
                else
                {
                    timerContrastunfocus.Start();
                }

                Thread contrastSetTelem = new Thread(new ThreadStart(() =>
                {
                    // ContrastVal is read when the worker thread runs. That value comes from
                    // SliderCon_ValueChanged, so it can already be newer than the val sent above.
                    DDMHandler.GetInstance().TelemetryHandler.Send(EventTag.N0010, new TelemEventData.DisplaySettings
                    {
                        Contrast = BrightNessContrastSetting.ContrastVal.ToString()
                    });
                }));
                contrastSetTelem.Start();
            }
        }

        private void ContrasttimerUnfocus_Tick(object sender, object e)
        {
            // As with brightness, the read-back waits while the number box is shown.
            if (this.sknbCon.Visibility == Visibility.Visible) return; //If the skinNumBox is visiable means the mouse hover the control.

            Logger.LogLine(LogLevel.Verbose, "~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~conSetVcpVal:" + conSetVcpVal.ToString() + ", conUnfocusVal:" + conUnfocusVal.ToString());

            // Flushes a pending value first. The sleep blocks this thread for 2000 ms after the
            // send.
            while (ContrastStack.Count > 0)
            {
                int val = ContrastStack.Peek();
                Logger.LogLine(LogLevel.Verbose, "ContrasttimerUnfocus_Tick ContrastStack.Peek:" + val);
                Contrasttimer_Tick(null, null);
                Thread.Sleep(2000);
            }

            if (conSetVcpVal == conUnfocusVal || conSetVcpVal == -1)    //conSetVcpVal == -1 means didn't slide bar(equal to click default btn)
            {
                // The contrast read-back runs on a worker thread, and the timer is stopped below
                // without waiting for it. The stack clear, the monitor read and the conUnfocusVal
                // reset therefore happen after this method returns.
                Thread setConDefaultTreadthread = new Thread(new ThreadStart(() =>
                {
                    ContrastStack.Clear();
                    int data = 0, max = 0;

                    bool res = MISCEX.GetVCP(MISCEX.GetMonitorInfo(int.MinValue), VcpTypes.Contrast, ref data, ref max);

                    Logger.LogLine(LogLevel.Verbose, "~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ContrasttimerUnfocus_Tick" + data.ToString());

                    // Only max is tested here. When max is 0 the thread returns before
                    // conUnfocusVal is reset to -1.
                    if (max == 0)
                    {
                        return;
                    }

                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                   {
                       int CurValue = Convert.ToInt32(this.lbCont.Text);
                       // As for brightness, the read-back is applied only if the label still shows
                       // the last value sent.
                       if (conSetVcpVal == CurValue)
                       {
                           // Detaching prevents the write of the read-back from re-entering
                           // SliderCon_ValueChanged and queuing it as a new contrast set.
                           this.SliderCon.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(this.SliderCon_ValueChanged);
                           this.updateHotkeyValue("contrast", data, hDDM.iCurrMonitorIndex);
                           this.SliderCon.Maximum = max;
                           this.SliderCon.Value = data;
                           BrightNessContrastSetting.ContrastVal = data;
                           this.lbCont.Text = data.ToString();
                           this.ntCon.Value = data;
                           this.bConSetting = false;
                           this.SliderCon.ValueChanged += new RoutedPropertyChangedEventHandler<double>(this.SliderCon_ValueChanged);
                       }
                   }));
                    conUnfocusVal = -1;
                }));

                setConDefaultTreadthread.Start();
            }
            timerContrastunfocus.Stop();
        }

        private void MatrixSwitch_Toggled(object sender, RoutedEventArgs e)
        {
            try
            {
                // The user setting is saved before the monitor lookup, so turning the switch is
                // remembered even when no monitor info is available.
                DDMUserSettings.setDisplayMatrixEnable(MatrixSwitch.IsOn);

                MonitorInfo info = MISCEX.GetMonitorInfo(int.MinValue);
                if (info == null) return;

                VCPValue vcpbvalue = info.vcpValues.GetVCPValue(VcpTypes.Brightness);
                VCPValue vcpcvalue = info.vcpValues.GetVCPValue(VcpTypes.Contrast);
                // The values come from info.vcpValues as they stand, with no new read from the
                // monitor.
                int currentValue = vcpbvalue.Now;

                if (MatrixSwitch.IsOn)
                {
                    // Color mode is synced before brightness and contrast, so the matrix monitors
                    // get the preset first.
                    MatrixSyncColor(info);

                    List<int> lstComparisonMonitors;
                    // This call is made for the list it fills. Both publishes below pass true for
                    // the compare flag.
                    bool needCompare = IsDoMatrix(out lstComparisonMonitors, true);
                    ClassMessageBroker.Publish_GetSetVcp(MessageTypes.VcpCommand_Set, new VcpStruct
                    {
                        vcptype = VcpTypes.Brightness,
                        Value = currentValue,
                        MonitorIdx = hDDM.iCurrMonitorIndex
                    }, true, lstComparisonMonitors);
                    currentValue = vcpcvalue.Now;
                    ClassMessageBroker.Publish_GetSetVcp(MessageTypes.VcpCommand_Set, new VcpStruct
                    {
                        vcptype = VcpTypes.Contrast,
                        Value = currentValue,
                        MonitorIdx = hDDM.iCurrMonitorIndex
                    }, true, lstComparisonMonitors);

                    // Turning the switch off sends nothing to the monitors. Only the telemetry and
                    // the hotkey handler flags below change.
                    MISCLibrary.SendAdjustedByManualEvent(info);
                    updateHotkeyValue("brightness", vcpbvalue.Now, hDDM.iCurrMonitorIndex);
                    updateHotkeyValue("contrast", vcpcvalue.Now, hDDM.iCurrMonitorIndex);
                }

                var status = MatrixSwitch.IsOn ? "on" : "off";
                DDMHandler.GetInstance().TelemetryHandler.Send(EventTag.N0304, new TelemEventData.ApplicationSettings
                {
                    Display_Matrix = status
                });
                // The hotkey handler keeps its own copy of the switch state and enabled state, so
                // it must be updated after every toggle.
                BCHKHandler.GetInstance().bMatrixOn = MatrixSwitch.IsOn;
                BCHKHandler.GetInstance().bMatrixEnable = MatrixSwitch.IsEnabled;
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "[MatrixSwitch_Toggled]error:" + ex.ToString());
            }
        }

        private void MatrixSyncColor(MonitorInfo info)
        {
            // In HDR on an SHDR-capable monitor the preset comes from the gaming controls. In
            // every other case it comes from the SDR input color value.
            if (info.ColorInfos.bSupportSHDR && info.ColorInfos.bHDROn)
            {
                try
                {
                    //[A23V009][Bug-6821] [5.14.2.8][EHD]The setting of F4 and preset mode cannot be synced after turning on the matrix in HDR - S
                    int iGamingctrl = info.vcpValues.GetGamingWidgetsControls(79).Now;
                    if (ColorPresetModeStruct.VCPF4.ContainsKey(iGamingctrl))
                    {
                        // The code is formatted as two uppercase hex digits, for example 10
                        // becomes "0A", to match the entries in each monitor's F4 capability
                        // string.
                        string strVal = iGamingctrl.ToString("X2");
                        // Only monitors in iSameModelId that also have HDR on, support SHDR and
                        // list this code under F4 get the ICC profile and preset.
                        foreach (int monitorIndex in iSameModelId)
                        {
                            if (hDDM.monitorInfos[monitorIndex].ColorInfos.bHDROn &&
                                hDDM.monitorInfos[monitorIndex].ColorInfos.bSupportSHDR &&
                                hDDM.monitorInfos[monitorIndex].CapsDataMap.ContainsKey("F4") &&
                                hDDM.monitorInfos[monitorIndex].CapsDataMap["F4"].Contains(strVal))
                            {

                                MISCEX.AutoSetICCProfile(DDMHandler.GetInstance().monitorInfos[monitorIndex], VcpTypes.SdrFunctionControl, iGamingctrl);
                                ClassMonitorControllerBase.GetInstance().MonitorInfos[monitorIndex].ColorInfos.PresetMode = iGamingctrl;
                            }
                        }
                    }
                    //[A23V009][Bug-6821] [5.14.2.8][EHD]The setting of F4 and preset mode cannot be synced after turning on the matrix in HDR - E
                }
                catch
                {

                }
            }
            else
            {
                // The SDR path maps the numeric preset to a name through VCPE2. CheckSpecialCase
                // may then rename it for the current model.
                int PresetMode = Convert.ToInt32(info.vcpValues.GetVCPValue(VcpTypes.SdrCurrentInputColor).Now);
                MISCEX.SyncColormodeE2(PresetMode, iSameModelId, true);
                string ColorName = ColorPresetModeStruct.VCPE2[PresetMode];

                //Do special check for some case - PBI 1372 - S
                string ModelName = hDDM.monitorInfos[hDDM.iCurrMonitorIndex].name;
                //[DDM2][1.12.3.0] Support O24F2X(New) - S
                ColorPresetModeStruct.CheckSpecialCase(ModelName, ref ColorName, hDDM.monitorInfos[hDDM.iCurrMonitorIndex].ColorArray);
                //[DDM2][1.12.3.0] Support O24F2X(New) - E
                //Do special check for some case - PBI 1372 - E
                byte VcpVal = 0x0;
                // Zero stands for no match. It stays 0 when the name is in none of the three
                // tables, and then nothing is published.
                VcpTypes vcpType = 0x0;    //Error case

                // The tables are tried in order DC, F0, then 14, and the first one holding the
                // name picks both the VCP code and the byte sent.
                if (ColorPresetModeStruct.VCPDC.ContainsKey(ColorName))
                {
                    vcpType = VcpTypes.BlackToneHDR;
                    VcpVal = ColorPresetModeStruct.VCPDC[ColorName];
                }
                else if (ColorPresetModeStruct.VCPF0.ContainsKey(ColorName))
                {
                    vcpType = VcpTypes.ColorModeForInputVersion2;
                    VcpVal = ColorPresetModeStruct.VCPF0[ColorName];
                }
                else if (ColorPresetModeStruct.VCP14.ContainsKey(ColorName))
                {
                    vcpType = VcpTypes.DisplayPresetSelect;
                    VcpVal = ColorPresetModeStruct.VCP14[ColorName];
                }

                if (vcpType != 0)
                {
                    List<int> lstComparisonMonitors;
                    // Here IsDoMatrix is called with false, where the brightness and contrast
                    // paths pass true.
                    bool needCompare = IsDoMatrix(out lstComparisonMonitors, false);
                    ClassMessageBroker.Publish_GetSetVcp(MessageTypes.VcpCommand_Set, new VcpStruct
                    {
                        vcptype = vcpType,
                        Value = VcpVal,
                        MonitorIdx = hDDM.iCurrMonitorIndex
                    }, true, lstComparisonMonitors);
                }
            }
        }

        private void Slider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            Slider slider = sender as Slider;
            if (slider != null)
            {
                // Releasing the mouse on either slider ends the interaction by its control name.
                // Slider_done ignores any other name.
                Slider_done(slider.Name);
            }
        }

        private void Slider_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Both counters are bumped whichever slider is pressed, and mousedown stays set until
            // Slider_done clears it.
            SendBriID++;
            SendConID++;
            mousedown = true;
            Logger.LogLine(LogLevel.Verbose, $"!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! Slider_PreviewMouseDown, SendBriID {SendBriID}, SendConID {SendConID}");
        }

        private void Slider_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keyboard adjustment is bracketed the same way as a mouse drag, with KeyDown opening
            // the interaction and KeyUp closing it.
            SendBriID++;
            SendConID++;
            mousedown = true;
            Logger.LogLine(LogLevel.Verbose, $"!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! Slider_PreviewKeyDown, SendBriID {SendBriID}, SendConID {SendConID}");

        }

        private void Slider_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            Slider slider = sender as Slider;
            if (slider != null)
            {
                Slider_done(slider.Name);
            }
        }

        private void Slider_done(string Name)
        {
            var handler = DDMHandler.GetInstance();

            //===> Don't care resetBtn
            switch (Name)
            {
                case "SliderBri":
                    // The value at release is what the unfocus tick compares with the last value
                    // sent, before it reads the monitor back.
                    briUnfocusVal = Convert.ToInt32(SliderBri.Value);
                    // Either branch leaves the countdown freshly started, so the read-back waits a
                    // full interval after the last release.
                    if (timerBrightunfocus.IsEnabled)
                    {
                        timerBrightunfocus.Stop();
                        timerBrightunfocus.Start();
                    }
                    else
                    {
                        timerBrightunfocus.Start();
                    }
                    break;
                case "SliderCon":
                    conUnfocusVal = Convert.ToInt32(SliderCon.Value);
                    if (timerContrastunfocus.IsEnabled)
                    {
                        timerContrastunfocus.Stop();
                        timerContrastunfocus.Start();
                    }
                    else
                    {
                        timerContrastunfocus.Start();
                    }
                    break;
            }
            // mousedown is cleared even for an unrecognized name.
            mousedown = false;
        }

        //Mouse
        private void SliderCon_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Focus is moved to the slider so the wheel adjusts it even when it was not focused.
            SliderCon.Focus();

            // One wheel notch reports a Delta of 120. With SmallChange 1, a Delta of -240 lowers
            // the value by 2, and the contrast handler then clamps anything below 25.
            SliderCon.Value += SliderCon.SmallChange * e.Delta / 120.0;

            // The release value is recorded, but no unfocus timer is started here.
            conUnfocusVal = Convert.ToInt32(SliderCon.Value);
        }

        private void SliderBri_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            SliderBri.Focus();

            SliderBri.Value += SliderBri.SmallChange * e.Delta / 120.0;

            briUnfocusVal = Convert.ToInt32(SliderBri.Value);
        }

        private void btnHotkeyBri_Click(object sender, RoutedEventArgs e)
        {
            // The window is built and shown inside a dispatcher callback. ShowDialog blocks only
            // that callback, not this click handler.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                // The full UI is brought up first so it can act as the modal owner of the hotkey
                // window.
                if (FormHandler.GetInstance().curPage != "Full")
                {
                    FormHandler.GetInstance().FullUIForm.FullUIShow(false, "");
                }
                CustomWindow HotkeyBriPage = (CustomWindow)MISC.InitCustomWindowForShowDialog("HotkeyBriPage", -1);
                HotkeyBriPage.Owner = FormHandler.GetInstance().FullUIForm;

                HotkeyBriPage.Closed += Window_Closed;
                HotkeyBriPage.ShowDialog();
            }));
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        //PBI[Bug-5737] F2 quick BC +/- key function for NB only - S
        /// <summary>
        /// For F2 reset Brightness & Contrast value.
        /// </summary>
        public void UpdateF2Setting()
        {
            // Runs on the dispatcher, so callers on other threads can use it. All control changes
            // happen on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                MonitorInfo info = MISCEX.GetMonitorInfo(int.MinValue);
                if (info == null)
                {
                    return;
                }
                var PrivacyModelValue = info.vcpValues.GetVCPValue(VcpTypes.PrivacyMode);
                var yearIndex = MonitorCategoryTable.GetModelYear(info.name);
                // Models with a year index of 24 or less are gated by the HDR and DCR state. Newer
                // models are gated by bits of the PrivacyMode value.
                if (yearIndex <= 24)    //Old models
                {
                    if (isHDR_ON || isDCR_ON)
                    {
                        BriEnalbeStatus.F2 = false;
                        UpdateBriEnableStatus();
                        briConProperty.IsBriEnabled = false;
                        tbReset.IsEnabled = false;
                        MatrixSwitch.IsEnabled = false;
                        BCHKHandler.GetInstance().bMatrixEnable = false;
                        // Hiding the number box also runs Slider_done, which restarts the
                        // brightness unfocus timer.
                        HideNtBri();
                    }
                    else
                    {
                        BriEnalbeStatus.F2 = true;
                        UpdateBriEnableStatus();
                        briConProperty.IsBriEnabled = true;
                        tbReset.IsEnabled = true;
                        MatrixSwitch.IsEnabled = true;
                        BCHKHandler.GetInstance().bMatrixEnable = true;
                    }

                    // For old models bit 0x200 affects only the contrast controls. The brightness
                    // side still follows HDR/DCR alone.
                    bool statusYamaha = (PrivacyModelValue.Now & 0x200) != 0;
                    SliderCon.IsEnabled = !statusYamaha;
                    briConProperty.IsConEnabled = !statusYamaha;
                }

                else                    //New model
                {
                    // Example: Now = 0x201 sets both flags and disables brightness, contrast,
                    // reset, hotkey and matrix. Now = 0x001 disables brightness, reset, hotkey and
                    // matrix but leaves contrast enabled.
                    bool statusF2 = (PrivacyModelValue.Now & 1) != 0;
                    bool statusYamaha = (PrivacyModelValue.Now & 0x200) != 0;

                    BriEnalbeStatus.F2_0 = !statusF2;
                    UpdateBriEnableStatus();

                    briConProperty.IsBriEnabled = !statusF2;

                    SliderCon.IsEnabled = !statusYamaha;
                    briConProperty.IsConEnabled = !statusYamaha;

                    this.btnResetBri.IsEnabled = !(statusF2
                    | statusYamaha);

                    this.btnHotkeyBri.IsEnabled = !(statusF2
                    | statusYamaha);

                    this.MatrixSwitch.IsEnabled = !(statusF2
                    | statusYamaha);

                    // The hotkey handler's copy of the matrix-enabled state is kept in step with
                    // the switch.
                    BCHKHandler.GetInstance().bMatrixEnable = !(statusF2
                    | statusYamaha);
                }
            }));
        }

        private void BriArrorButton_Click(object sender, RoutedEventArgs e)
        {
            // Copying the number box value into the slider goes through SliderBri_ValueChanged,
            // which queues it as a normal brightness change.
            this.SliderBri.Value = ntBri.Value;
        }

        private void ConArrorButton_Click(object sender, RoutedEventArgs e)
        {
            this.SliderCon.Value = ntCon.Value;
        }

        private void lbBriPercent_MouseEnter(object sender, MouseEventArgs e)
        {
            if (SliderBri.IsEnabled)
            {
                // The number box is offered only while the slider is enabled, so disabled controls
                // cannot be edited through it.
                ShowNtBri();
            }
        }

        private void lbConPercent_MouseEnter(object sender, MouseEventArgs e)
        {
            if (SliderCon.IsEnabled)
            {
                ShowNtCon();
            }
        }

        private void ntBri_MouseLeave(object sender, MouseEventArgs e)
        {
            // An empty box is treated as a cancel: the box is reset from the slider instead of
            // sending a value.
            if (ntBri.Text != "")
                SliderBri.Value = ntBri.Value;
            else
                ntBri.Value = Convert.ToInt32(SliderBri.Value);
            HideNtBri();
        }
        public void ShowNtBri()
        {
            // The read-back is paused while the box is open so that it cannot overwrite the value
            // being typed.
            timerBrightunfocus.Stop();
#pragma warning disable CS0618 // Type or member is obsolete
            // Value and Text are both set from the slider so the box opens showing the current
            // level.
            ntBri.Value = Convert.ToInt32(SliderBri.Value);
#pragma warning restore CS0618 // Type or member is obsolete
            ntBri.Text = Convert.ToInt32(SliderBri.Value).ToString();
            sknbBRI.Visibility = Visibility.Visible;
            lbBriPercent.Visibility = Visibility.Collapsed;
            lbBriUnit1.Text = lbBriUnit.Text;
            // These subscriptions pair with the -= in HideNtBri, which removes them because
            // delegates for the same method and instance compare equal. Opening the box twice
            // without hiding it would attach the handlers twice.
            ntBri.downButton.Click += new RoutedEventHandler(BriArrorButton_Click);
            ntBri.upButton.Click += new RoutedEventHandler(BriArrorButton_Click);
        }

        public void HideNtBri()
        {
            lbBriPercent.Visibility = Visibility.Visible;
            sknbBRI.Visibility = Visibility.Collapsed;
            // Closing the box counts as the end of an interaction and restarts the unfocus
            // countdown, so the monitor value is read back later.
            this.Slider_done("SliderBri");
            ntBri.downButton.Click -= new RoutedEventHandler(BriArrorButton_Click);
            ntBri.upButton.Click -= new RoutedEventHandler(BriArrorButton_Click);
        }

        public void ShowNtCon()
        {
            // Same as ShowNtBri, for contrast. The unfocus timer stays stopped until HideNtCon
            // runs Slider_done.
            timerContrastunfocus.Stop();
#pragma warning disable CS0618 // Type or member is obsolete
            ntCon.Value = Convert.ToInt32(SliderCon.Value);
#pragma warning restore CS0618 // Type or member is obsolete
            ntCon.Text = Convert.ToInt32(SliderCon.Value).ToString();
            lbContPercent.Visibility = Visibility.Collapsed;
            sknbCon.Visibility = Visibility.Visible;
            ntCon.downButton.Click += new RoutedEventHandler(ConArrorButton_Click);
            ntCon.upButton.Click += new RoutedEventHandler(ConArrorButton_Click);
        }

        private void HideNtCon()
        {
            lbContPercent.Visibility = Visibility.Visible;
            sknbCon.Visibility = Visibility.Collapsed;
            // As with brightness, closing the box restarts the contrast unfocus countdown.
            this.Slider_done("SliderCon");
            ntCon.downButton.Click -= new RoutedEventHandler(ConArrorButton_Click);
            ntCon.upButton.Click -= new RoutedEventHandler(ConArrorButton_Click);
        }

        private void ntBri_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // bShift is shared by both number boxes. It is set when Shift is pressed and stays set
            // until a Tab arrives, so Shift then Tab commits the box and returns focus to the
            // slider.
            if (bShift && e.Key == Key.Tab)
            {
                bShift = false;
                ntBri_MouseLeave(sender, null);
                SliderBri.Focus();
            }
            else if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                bShift = true;
            }

            // Enter or Tab commits the typed value and closes the box.
            if (e.Key == Key.Enter || e.Key == Key.Tab)
            {
                ntBri_MouseLeave(sender, null);
            }
            if (e.Key == Key.Back || e.Key == Key.Delete)
                bLastCharInt_Bri = false;
            // Digits from the top row or the numpad set the flag to true, and every other key sets
            // it to false.
            if (e.Key <= Key.D9 && e.Key >= Key.D0 || e.Key <= Key.NumPad9 && e.Key >= Key.NumPad0)
                bLastCharInt_Bri = true;
            else
                bLastCharInt_Bri = false;
        }

        private void ntCon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Same key handling as ntBri_PreviewKeyDown, applied to the contrast box and slider.
            if (bShift && e.Key == Key.Tab)
            {
                bShift = false;
                ntCon_MouseLeave(sender, null);
                SliderCon.Focus();
            }
            else if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                bShift = true;
            }

            if (e.Key == Key.Enter || e.Key == Key.Tab)
            {
                ntCon_MouseLeave(sender, null);
            }
            if (e.Key == Key.Back || e.Key == Key.Delete)
                bLastCharInt_Con = false;
            if (e.Key <= Key.D9 && e.Key >= Key.D0 || e.Key <= Key.NumPad9 && e.Key >= Key.NumPad0)
                bLastCharInt_Con = true;
            else
                bLastCharInt_Con = false;
        }

        private void ntCon_MouseLeave(object sender, MouseEventArgs e)
        {
            // An empty box restores the slider value. Otherwise the typed value goes through
            // SliderCon_ValueChanged, which clamps anything below 25.
            if (ntCon.Text != "")
                SliderCon.Value = ntCon.Value;
            else
                ntCon.Value = Convert.ToInt32(SliderCon.Value);
            HideNtCon();
        }
    }
}
