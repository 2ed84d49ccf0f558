/*
 * Shows a panel that swaps the video inputs of picture-in-picture or picture-by-picture windows on
 * the current monitor, and closes on Escape, a mouse-up, a grid touch-up or a monitor change.
 * Loading subscribes to broker, handler and window events, which Page_Unloaded removes again, and
 * hides the full UI form. It then fills inputPxP and ps, both from cached VCP values and from a
 * live chain of requests in which each reply triggers the next. Once ps names a mode with two or
 * more windows, a VideoSwapContent is built on the dispatcher. A swap from that control exchanges
 * two inputPxP slots and sends the value to the monitor. While blockHandlers is set, closing input
 * is ignored for three seconds, and then the values are read again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using DDM2._0_UX.UI.UIComponent;
using DDMExtension.DDMHandler;
using DDMExtension.Utility;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;
using static DorreTia.Utility.PIPPBPStructure;
using static DorreTia.Utility.InputSelectStructure;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// VideoSwapPage.xaml 的互動邏輯
    /// </summary>
    public partial class VideoSwapPage : Page
    {

        /// <summary>
        /// While true, every close trigger marks its event handled and returns, so the page stays
        /// open during a swap or while the grid is cleared.
        /// </summary>
        private bool blockHandlers = false;
        /// <summary>
        /// Mode description looked up from the PIPModeFeatures value. updateGridContent builds
        /// nothing while this is null.
        /// </summary>
        private PIPPBPStructure ps = null;
        /// <summary>
        /// Slot 0 holds the low byte of ResolutionPxP, and slots 1 to 3 hold the three 5-bit fields
        /// of PbPCombinations. This same array object is handed to VideoSwapContent.
        /// </summary>
        private int[] inputPxP = new int[4];

        public VideoSwapPage()
        {
            InitializeComponent();
        }

        private void Grid_TouchUp(object sender, TouchEventArgs e)
        {
            if (blockHandlers)
            {
                e.Handled = true;
                return;
            }
            Close();
        }

        private void Close()
        {
            Window childWindow = Window.GetWindow(this);
            childWindow.Close();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Each subscription here has a matching removal in Page_Unloaded. The window hooks are
            // added here because the host window can be found only once the page sits in one.
            ClassMessageBroker.Subscribe_RecvVcpData(VCPEngine_GetDataEvent);
            ClassMessageBroker.OnMonitorChangeEvent += onMonitorChange;
            DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;
            Window childWindow = Window.GetWindow(this);
            childWindow.PreviewKeyUp += Window_PreviewKeyUp;
            childWindow.MouseUp += MouseButtonEventHandler;

            init();
            FormHandler.GetInstance().FullUIForm.Hide();
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            ClassMessageBroker.Unsubscribe_RecvVcpData(VCPEngine_GetDataEvent);
            ClassMessageBroker.OnMonitorChangeEvent -= onMonitorChange;
            DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
            Window childWindow = Window.GetWindow(this);
            childWindow.PreviewKeyUp -= Window_PreviewKeyUp;
            childWindow.MouseUp -= MouseButtonEventHandler;
        }

        /// <summary>
        /// Replies come in a chain: ResolutionPxP asks for PIPModeFeatures, which asks for
        /// PbPCombinations, whose reply refreshes the grid.
        /// </summary>
        private void VCPEngine_GetDataEvent(VcpTypes target, int data, int max)
        {
            try
            {
                switch (target)
                {
                    case VcpTypes.ResolutionPxP:
                        // Only the low byte is used. For example, data 0x0312 stores input 0x12 in
                        // slot 0.
                        int temp = data >> 8;
                        int input_source = data & 0xFF;
                        inputPxP[0] = input_source;
                        ClassMessageBroker.Publish_GetVcp(VcpTypes.PIPModeFeatures, 0, 0);
                        break;
                    case VcpTypes.PIPModeFeatures:
                        PIPPBPMode.TryGetValue(data, out ps);
                        ClassMessageBroker.Publish_GetVcp(VcpTypes.PbPCombinations, 0, 0);
                        break;
                    case VcpTypes.PbPCombinations:
                        // Shift binds tighter than &, so each field is (data >> n) & 0x1f. For
                        // example, 0x1443 gives slots 1 to 3 the values 3, 2 and 5.
                        inputPxP[1] = data & 0x1f; // 截下低五位
                        inputPxP[2] = data >> 5 & 0x1f; // 截取bit5~9
                        inputPxP[3] = data >> 10 & 0x1f; // 截取bit10~14
                        updateGridContent();
                        break;
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("{0} VCPEngine_GetDataEvent exception, e = {1}", GetType().Name, ex.ToString());
                Logger.LogLine(LogLevel.DDCCI_RW, msg);
            }
        }

        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            try
            {
                Dictionary<string, object> res;
                TargetJob job;
                // The casts throw if Value is not a dictionary holding "Job", and the catch below
                // logs that.
                res = (Dictionary<string, object>)args.Value;
                job = (TargetJob)res["Job"];
                switch (job)
                {
                    case TargetJob.CallBackAssistance_NotifyHotKeyProcessDone:
                    case TargetJob.Process_FormHandlerUpdateForm:
                        init();
                        break;
                    //畫面更新
                    case TargetJob.VCPUtilCls_UpdateUI:
                        // UpdateUI notices go to the same handler as live replies. A code above
                        // 255 makes Convert.ToByte throw, and the catch logs it.
                        VcpTypes vcp = (VcpTypes)Convert.ToByte(res["UpdateUI"]);
                        int now = Convert.ToInt32(res["NOW"]);
                        int max = Convert.ToInt32(res["MAX"]);
                        VCPEngine_GetDataEvent(vcp, now, max);
                        break;
                    case TargetJob.CallBackAssistance_UnstabeType_HotKeyAfterChange:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.DDCCI_RW, string.Format("{0} BasicRecieveEvent exception, e = {1}", GetType().Name, ex.ToString()));
            }
        }

        private void onMonitorChange()
        {
            Close();
        }

        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (blockHandlers)
            {
                e.Handled = true;
                return;
            }

            Window w = sender as Window;
            if (w != null)
            {
                if (e.Key == Key.Escape)
                {
                    w.Close();
                }
            }
        }


        private void MouseButtonEventHandler(object sender, MouseButtonEventArgs e)
        {
            if (blockHandlers)
            {
                e.Handled = true;
                return;
            }
            Close();
        }

        /// <summary>
        /// The work runs on the thread pool. The methods it calls send their UI changes through the
        /// dispatcher.
        /// </summary>
        private void init()
        {
            try
            {
                Task.Run(() =>
                {
                    initUIComponentWithVCPCache();
                });

            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.DDCCI_RW, string.Format("{0} init exception, e = {1}", GetType().Name, ex.ToString()));
            }
        }

        private void initUIComponent()
        {

            initSpContent();
        }

        //VCP Have cache
        private void initUIComponentWithVCPCache()
        {
            // This clears the grid and starts the live request chain, then decodes the cached
            // values at once. The grid can therefore be refreshed twice, and updateGridContent
            // reuses an existing control on the second pass.
            initUIComponent();
            MonitorInfo mi = MISCEX.GetMonitorInfo(int.MinValue);
            // With no monitor info, only the live request chain can fill the page.
            if (mi == null) return;
            VCPValue value = mi.GetVCPValue(VcpTypes.ResolutionPxP);
            int input_source = value.Now & 0xFF;
            inputPxP[0] = input_source;
            value = mi.GetVCPValue(VcpTypes.PIPModeFeatures);
            PIPPBPMode.TryGetValue(value.Now, out ps);
            value = mi.GetVCPValue(VcpTypes.PbPCombinations);
            inputPxP[1] = value.Now & 0x1f; // 截下低五位
            inputPxP[2] = value.Now >> 5 & 0x1f; // 截取bit5~9
            inputPxP[3] = value.Now >> 10 & 0x1f; // 截取bit10~14
            updateGridContent();
        }

        private void initSpContent()
        {
            // Clearing ps stops a control from being built until a PIPModeFeatures value has been
            // read again.
            ps = null;
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                // The previous flag is restored instead of set to false, so a block held by a
                // running swap survives the clear.
                bool wasBlocked = blockHandlers;
                blockHandlers = true;
                gridContent.Children.Clear();
                blockHandlers = wasBlocked;
            }));
            Task.Run(() =>
            {
                // This request starts the reply chain handled in VCPEngine_GetDataEvent.
                ClassMessageBroker.Publish_GetVcp(VcpTypes.ResolutionPxP, 0, 0);
            });
        }

        private void updateGridContent()
        {
            // A mode with fewer than two windows has nothing to swap.
            if (ps == null || ps.windowCount < 2)
            {
                return;
            }
            //add spContent
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                // An existing control is refreshed with init. Otherwise a new one is created and
                // its swap event is wired to onPxPInputChange.
                if (gridContent.Children.Count > 0)
                {
                    VideoSwapContent spContent = gridContent.Children[0] as VideoSwapContent;
                    spContent?.init();
                }
                else
                {
                    VideoSwapContent spContent = new VideoSwapContent(ps, inputPxP);
                    spContent.onPxPInputChange += onPxPInputChange;
                    gridContent.Children.Add(spContent);
                }
            }));
        }

        private int onPxPInputChange(int s1,int s2)
        {
            int result = int.MinValue;

            Logger.LogLine(LogLevel.DDCCI_RW, string.Format("{0} {1} s1 = {2}, s2 = {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, s1, s2));
            // s1 and s2 index inputPxP, so each must be 0 to 3. For example, swapping 0 and 2
            // turns [18, 3, 2, 5] into [2, 3, 18, 5].
            int temp = inputPxP[s1];
            inputPxP[s1] = inputPxP[s2];
            inputPxP[s2] = temp;
            // The swap command (002's PipPbpVideoSwap) puts 0xF in bits 12 to 15, the lower window
            // index in bits 4 to 7 and the other in bits 0 to 3. For example, swapping 2 and 0
            // gives 0xF002.
            int vsValue = new DdmCommon.VCP.PipPbpVideoSwap(s1, s2).Value;
            doVideoSwap(vsValue);
            return result;
        }

        private int onPxPInputSwap(int s1, int s2)
        {
            int result = int.MinValue;

            return result;
        }

        /// <summary>
        /// The statements after the await change UI elements, so this must start on the UI thread,
        /// where the await resumes.
        /// </summary>
        private async void doVideoSwap(int value)
        {
            
            Logger.LogLine(LogLevel.DDCCI_RW, string.Format("{0} {1} doVideoSwap, value = {2}", GetType().Name, MethodBase.GetCurrentMethod().Name, value.ToString("X")));
            progressRing.IsActive = true;
            // The flag and the disabled grid keep both closing input and further swaps out until
            // the monitor has had time to apply the change.
            blockHandlers = true;
            gridContent.IsEnabled = false;
            // value is passed by ref, so the number written to ImageProfile is whatever
            // SetVCPValueForSpecialCase leaves in it.
            BlackWhiteList.SetVCPValueForSpecialCase(VcpTypes.ImageProfile, ref value, int.MinValue);
            ClassMessageBroker.Publish_SetVcp(VcpTypes.ImageProfile, value);
            await Task.Delay(3000);
            // Re-reading ResolutionPxP restarts the reply chain, so inputPxP and the control are
            // refreshed from the monitor and not only from the local swap.
            ClassMessageBroker.Publish_GetVcp(VcpTypes.ResolutionPxP, 0, 0);
            gridContent.IsEnabled = true;
            // These are reset in reverse order of setting, so input is blocked until the refresh
            // request has been sent.
            blockHandlers = false;
            progressRing.IsActive = false;
        }
    }
}
