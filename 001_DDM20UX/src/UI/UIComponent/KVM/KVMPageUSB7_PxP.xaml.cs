/*
 * Shows the monitor's picture-by-picture window layout and lets the user swap which input feeds
 * which window. When loaded, it subscribes to DDMHandler's receive event and fills the shared ps
 * layout and inputPxP array, first from the monitor's cached VCP values and then from a live VCP
 * read on a separate thread. Each time those change, it rebuilds a VideoSwapContent on the UI
 * dispatcher. A swap in that control rewrites inputPxP, publishes a packed KVM port VCP value, and
 * three seconds later requests OnScreenDisplay again, whose reply comes back through
 * BasicRecieveEvent and redraws the grid. Hotkey tooltips and the Configure button follow the
 * current monitor's hotkey settings and iMST flag.
 */
using DDMExtension.DDMHandler;
using DDMExtension.Utility;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace DDM2._0_UX.UI.UIComponent.KVM
{
    public partial class KVMPageUSB7_PxP : UserControl
    {
        /// <summary>
        /// Wait dialog shown while the multiple-USB switch is applied; it is closed in onUnloaded
        /// so it does not outlive the page.
        /// </summary>
        private ModernWpf.SampleApp.ControlPages.spinnerContentDialog progressRingDialog = null;

        /// <summary>
        /// Callback into the owning page; Btn_Click sends child_page_dispatch requests through it.
        /// </summary>
        internal delegate object onDelegateHandler(MessageObject mo);

        /// <summary>
        /// Holds the single handler passed to the constructor; Btn_Click invokes it directly.
        /// </summary>
        internal event onDelegateHandler onDelegate;

        /// <summary>
        /// Set to true around programmatic changes to controls so that Btn_Click ignores events
        /// raised by those changes.
        /// </summary>
        private bool blockHandlers = false;

        /// <summary>
        /// Current PIP/PBP layout looked up from the PIPPBP VCP value; null means no known layout,
        /// and updateGridContent then draws nothing.
        /// </summary>
        private PIPPBPStructure ps = null;

        /// <summary>
        /// Input assigned to each window: slot 0 comes from the low byte of OnScreenDisplay, and
        /// slots 1 to 3 come from three 5-bit fields of the PxP value. The same array is handed to
        /// VideoSwapContent and swapped in place by onPxPInputChange.
        /// </summary>
        private int[] inputPxP = new int[] { 0, 0, 0, 0 };

        internal KVMPageUSB7_PxP(onDelegateHandler dh)
        {
            this.onDelegate += dh;

            // The dialog is created before InitializeComponent and is owned by whichever window is
            // showing at construction time.
            progressRingDialog = new ModernWpf.SampleApp.ControlPages.spinnerContentDialog();
            progressRingDialog.SetOwner(FormHandler.GetInstance()?.GetCurrentShowWindow());

            InitializeComponent();
        }

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            // Cleared on every load so that a flag left set earlier cannot keep the buttons dead.
            blockHandlers = false;
            // Subscribed on each load and removed in onUnloaded, so a page that is loaded and
            // unloaded repeatedly keeps one subscription.
            DDMHandler.GetInstance().RecieveEvent += new DDMHandler.DDMRecvDataHandler(BasicRecieveEvent);
            init();
        }

        private void onUnloaded(object sender, RoutedEventArgs e)
        {
            progressRingDialog.CloseDialog();
            // Removal with a new delegate instance works because delegates compare equal when
            // their target and method match.
            DDMHandler.GetInstance().RecieveEvent -= new DDMHandler.DDMRecvDataHandler(BasicRecieveEvent);
        }

        #region base class event override
        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            try
            {
                // args.Value must be a dictionary with a "Job" entry; a missing key or a wrong
                // type throws and is logged below.
                TargetJob job = (TargetJob)((Dictionary<string, object>)args.Value)["Job"];
                switch (job)
                {
                    case TargetJob.UpdateUI:
                        // UpdateUI payloads carry the VCP code under "UpdateUI" and its current
                        // and maximum values under "NOW" and "MAX".
                        VcpTypes item = (VcpTypes)Convert.ToByte(((Dictionary<string, object>)args.Value)["UpdateUI"]);
                        int now = Convert.ToInt32(((Dictionary<string, object>)args.Value)["NOW"]);
                        int max = Convert.ToInt32(((Dictionary<string, object>)args.Value)["MAX"]);
                        VCPEngine_GetDataEvent(item, now, max);
                        break;
                    case TargetJob.get_VCP_list:
                    case TargetJob.child_page_dispatch:
                    default:
                        MessageObject mo;
                        // Other jobs are reparsed as a MessageObject, and only an UpdateUI message
                        // is acted on, with param1 as the VCP code, param2 as the value and no
                        // maximum.
                        if (MessageObject.parseMessage(args, out mo))
                        {
                            switch (mo.job)
                            {
                                case TargetJob.UpdateUI:
                                    VCPEngine_GetDataEvent((VcpTypes)(byte)mo.param1, mo.param2, 0);
                                    break;
                            }
                        }
                        break;
                }
            }
            catch(Exception ee)
            {
                Logger.LogLine(LogLevel.ERROR, string.Format("{0} BasicRecieveEvent exception, e = {1}", this.GetType().Name, ee.ToString()));
            }
        }

        /// <summary>
        /// 填入調教值
        /// </summary>
        private void VCPEngine_GetDataEvent(VcpTypes target, int data, int max)
        {
            try
            {
                switch (target)
                {
                    case VcpTypes.OnScreenDisplay:
                        // Only the low byte is kept; for example, 0x1203 yields input 3 for slot
                        // 0.
                        inputPxP[0] = (data & 0xFF);
                        updateGridContent();
                        break;
                    case VcpTypes.PIPPBP: //PIP子码流通道显示模式
                        // A code that is not in PIPPBPMode leaves ps without a layout, so the
                        // redraw that follows returns early.
                        InputSelectStructure.PIPPBPMode.TryGetValue(data, out ps);
                        updateGridContent();
                        break;
                    case VcpTypes.PxP: //PxP window
                        // Three 5-bit fields are unpacked. For example, 0x0C41 gives slot 1 =
                        // 0x0C41 & 0x1F = 1, slot 2 = (0x0C41 >> 5) & 0x1F = 2, and slot 3 =
                        // 0x0C41 >> 10 = 3.
                        inputPxP[1] = (data & 0x1F);
                        inputPxP[2] = ((data >> 5) & 0x1F);
                        inputPxP[3] = ((data >> 10) & 0x1F);
                        updateGridContent();
                        break;
                    case VcpTypes.PortUSB_KVM_0xE5:
                        // The KVM port value is not stored; it only triggers a redraw from the
                        // current ps and inputPxP.
                        updateGridContent();
                        break;
                    case VcpTypes.EmbeddedPIPA:
                        break;
                    case VcpTypes.EmbeddedPIPB:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ee)
            {
                string funcname = string.Format("{0} VCPEngine_GetDataEvent exception, e = {1}", this.GetType().Name, ee.ToString());
                Logger.LogLine(LogLevel.ERROR, funcname);
            }
        }
        #endregion

        #region my code here
        private void init()
        {
            // Without monitor info there is nothing to read, so neither the cached nor the live
            // values are loaded.
            if (MISCEX.CheckIsMonitorInfoExist() == false)
            {
                Logger.LogLine(LogLevel.ERROR, string.Format("{0} init, IsDDMHandlerLegal = false", this.GetType().Name));
                return;
            }

            try
            {
                // Cached values are applied first for a quick first draw, then the live read
                // refreshes them; both run off the UI thread.
                Task task = Task.Run(() =>
                {
                    this.initUIComponentWithVCPCache();
                    getVCPValue();
                });
            }
            catch (Exception ee)
            {
                Logger.LogLine(LogLevel.ERROR, string.Format("{0} init exception, e = {1}", this.GetType().Name, ee.ToString()));
            }
        }

        private void getVCPValue()
        {
            // The live VCP reads block, so they run on their own thread. Their results replace the
            // cached ones, and one redraw follows all three reads.
            Thread thread = new Thread(new ThreadStart(() =>
            {
                MonitorInfo monitor = MISCEX.GetMonitorInfo();
                if (monitor == null) return;

                int data = 0;
                int max = 0;
                MISCEX.GetVCP(monitor, VcpTypes.OnScreenDisplay, ref data, ref max);
                inputPxP[0] = (data & 0xFF);
                MISCEX.GetVCP(monitor, VcpTypes.PIPPBP, ref data, ref max); //PIP子码流通道显示模式
                InputSelectStructure.PIPPBPMode.TryGetValue(data, out ps);
                MISCEX.GetVCP(monitor, VcpTypes.PxP, ref data, ref max);
                inputPxP[1] = (data & 0x1F);
                inputPxP[2] = ((data >> 5) & 0x1F);
                inputPxP[3] = ((data >> 10) & 0x1F);
                updateGridContent();
            }));

            thread.Start();
        }

        private void initUIComponent()
        {
            // Drops the layout so that nothing is drawn until a fresh OnScreenDisplay reply
            // arrives through BasicRecieveEvent.
            ps = null;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                blockHandlers = true;
                gridContent.Children.Clear();
                blockHandlers = false;
            }));


            Task.Run(() =>
            {
                ClassMessageBroker.Publish_GetVcp(VcpTypes.OnScreenDisplay, 0, 0, -1);
            });
        }

        private void initUIComponentEx()
        {
            // This clear and the rebuild queued by updateGridContent share Render priority and are
            // queued in that order, so the clear runs first.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                blockHandlers = true;
                gridContent.Children.Clear();
                blockHandlers = false;
            }));

            updateGridContent();

            // Runs after ps is set from the cache, because both hotkey texts skip their update
            // while ps is null.
            initTbHKShiftF();
            initTbHKShiftD();
            initIMST();
        }

        private void initUIComponentWithVCPCache()
        {            
            MonitorInfo monitor = MISCEX.GetMonitorInfo();
            if (monitor == null) return;

            // Reads the monitor's stored VCP values without querying the device, and decodes them
            // exactly as VCPEngine_GetDataEvent does.
            VCPValue value = monitor.GetVCPValue(VcpTypes.OnScreenDisplay);
            inputPxP[0] = (value.Now & 0xFF);
            value = monitor.GetVCPValue(VcpTypes.PIPPBP);
            InputSelectStructure.PIPPBPMode.TryGetValue(value.Now, out ps); //PIP子码流通道显示模式
            value = monitor.GetVCPValue(VcpTypes.PxP);
            inputPxP[1] = (value.Now & 0x1F);
            inputPxP[2] = ((value.Now >> 5) & 0x1F);
            inputPxP[3] = ((value.Now >> 10) & 0x1F);
            initUIComponentEx();
        }

        private void initIMST()
        {
            try
            {
                MonitorInfo monitor = MISCEX.GetMonitorInfo();
                if (monitor == null) return;
                // The Configure button is enabled only when the monitor reports iMST as false.
                bool IsEnabled = !monitor.iMST;
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    btnConfigure.IsEnabled = IsEnabled;
                }));
            }
            catch (Exception ee)
            {
                Logger.LogLine(LogLevel.ERROR, ee.ToString());
            }
        }

        private void initTbHKShiftF()
        {
            try
            {
                HotkeySetting hotkeySetting = getHotkeySetting();
                if (hotkeySetting == null || ps == null) return;
                int ndisplay = ps.windowCount;

                string str = LanguageLibrary.FindResourceString("KVMUCNetworkToolTip");
                // A missing resource string becomes empty, so the text box never receives null
                // here.
                str = (str == null) ? "" : str;
                HotkeyWinform hkwf = hotkeySetting.GetHotkeyWinform(HotkeyFunTable.HKToggleSplitScreen);
                Visibility visi = Visibility.Collapsed;
                // One window uses the split-screen hotkey and two windows use the USB variant,
                // each replacing the "Ctrl-Ctrl" placeholder. Any other count hides the text and
                // leaves the placeholder in place.
                if (ndisplay == 1)
                {
                    str = str?.Replace("Ctrl-Ctrl", hkwf.getDisplayString());
                    visi = Visibility.Visible;
                }
                else if (ndisplay == 2)
                {
                    hkwf = hotkeySetting.GetHotkeyWinform(HotkeyFunTable.HKToggleSplitScreenUSB);
                    str = str?.Replace("Ctrl-Ctrl", hkwf.getDisplayString());
                    visi = Visibility.Visible;
                }

                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    blockHandlers = true;
                    tbHKShiftF.Text = str;
                    tbHKShiftF.Visibility = visi;
                    blockHandlers = false;
                }));                
            }
            catch (Exception ee)
            {
                Logger.LogLine(LogLevel.WARN, string.Format("{0} {1} exception, e = {2}", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ee.Message));
            }
        }

        private void initTbHKShiftD()
        {
            try
            {
                HotkeySetting hotkeySetting = getHotkeySetting();
                if (hotkeySetting == null || ps == null) return;
                int ndisplay = ps.windowCount;

                string str = LanguageLibrary.FindResourceString("KVMUCNetworkToolTip");
                // Uses the same resource string but the display-assignment hotkey. Visibility is
                // left unchanged, and a missing resource stays null.
                HotkeyWinform hkwf = hotkeySetting.GetHotkeyWinform(HotkeyFunTable.HKToggleDisplayAssignment);
                str = str?.Replace("Ctrl-Ctrl", hkwf.getDisplayString());
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    blockHandlers = true;
                    tbHKShiftD.Text = str;
                    blockHandlers = false;
                }));                
            }
            catch (Exception ee)
            {
                Logger.LogLine(LogLevel.ERROR, string.Format("{0} initTbHKShiftD exception, e = {1}", this.GetType().Name, ee.Message));
            }
        }

        /// <summary>
        /// Called by the owner to reload from the cache and then from the device; it runs the
        /// cached step on the caller's thread.
        /// </summary>
        internal void invalidate()
        {
            initUIComponentWithVCPCache();
            getVCPValue();
        }

        private void updateGridContent()
        {
            // Fewer than two windows means there is nothing to swap, so the grid is left as it is.
            if (ps == null || ps.windowCount < 2) return;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                // The VideoSwapContent is replaced, as expKVMUCUSB does: it keeps a copy of the
                // inputs it is built with, so only a new one shows the monitor's latest ps and
                // inputPxP; clearing first keeps quick monitor switches from stacking controls.
                gridContent.Children.Clear();
                VideoSwapContent uc = new VideoSwapContent(ps, inputPxP);
                uc.setSpecialScaleFactor(0.3, 0.171);
                // Swaps made in the control come back to onPxPInputChange, which updates inputPxP
                // and the monitor.
                uc.onPxPInputChange += new VideoSwapContent.PxPInputChangeHandler(onPxPInputChange);
                gridContent?.Children?.Add(uc);
            }));
        }

        private int onPxPInputChange(int s1, int s2)
        {
            // Always returns int.MinValue.
            int retVal = int.MinValue;
            Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1} s1 = {2}, s2 = {3}", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, s1, s2));
            // s1 and s2 index inputPxP, so they must be 0 to 3; any other value throws
            // IndexOutOfRangeException.
            int tmp = inputPxP[s1];
            inputPxP[s1] = inputPxP[s2];
            inputPxP[s2] = tmp;
            // Packs the swap as 0xF in bits 12 to 15, s1 in bits 4 to 7 and s2 in bits 0 to 3. For
            // example, s1 = 1 and s2 = 3 give 0xF013.
            int value = (0xF << (12)) | (s1 << 4) | (s2);
            doVideoSwap(value);
            return retVal;
        }

        private async void doVideoSwap(int value)
        {
            // The packed value may be rewritten by BlackWhiteList before it is sent.
            BlackWhiteList.SetVCPValueForSpecialCase(VcpTypes.PortUSB_KVM_0xE5, ref value);
            ClassMessageBroker.Publish_SetVcp(VcpTypes.PortUSB_KVM_0xE5, value);
            // Waits before rereading so the monitor has time to apply the swap; the
            // OnScreenDisplay reply then returns through BasicRecieveEvent and redraws the grid.
            await Task.Delay(3000);
            ClassMessageBroker.Publish_GetVcp(VcpTypes.OnScreenDisplay, 0, 0, -1);
        }

        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            if (this.blockHandlers == true) return;
            e.Handled = true;
            if (sender is Button)
            {
                Button btn = sender as Button;
                switch (btn.Name)
                {
                    case "btnSwitchUSBMultiple":
                        // Shows the wait dialog with a duration of 3 while EmbeddedPIPB is set to
                        // 0xFF00.
                        progressRingDialog.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 3, FormHandler.GetInstance()?.GetCurrentShowWindow());
                        Logger.LogLine(LogLevel.ERROR, string.Format("{0} {1}, set VCPE7=0xFF00", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name));
                        ClassMessageBroker.Publish_SetVcp(VcpTypes.EmbeddedPIPB, 0xFF00);
                        break;
                    case "btnConfigure":
                        MessageObject mo = new MessageObject();
                        // Asks the owner to open the configuration child page; param2 selects
                        // which page.
                        mo.job = TargetJob.child_page_dispatch;
                        mo.param1 = 0;
                        mo.param2 = (int)IMSTPageType.Configuration;
                        mo.obj = null;
                        onDelegate.Invoke(mo);
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        #region helper function
        private HotkeySetting getHotkeySetting()
        {
            DDMHandler handler = DDMHandler.GetInstance();
            // Uses the monitor at DDMHandler's current index, which can differ from
            // MISCEX.GetMonitorInfo used elsewhere if the two sources disagree.
            MonitorInfo monitor = handler.monitorInfos[handler.iCurrMonitorIndex];
            return ClassHotkeySetting.GetInstance().GetHotkeySetting(monitor);
        }
        #endregion
    } //end of class
} //end of namespace
