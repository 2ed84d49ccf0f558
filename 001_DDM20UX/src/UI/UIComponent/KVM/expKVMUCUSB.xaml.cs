/*
 * A control that shows a monitor's KVM/USB state: the current input, the active PIP/PBP layout and
 * the input in each PxP window. It also lets the user switch the input, swap windows or switch
 * USB. It fills the shared fields ps and inputPxP from VCP values. On load and on PxPMountDelete
 * it uses the monitor's cached values. When an InputSource, PIPPBPMode or PIPPBPPos event arrives,
 * it reads the values live on a new thread. After each fill it rebuilds the text blocks, the
 * single-window input list and the swap grid through Dispatcher.BeginInvoke. User actions publish
 * set-VCP requests through ClassMessageBroker and then request InputSource again after a delay.
 * Both subscriptions are added in onLoaded and removed in onUnloaded.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ModernWpf.SampleApp.ControlPages;
using ModernWpf.Controls;
using DorreTia;
using DorreTia.Data;
using TelemEventData = DorreTia.Data.TelemEventData;
using DorreTia.Monitor;
using DorreTia.Communication;
using DorreTia.Utility;
using DorreTia.UISetting;
using DDMExtension.DDMHandler;
using DDMExtension.Utility;
using DDM2._0_UX.DorreTia.Utility;
using logger = DorreTia.Logger;

namespace DDM2._0_UX.UI.UIComponent.KVM
{
    /// <summary>
    /// expKVMUCUSB.xaml 的互動邏輯
    /// </summary>
    public partial class expKVMUCUSB : UserControl
    {
        /// <summary>
        /// Created in the constructor so that onUnloaded always has a dialog to close. Its owner is
        /// the window that was showing at construction time.
        /// </summary>
        private spinnerContentDialog? progressRingDialog;

        /// <summary>
        /// The layout for the current PIPPBPMode value. It is null when the value is not in
        /// PIPPBPMode, and then the hotkey texts, the buttons and the grid are not updated.
        /// </summary>
        private PIPPBPStructure? ps = null;
        /// <summary>
        /// Index 0 holds the low byte of InputSource, and indexes 1 to 3 hold the three 5-bit
        /// fields of PIPPBPPos. Background threads write it, and dispatcher callbacks and
        /// VideoSwapContent read it.
        /// </summary>
        private int[] inputPxP = new int[4];

        private bool blockHandlers = false;

        public expKVMUCUSB()
        {
            InitializeComponent();

            // 要先建立
            progressRingDialog = new spinnerContentDialog();
            progressRingDialog.SetOwner(FormHandler.GetInstance()?.GetCurrentShowWindow());
        }

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            ClassMessageBroker.Subscribe_RecvVcpData(VCPEngine_GetDataEvent);
            DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;

            init();
        }

        private void onUnloaded(object sender, RoutedEventArgs e)
        {
            progressRingDialog?.CloseDialog();

            ClassMessageBroker.Unsubscribe_RecvVcpData(VCPEngine_GetDataEvent);
            DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
        }

        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            try
            {
                // The payload must be a dictionary with a "Job" key. A missing key or a wrong type
                // throws, and the catch below logs it at Info level.
                TargetJob TargetJob = (TargetJob)((Dictionary<string, object>)args.Value)["Job"];
                switch (TargetJob)
                {
                    case TargetJob.GetVcp:
                        {
                            // 目前監聽傳進來的資料都是EE，為了方便.....
                            VcpTypes vcpTypes = (VcpTypes)Convert.ToByte(((Dictionary<string, object>)args.Value)["UpdateUI"]);
                            int now = Convert.ToInt32(((Dictionary<string, object>)args.Value)["NOW"]);
                            int max = Convert.ToInt32(((Dictionary<string, object>)args.Value)["MAX"]);
                            VCPEngine_GetDataEvent(vcpTypes, now, max);
                        }
                        break;

                    case TargetJob.PxPMountDelete:
                        {
                            init();
                        }
                        break;
                    case TargetJob.GetMSG:
                        {
                            MessageObject mo;
                            if (MessageObject.parseMessage(args, out mo))
                            {
                                switch (mo.job)
                                {
                                    case TargetJob.GetVcp:
                                        // Passes 0 for max, which is harmless because
                                        // VCPEngine_GetDataEvent ignores both the value and the
                                        // max.
                                        VCPEngine_GetDataEvent((VcpTypes)((byte)mo.param1), mo.param2, 0);
                                        break;
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                logger.LogLine(LogLevel.Info, string.Format("{0} BasicRecieveEvent exception, e = {1}", GetType().Name, ex.ToString()));
            }
        }
        private void VCPEngine_GetDataEvent(VcpTypes target, int data, int max)
        {
            try
            {
                // Each of the three codes re-reads all three values, so an event for any one of
                // them refreshes the whole view. Other codes are ignored.
                switch (target)
                {
                    case VcpTypes.InputSource://0x60/96
                        getVCPValue();
                        break;
                    case VcpTypes.PIPPBPMode:
                        getVCPValue();
                        break;
                    case VcpTypes.PIPPBPPos:
                        getVCPValue();
                        break;
                }
            }
            catch (Exception ex)
            {

                string log = string.Format("{0} VCPEngine_GetDataEvent exception, e = {1}", GetType().Name, ex.ToString());
                logger.LogLine(LogLevel.Info, log);
            }
        }
        private void init()
        {
            // Without monitor info, nothing is loaded and the view keeps its earlier content.
            if (!DDMExtension.Utility.MISCEX.CheckIsMonitorInfoExist())
            {
                logger.LogLine(LogLevel.Info, string.Format("{0} init, IsDDMHandlerLegal = false", GetType().Name));
                return;
            }
            try
            {
                Task.Run(() =>
                {
                    // Init ui
                    initUIComponentWithVCPCache();
                    // Must follow the cache read, because it builds the UI from the ps and
                    // inputPxP that the cache read has just set.
                    initUIComponentEx();
                });
            }
            catch (Exception ex)
            {
                logger.LogLine(LogLevel.Info, string.Format("{0} init exception, e = {1}", GetType().Name, ex.ToString()));
            }
        }
        private void getVCPValue()
        {
            // Runs the three VCP reads and the UI rebuild on a new thread each time an event
            // arrives, away from the calling thread.
            Thread updateForm = new Thread(() =>
            {
                var nMonitorID = int.MinValue;
                MonitorInfo? monitor = DDMExtension.Utility.MISCEX.GetMonitorInfo(nMonitorID);
                if (monitor == null) return;
                int nowValue = 0;
                int maxValue = 0;

                // KVM PC 
                DDMExtension.Utility.MISCEX.GetVCP(monitor, VcpTypes.InputSource, ref nowValue, ref maxValue);
                // Keeps only the low byte. Example: 0x0F11 gives 0x11, which is 17.
                inputPxP[0] = (nowValue & 0xff);

                // Pxp Mode
                DDMExtension.Utility.MISCEX.GetVCP(monitor, VcpTypes.PIPPBPMode, ref nowValue, ref maxValue);
                // On a miss, TryGetValue sets ps to null.
                InputSelectStructure.PIPPBPMode.TryGetValue(nowValue, out ps);

                // PxP Source Input
                DDMExtension.Utility.MISCEX.GetVCP(monitor, VcpTypes.PIPPBPPos, ref nowValue, ref maxValue);
                // Example: 3137 (0xC41) gives window inputs 1, 2 and 3 from bits 0-4, 5-9 and
                // 10-14.
                inputPxP[1] = (nowValue & 0x1F);
                inputPxP[2] = (nowValue >> 5) & 0x1F;
                inputPxP[3] = (nowValue >> 10) & 0x1F;

                // update ui
                updateTbPC();
                initTbHKShiftF();
                initTbHKShiftD();
                initBtn();
                updateGridContent();
            });
            updateForm.Start();
        }

        #region UI
        /// <summary>
        /// Resets ps, queues a grid clear, and then asks for InputSource on a worker task so that
        /// the reply event can refill the view.
        /// </summary>
        private void initUIComponent()
        {
            ps = null;

            // Initialize form into original state
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                blockHandlers = true;

                // 嘗試移除空間，給予他應該要有的空間
                gridContent.Children.Clear();

                blockHandlers = false;
            }));
            Task.Run(() =>
            {
                ClassMessageBroker.Publish_GetVcp(VcpTypes.InputSource);
            });
        }
        private void initUIComponentWithVCPCache()
        {
            var nMonitorID = int.MinValue;
            MonitorInfo? monitor = DDMExtension.Utility.MISCEX.GetMonitorInfo(nMonitorID);

            if (monitor == null) return;

            // Uses the same bit layout as getVCPValue, but reads the monitor's cached values
            // instead of calling GetVCP.
            inputPxP[0] = monitor.GetVCPValue(VcpTypes.InputSource).Now & 0xFF;

            var pxpModeValue = monitor.GetVCPValue(VcpTypes.PIPPBPMode).Now;
            InputSelectStructure.PIPPBPMode.TryGetValue(pxpModeValue, out ps);

            var pxpPosValue = monitor.GetVCPValue(VcpTypes.PIPPBPPos).Now;
            inputPxP[1] = (pxpPosValue & 0x1F);
            inputPxP[2] = (pxpPosValue >> 5) & 0x1F;
            inputPxP[3] = (pxpPosValue >> 10) & 0x1F;

            // Asks for a live InputSource after the cache fill, so that the reply event can
            // correct stale cached values.
            ClassMessageBroker.Publish_GetVcp(VcpTypes.InputSource);
        }

        private void initUIComponentEx()
        {
            // Initialize form into original state
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // This clear is queued before the callbacks that the update calls below it queue,
                // so on the same dispatcher it runs first.
                blockHandlers = true;
                // 嘗試移除空間，給予他應該要有的空間
                gridContent.Children.Clear();

                blockHandlers = false;
            }));

            updateTbPC();
            initTbHKShiftF();
            initTbHKShiftD();
            initBtn();
            updateGridContent();
        }
        private void initTbHKShiftF()
        {
            HotkeySetting? ssp = getHotkeySetting();
            if (ssp == null || ps == null) return;

            // The window count picks the hotkey shown in the tooltip text. One window uses the
            // left keyboard hotkey and two use the right. Any other count collapses tbHKShiftF and
            // leaves "Ctrl-Ctrl" unreplaced.
            int win = ps.windowCount;

            // update text
            string? text = LanguageLibrary.FindResourceString("KVMUCNetworkToolTip");
            if (text == null) text = ""; // 防止出現null

            HotkeyWinform hw = ssp.GetHotkeyWinform(HotkeyFunTable.KVMLeftKeyboardSetting);
            Visibility visibility = Visibility.Collapsed;
            if (win == 1)
            {
                // 2骨牌1KVM
                text = text?.Replace("Ctrl-Ctrl", hw.getDisplayString());
                visibility = Visibility.Visible;
            }
            else if (win == 2)
            {
                // 2骨牌與2KVM
                text = text?.Replace("Ctrl-Ctrl", ssp.GetHotkeyWinform(HotkeyFunTable.KVMRightKeyboardSetting).getDisplayString());
                visibility = Visibility.Visible;
            }

            // update ui
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                blockHandlers = true;
                tbHKShiftF.Text = text;
                tbHKShiftF.Visibility = visibility;
                blockHandlers = false;
            }));
        }
        private void initTbHKShiftD()
        {
            HotkeySetting? ssp = getHotkeySetting();
            if (ssp == null || ps == null) return;

            int win = ps.windowCount;

            // update text
            string? text = LanguageLibrary.FindResourceString("KVMUCNetworkToolTip");
            if (text == null) text = ""; // 防止出現null

            // Always uses the USB keyboard hotkey, whatever the window count, and never changes
            // tbHKShiftD's visibility.
            HotkeyWinform hw = ssp.GetHotkeyWinform(HotkeyFunTable.KVMUSBKeyboardSetting);
            text = text?.Replace("Ctrl-Ctrl", hw.getDisplayString());

            // update ui
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                blockHandlers = true;
                tbHKShiftD.Text = text;
                blockHandlers = false;
            }));
        }
        private void initBtn()
        {
            var nMonitorID = int.MinValue;
            MonitorInfo? monitor = DDMExtension.Utility.MISCEX.GetMonitorInfo(nMonitorID);
            if (monitor == null) return;
            KVMSetting? kvmSetting = ClassKVMSetting.GetInstance()?.GetKVMSetting(monitor);
            if (kvmSetting == null) return;

            // update ui
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (ps != null)
                {
                    // With fewer than two windows, lists the USB KVM PCs stored for this monitor's
                    // model and service tag, so the user can pick one input.
                    if (ps.windowCount < 2)
                    {
                        List<int> inputSourceLists = new MISC().getParseSupportInputList();
                        Dictionary<int, string> dInputSource = new Dictionary<int, string>();

                        var ddpi = DDMMonitorSettings.getUSBKVMPCs(kvmSetting.dsp.model, kvmSetting.dsp.serviceTag);
                        foreach (var inputId in ddpi)
                        {
                            // Every id from getUSBKVMPCs must have a default name, because the
                            // indexer throws KeyNotFoundException otherwise.
                            string inputName = InputSelectStructure.GetInputSourceNameDefault(null)[inputId];

                            dInputSource[inputId] = inputName;
                        }

                        blockHandlers = true;
                        // Detaching the handler while rebinding stops the ItemsSource and
                        // SelectedValue changes from sending an input-switch command. Removing it
                        // before adding it back also keeps it from being attached twice.
                        lvDdp.SelectionChanged -= lvDdp_SelectionChanged;
                        lvDdp.ItemsSource = dInputSource;
                        lvDdp.SelectedValuePath = "Key";
                        lvDdp.DisplayMemberPath = "Value";
                        // Matched against Key, so the entry for the current input is selected. If
                        // the input is not in the list, nothing is selected.
                        lvDdp.SelectedValue = inputPxP[0];
                        lvDdp.SelectionChanged += lvDdp_SelectionChanged;
                        blockHandlers = false;

                        spSingle.Visibility = Visibility.Visible;
                        spMultiple.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        spSingle.Visibility = Visibility.Collapsed;
                        spMultiple.Visibility = Visibility.Visible;
                        flyoutSwitchUSBSingle.Hide();
                    }
                }
            }));
        }
        private void updateTbPC()
        {
            var nMonitorID = int.MinValue;
            MonitorInfo? monitor = DDMExtension.Utility.MISCEX.GetMonitorInfo(nMonitorID);
            if (monitor == null) return;
            InputSelectSetting? issSetting = ClassInputSelect.GetInstance()?.GetInputSelectSetting(monitor);

            // update ui
            if (issSetting != null && InputSelectStructure.InputSelectNameDefault.ContainsKey(inputPxP[0]))
            {
                string sInputNameDefault = issSetting.getDisplayInputName(inputPxP[0]);

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    blockHandlers = true;
                    tbPC.Text = sInputNameDefault;
                    blockHandlers = false;
                }));
            }
        }

        private void updateGridContent()
        {
            if (ps != null)
            {
                // With fewer than two windows the grid is not rebuilt here. In that case only
                // initUIComponentEx clears it.
                if (ps.windowCount >= 2)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // 嘗試移除空間，給予他應該要有的空間
                        gridContent.Children.Clear();

                        VideoSwapContent videoSwapContent = new VideoSwapContent(ps, inputPxP);
                        videoSwapContent.setSpecialScaleFactor(0.3, 0.171);
                        videoSwapContent.onPxPInputChange += onPxPInputChange;

                        gridContent.Children.Add(videoSwapContent);
                    }));
                }
            }
        }

        private HotkeySetting? getHotkeySetting()
        {
            var nMonitorID = int.MinValue;
            MonitorInfo? monitor = DDMExtension.Utility.MISCEX.GetMonitorInfo(nMonitorID);
            if (monitor == null) return null;
            HotkeySetting? hkSetting = ClassHotkeySetting.GetInstance().GetHotkeySetting(monitor);
            return hkSetting;
        }

        /// <summary>
        /// Swaps the inputs of windows s1 and s2 locally and sends a VideoSwap command. Example: s1
        /// 1 and s2 2 give 0xF000 | 0x10 | 0x2 = 0xF012. Both indexes must be 0 to 3 or the array
        /// access throws.
        /// </summary>
        private int onPxPInputChange(int s1, int s2)
        {
            var nMonitorID = int.MinValue;

            // 改裡面的值
            int tmp1 = inputPxP[s1];
            inputPxP[s1] = inputPxP[s2];
            inputPxP[s2] = tmp1;

            int status = (0xF << 12) | (s1 << 4) | (s2 << 0);
            doVideoSwap(status);
            return nMonitorID;
        }

        private async void doVideoSwap(int value)
        {
            // The value is passed by ref, so SetVCPValueForSpecialCase can change it before it is
            // published.
            BlackWhiteList.SetVCPValueForSpecialCase(VcpTypes.VideoSwap, ref value);
            ClassMessageBroker.Publish_SetVcp(VcpTypes.VideoSwap, value);

            // Waits three seconds before requesting InputSource, whose reply event triggers a full
            // re-read.
            await Task.Delay(3000);

            ClassMessageBroker.Publish_GetVcp(VcpTypes.InputSource);
        }

        private async void lvDdp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (blockHandlers) return;
            // Marking the event handled stops SelectionChanged from bubbling up to parent
            // controls.
            e.Handled = true;

            if (sender is System.Windows.Controls.ListView lv)
            {
                // SelectedValue is the dictionary Key, because initBtn set SelectedValuePath to
                // "Key".
                int inputId = (int)lv.SelectedValue;

                // Picking the current input again sends nothing and only closes the flyout.
                if (inputId != inputPxP[0])
                {
                    ClassMessageBroker.Publish_SetVcp(VcpTypes.InputSource, inputId);

                    // When a switch is sent, the flyout stays open through this five-second wait
                    // before the read-back request.
                    await Task.Delay(5000);

                    ClassMessageBroker.Publish_GetVcp(VcpTypes.InputSource);
                }
            }

            flyoutSwitchUSBSingle.Hide();
        }

        private void btnSwitchUSBMultiple_Click(object sender, RoutedEventArgs e)
        {
            if (blockHandlers) return;
            e.Handled = true;

            // Shows the wait dialog. The request below is published with no read-back here.
            progressRingDialog?.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 3, FormHandler.GetInstance()?.GetCurrentShowWindow());

            logger.LogLine(LogLevel.Info, string.Format("{0} {1}, set VCPE7=0xFF00", GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name));
            ClassMessageBroker.Publish_SetVcp(VcpTypes.KVMUsbForNonDome, 0xFF00);//0xFF00
        }
        /// <summary>
        /// Works like lvDdp_SelectionChanged, but also sends a DISPLAYSETTINGS telemetry event with
        /// the input id as a string, and closes no flyout.
        /// </summary>
        private async void cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (blockHandlers) return;
            e.Handled = true;

            if (sender is System.Windows.Controls.ComboBox comboBox)
            {
                int inputId = (int)comboBox.SelectedValue;

                if (inputId != inputPxP[0])
                {
                    ClassMessageBroker.Publish_SetVcp(VcpTypes.InputSource, inputId);
                    DDMExtension.Utility.MISCEX.TelemetrySend(EventTag.DISPLAYSETTINGS, new TelemEventData.DisplaySettings { InputSource = inputId.ToString() });

                    await Task.Delay(5000);

                    ClassMessageBroker.Publish_GetVcp(VcpTypes.InputSource);
                }
            }
        }
        #endregion UI
    }
}
