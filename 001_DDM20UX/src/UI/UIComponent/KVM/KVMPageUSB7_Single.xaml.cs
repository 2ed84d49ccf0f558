/*
 * Shows up to four PC tiles on a single-monitor KVM USB page and switches the monitor's input when
 * the user picks one. Every request to the host goes through the onDelegate callback as a
 * MessageObject built by doDelegate. When the control loads, init fills in the hotkey tip, the
 * tiles and the configure button, and invalidate rebuilds the tiles later. Clicks and Enter
 * presses on a tile or its button all end in onFocusChanged, which moves the highlight border on
 * the UI thread and, on a worker thread, stores the chosen input, sets it over VCP and asks for it
 * to be read back. UI changes are queued with Dispatcher.BeginInvoke and wrapped in blockHandlers,
 * so handlers fired during those changes return early.
 */
using DorreTia.Communication;
using DorreTia.Data;
using TelemEventData = DorreTia.Data.TelemEventData;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDMExtension.DDMHandler;
using DDMExtension.Utility;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DDM2._0_UX.DorreTia.Utility;

namespace DDM2._0_UX.UI.UIComponent.KVM
{
    public partial class KVMPageUSB7_Single : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Callback supplied by the host; it receives each MessageObject and returns a result whose
        /// type depends on the job, which callers cast.
        /// </summary>
        internal delegate object onDelegateHandler(MessageObject mo);
        internal event onDelegateHandler onDelegate;
        /// <summary>
        /// Set true while a queued UI update runs; each click and key handler returns early while
        /// it is set.
        /// </summary>
        private bool blockHandlers = false; //avoid reentry issue

        internal KVMPageUSB7_Single(onDelegateHandler dh)
        {
            // The handler is attached before InitializeComponent, so it is in place by the time
            // Loaded runs init.
            onDelegate += dh;
            InitializeComponent();
        }

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            // Cleared on each load so the handlers respond again before init queues its updates.
            blockHandlers = false;
            init();
        }

        /// <summary>
        /// Packs the job and arguments into a MessageObject and returns the callback's result
        /// unchanged; onDelegate is invoked directly, so it must have a handler attached.
        /// </summary>
        private object doDelegate(TargetJob job, int param1, int param2, object obj)
        {
            MessageObject mo = new MessageObject();
            mo.job = job;
            mo.param1 = param1;
            mo.param2 = param2;
            mo.obj = obj;
            return onDelegate(mo);
        }

        private void init()
        {
            initTbHKShiftF();
            initGridPCs();
            initBtnConfigure();
        }

        private void initGridPCs()
        {
            // With param1 set to 1, the result is cast to an int array whose first item is the
            // stored PC-switch input; the same job with param1 set to 0 is cast to the KVM
            // setting.
            int[] inputIds = (int[])doDelegate(TargetJob.GetInputIdPCSwitch, 1, 0, null);
            KVMSetting setting = (KVMSetting)doDelegate(TargetJob.GetInputIdPCSwitch, 0, 0, null);
            List<KVMPCParam> dataList = setting?.PCList;
            // A null setting or PC list leaves every tile as it is.
            if (dataList == null)
            {
                return;
            }

            for (int i = 0; i < dataList.Count; i++)
            {
                // Only the first four entries map to tiles, and entry i fills tile i+1, so entry 2
                // fills grid3, btnPC3, tbPC3 and tbUSB3; any further entries are ignored.
                switch (i)
                {
                    // Every tile is compared against the same stored input, inputIds[0].
                    case 0: initGridPC(inputIds[0], grid1, btnPC1, tbPC1, tbUSB1, dataList[i]); break;
                    case 1: initGridPC(inputIds[0], grid2, btnPC2, tbPC2, tbUSB2, dataList[i]); break;
                    case 2: initGridPC(inputIds[0], grid3, btnPC3, tbPC3, tbUSB3, dataList[i]); break;
                    case 3: initGridPC(inputIds[0], grid4, btnPC4, tbPC4, tbUSB4, dataList[i]); break;
                }
            }
        }

        /// <summary>
        /// Fills one tile from a PC entry, and highlights the tile when its input is the stored
        /// one.
        /// </summary>
        private void initGridPC(int inputId, Grid grid, Button btnPC, TextBlock tbPC, TextBlock tbUSB, KVMPCParam param)
        {
            // Get current displayed monitor
            MonitorInfo? monitorInfo = MISCEX.GetMonitorInfo(Int32.MinValue);
            // Without monitor info or an input setting, the tile is neither made visible nor
            // highlighted.
            if (monitorInfo == null)
            {
                return;
            }
            InputSelectSetting? inputSelectSetting = ClassInputSelect.GetInstance()?.GetInputSelectSetting(monitorInfo);
            if (inputSelectSetting == null)
            {
                return;
            }
            string sUSB = "";
            Dictionary<int, string> dictAvailablePorts = InputSelectStructure.GetUSBUpstreamNameDefault(null);
            // A port number that is not in the default name table leaves the USB label empty.
            if (dictAvailablePorts.ContainsKey((int)param.usbUpStreamPort))
            {
                sUSB = dictAvailablePorts[(int)param.usbUpStreamPort];
            }

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                blockHandlers = true;
                grid.Visibility = System.Windows.Visibility.Visible;
                tbPC.Text = inputSelectSetting.getDisplayInputName(param.inputId);
                tbUSB.Text = sUSB;
                // Screen readers announce the button as the input name, a space, then the USB port
                // name.
                AutomationProperties.SetName(btnPC, tbPC.Text + " " + tbUSB.Text);
                blockHandlers = false;
            }));

            // This goes through onFocusChanged, which sends nothing here because the stored input
            // already equals this one.
            if (inputId == param.inputId)
            {
                onFocusChanged(grid.Name);
            }
        }

        /// <summary>
        /// Builds the hotkey tip from a localized string, putting the hotkey's display text in
        /// place of its Ctrl-Ctrl placeholder; a missing resource gives an empty tip.
        /// </summary>
        private void initTbHKShiftF()
        {
            HotkeySetting hotkeySetting = getHotkeySetting();
            int modeSwitchOption = 1;
            string? strHKShiftF = LanguageLibrary.FindResourceString("KVMUCNetworkToolTip");
            strHKShiftF = strHKShiftF == null ? "" : strHKShiftF;
            HotkeyWinform hotkeyWinform = hotkeySetting.GetHotkeyWinform(HotkeyFunTable.HKKvmUsbShare);
            System.Windows.Visibility visibility = System.Windows.Visibility.Collapsed;
            // With modeSwitchOption set to 1 here, the first branch runs and the tip shows the
            // HKKvmUsbShare hotkey.
            if (modeSwitchOption == 1)
            {
                strHKShiftF = strHKShiftF?.Replace("Ctrl-Ctrl", hotkeyWinform.getDisplayString());
                visibility = System.Windows.Visibility.Visible;
            }
            else if (modeSwitchOption == 2) //nvidia mode
            {
                strHKShiftF = strHKShiftF?.Replace("Ctrl-Ctrl", hotkeySetting.GetHotkeyWinform(HotkeyFunTable.HKKvmUsbShareAlter).getDisplayString());
                visibility = System.Windows.Visibility.Visible;
            }

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                blockHandlers = true;
                tbHKShiftF.Text = strHKShiftF;
                tbHKShiftF.Visibility = visibility;
                blockHandlers = false;
            }));
        }

        private void initBtnConfigure()
        {
            MISC misc = new MISC();
            // The configure button is shown only when the monitor reports PxP support.
            System.Windows.Visibility visibility = misc.isMonitorSupportPxP(null) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                blockHandlers = true;
                btnConfigure.Visibility = visibility;
                blockHandlers = false;
            }));
        }

        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            if (blockHandlers)
            {
                return;
            }
            // Only btnConfigure is acted on; it asks the host to show the KVM monitor panel and
            // ignores the returned value.
            e.Handled = true;
            if (sender is System.Windows.Controls.Button)
            {
                Button btn = sender as Button;
                switch (btn.Name)
                {
                    case "btnConfigure":
                        MessageObject mo = new MessageObject();
                        mo.job = TargetJob.ShowKVMMonitorPanel;
                        mo.param1 = 0;
                        mo.param2 = 7;
                        mo.obj = null;
                        onDelegate(mo);
                        break;
                }
            }
        }

        /// <summary>
        /// Clicking a tile grid passes the grid's name to onFocusChanged, which reads the tile
        /// number from the name.
        /// </summary>
        private void grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (blockHandlers)
            {
                return;
            }
            e.Handled = true;
            if (sender is System.Windows.Controls.Grid)
            {
                Grid btn = sender as Grid;
                onFocusChanged(btn.Name);
            }
        }

        /// <summary>
        /// Highlights the tile whose name ends in the given digit and switches the monitor to that
        /// tile's input. Settings are read on the calling thread, borders and the focus name change
        /// on the UI thread, and the device I/O runs on a separate thread so the UI does not wait
        /// on the VCP write or the 500 ms pause.
        /// </summary>
        private void onFocusChanged(string? componentName)
        {
            MonitorInfo? monitorInfo = MISCEX.GetMonitorInfo(Int32.MinValue);
            if (monitorInfo == null)
            {
                return;
            }
            InputSelectSetting? inputSelectSetting = ClassInputSelect.GetInstance()?.GetInputSelectSetting(monitorInfo);
            if (inputSelectSetting == null)
            {
                return;
            }

            KVMSetting setting = (KVMSetting)doDelegate(TargetJob.GetInputIdPCSwitch, 0, 0, null);
            List<KVMPCParam> dataList = setting.PCList;


            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                blockHandlers = true;
                // All four borders are collapsed first so that at most the chosen one is visible;
                // any exception, such as a name that does not end in a digit or a tile number
                // beyond the list, is swallowed and leaves every border collapsed.
                try
                {
                    /* Border */
                    Resources["VisibilityBorder1"] = System.Windows.Visibility.Collapsed;
                    Resources["VisibilityBorder2"] = System.Windows.Visibility.Collapsed;
                    Resources["VisibilityBorder3"] = System.Windows.Visibility.Collapsed;
                    Resources["VisibilityBorder4"] = System.Windows.Visibility.Collapsed;

                    int inputID = 0;
                    // The last character of the name is the tile number: "grid3" and "btnPC3" both
                    // give 3, which reads dataList[2].
                    int controlNumber = int.Parse(componentName[componentName.Length - 1].ToString());
                    switch (controlNumber)
                    {
                        case 1:
                            Resources["VisibilityBorder1"] = System.Windows.Visibility.Visible;
                            Resources["FocusPCName"] = inputSelectSetting.getDisplayInputName(dataList[0].inputId);
                            inputID = dataList[0].inputId;
                            break;

                        case 2:
                            Resources["VisibilityBorder2"] = System.Windows.Visibility.Visible;
                            Resources["FocusPCName"] = inputSelectSetting.getDisplayInputName(dataList[1].inputId);
                            inputID = dataList[1].inputId;
                            break;

                        case 3:
                            Resources["VisibilityBorder3"] = System.Windows.Visibility.Visible;
                            Resources["FocusPCName"] = inputSelectSetting.getDisplayInputName(dataList[2].inputId);
                            inputID = dataList[2].inputId;
                            break;

                        case 4:
                            Resources["VisibilityBorder4"] = System.Windows.Visibility.Visible;
                            Resources["FocusPCName"] = inputSelectSetting.getDisplayInputName(dataList[3].inputId);
                            inputID = dataList[3].inputId;
                            break;
                    }

                    // inputID stays 0 when the number is not 1 to 4, and then nothing is sent.
                    if (inputID != 0)
                    {
                        // The nested catch swallows failures on this thread; by the time the
                        // thread runs, blockHandlers may already be cleared.
                        Thread thread = new Thread(() =>
                        {
                            try
                            {
                                int[] inputIds = (int[])doDelegate(TargetJob.GetInputIdPCSwitch, 1, 0, null);
                                // Nothing is sent when the chosen input is already stored, so
                                // repeated clicks on the active tile do no device I/O.
                                if (inputIds[0] != inputID)
                                {
                                    inputIds[0] = inputID;
                                    // The stored input is updated first, then the monitor is
                                    // switched over VCP and telemetry records the new source.
                                    doDelegate(TargetJob.SetInputIdPCSwitch, 1, 0, inputIds);
                                    VCPSetAndVerifyService vcpService = new VCPSetAndVerifyService();
                                    vcpService.VCPSet(MISCEX.GetMonitorInfo(Int32.MinValue), VcpTypes.vcpInputSelect, inputID);
                                    MISCEX.TelemetrySend(EventTag.DisplayerSettingSingle, new TelemEventData.DisplaySettings { InputSource = inputID.ToString() });
                                    // After a 500 ms pause, a read of the input-select VCP is
                                    // published.
                                    Thread.Sleep(500);
                                    ClassMessageBroker.Publish_GetVcp(VcpTypes.vcpInputSelect, 0, 0);
                                }
                            }
                            catch { }
                        });
                        thread.Start();
                    }
                }
                catch { }
                blockHandlers = false;
            }));
        }

        /// <summary>
        /// Looks up the hotkey setting for the monitor at DDMHandler's current index.
        /// </summary>
        private HotkeySetting getHotkeySetting()
        {
            DDMHandler ddmHandler = DDMHandler.GetInstance();
            MonitorInfo monitorInfo = ddmHandler.monitorInfos[ddmHandler.iCurrMonitorIndex];
            return ClassHotkeySetting.GetInstance().GetHotkeySetting(monitorInfo);
        }

        /// <summary>
        /// Rebuilds the tiles from the UI thread's queue; initGridPC then queues its own updates
        /// again.
        /// </summary>
        internal void invalidate()
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                initGridPCs();
            }));
        }

        /// <summary>
        /// Pressing Enter on a focused tile grid acts like clicking it; other keys are left
        /// unhandled.
        /// </summary>
        private void grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (blockHandlers)
                {
                    return;
                }
                e.Handled = true;
                if (sender is System.Windows.Controls.Grid)
                {
                    Grid btn = sender as Grid;
                    onFocusChanged(btn.Name);
                }
            }
        }

        /// <summary>
        /// Clicking a PC button selects its tile by the same name-based path.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (blockHandlers)
            {
                return;
            }

            e.Handled = true;
            if (sender is System.Windows.Controls.Button)
            {
                Button btn = sender as Button;
                onFocusChanged(btn.Name);
            }
        }
        /// <summary>
        /// Pressing Enter on a PC button selects its tile the same way a click does.
        /// </summary>
        private void Button_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (blockHandlers)
                {
                    return;
                }
                e.Handled = true;
                if (sender is System.Windows.Controls.Button)
                {
                    Button btn = sender as Button;
                    onFocusChanged(btn.Name);
                }
            }
        }


    }
}
