/*
 * Sets up a KVM page that shows the current key combinations for the OSD and input-switch hotkeys
 * and an image for the number of PCs. It also offers two buttons that pass fixed addresses to
 * MISCLibrary.OpenPathbyExplorer. When the page loads, onLoaded calls init and then
 * initUIComponent. Hotkey display strings are built on the calling thread, and every control
 * update is queued on the application dispatcher. Hotkey settings come from the monitor that
 * DDMHandler reports as current. Btn_Click sends a MessageObject with param1 6 through
 * OnBaseDelegate, and the shared message dialog is closed when the page unloads.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDMExtension.DDMHandler;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace DDM2._0_UX.ViewPage.KVM
{
    /// <summary>
    /// KVMPageUSB6.xaml 的互動邏輯
    /// </summary>
    public partial class KVMPageUSB6 : KVMPageBase
    {
        /// <summary>
        /// Set while a queued UI update runs. In this class only the two download handlers check
        /// it; Btn_Click does not.
        /// </summary>
        private bool blockHandlers = false;
        /// <summary>
        /// One dialog instance serves the whole page and is closed in KVMPageBase_Unloaded.
        /// </summary>
        private ShowMsgDialog showMsgDialog = new ShowMsgDialog();

        public KVMPageUSB6(onDelegateHandler dh)
        {
            OnDelegate += dh;
            InitializeComponent();
        }

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            blockHandlers = false;
            this.init();
        }
        private void KVMPageBase_Unloaded(object sender, RoutedEventArgs e)
        {
            showMsgDialog.CloseDialog();
        }

        /// <summary>
        /// Only an InvalidOperationException from the open call is caught. Because this is an async
        /// void handler, any other exception goes to the UI thread's synchronization context.
        /// </summary>
        private async void btnPCDownload_Click(object sender, RoutedEventArgs rea)
        {
            if (blockHandlers)
                return;

            string WinDDMLink = @"https://support.vendor.example/ddm";

            if (!string.IsNullOrEmpty(WinDDMLink))
            {
                try { 
                   MISCLibrary.OpenPathbyExplorer(WinDDMLink);
                }
                catch (InvalidOperationException e)
                {
                    // The failure is only logged, with the type name, the method name and the
                    // exception message; the user sees no dialog for it.
                    Logger.LogLine(LogLevel.Error, String.Format("{0} {1} exception, e = {2}", GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
                }
            }
            else
            {
                await showMsgDialog.ShowDialog("DownloadFail", "DownloadFailMsg", true);
            }
        }

        /// <summary>
        /// Follows the same path as btnPCDownload_Click, with a different fixed address.
        /// </summary>
        private async void btnMACDownload_Click(object sender, RoutedEventArgs rea)
        {
            if (blockHandlers)
                return;

            string MacDDMLink = @"https://support.vendor.example/ddpm";

            if (!string.IsNullOrEmpty(MacDDMLink))
            {
                try
                {
                    MISCLibrary.OpenPathbyExplorer(MacDDMLink);
                }
                catch (InvalidOperationException e)
                {
                    Logger.LogLine(LogLevel.Error, String.Format("{0} {1} exception, e = {2}", GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message));
                }
            }
            else
            {
                await showMsgDialog.ShowDialog("DownloadFail", "DownloadFailMsg", true);
            }
        }

        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            // This handler never sets e.Handled, so the Click event keeps routing after it runs.
            if (sender is Button)
            {
                Button btn = sender as Button;
                MessageObject mo = new MessageObject();
                mo.job = TargetJob.KVM;
                mo.param1 = 6;
                mo.obj = this;
                // For example, btnFinish sends param1 6 and param2 2. Any other name leaves param2
                // at MessageObject's default.
                switch (btn.Name)
                {
                    case "btnBack":
                        mo.param2 = 1;
                        break;
                    case "btnNext":
                        mo.param2 = 0;
                        break;
                    case "btnFinish":
                        mo.param2 = 2;
                        break;
                }
                OnBaseDelegate(mo);
            }
        }

        private void init()
        {
            initUIComponent();
        }

        private void initUIComponent()
        {
            KVMSetting setting = GetSetting();

            // Each call queues its own action at Normal priority, so the dispatcher runs them in
            // this order.
            initTbHKShiftD();
            initTbHKShiftF();
            initImgPC(setting);
        }

        private void initTbHKShiftD()
        {
            // Looking up the hotkey and formatting its text happen on the calling thread; only the
            // TextBox assignment is queued.
            var hk = getHotkeySetting();
            var hotkeyWinform = hk.GetHotkeyWinform(HotkeyFunTable.OSD);
            string displayString = hotkeyWinform.getDisplayString();

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
            new Action(() =>
            {
                blockHandlers = true;
                tbHKShiftD.Text = displayString;
                blockHandlers = false;
            }));
        }


        private void initTbHKShiftF()
        {
            var hk = getHotkeySetting();
            // Same steps as initTbHKShiftD, but for the InputSwitch function and tbHKShiftF.
            var hotkeyWinform = hk.GetHotkeyWinform(HotkeyFunTable.InputSwitch);
            string displayString = hotkeyWinform.getDisplayString();

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
            new Action(() =>
            {
                blockHandlers = true;
                tbHKShiftF.Text = displayString;
                blockHandlers = false;
            }));
        }

        private void initImgPC(KVMSetting setting)
        {
            int pcCount = setting.PCList.Count;
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
            new Action(() =>
            {
                blockHandlers = true;
                // Only counts of 2, 3 or 4 set an image, and unlike the other cases no focus or
                // automation settings are applied; any other count leaves imgPC as it was.
                switch (pcCount)
                {
                    case 2:
                        imgPC.Source = new BitmapImage(new Uri(@"pack://application:,,,/Icon/KVMPageUSB1_2PC.png"));
                        break;
                    case 3:
                        imgPC.Source = new BitmapImage(new Uri(@"pack://application:,,,/Icon/KVMPageUSB1_3PC.png"));
                        break;
                    case 4:
                        imgPC.Source = new BitmapImage(new Uri(@"pack://application:,,,/Icon/KVMPageUSB1_4PC.png"));
                        break;
                }
                blockHandlers = false;
            }));
        }

        private HotkeySetting getHotkeySetting()
        {
            DDMHandler handler = DDMHandler.GetInstance();
            // The current monitor is chosen by iCurrMonitorIndex, and its hotkey settings come
            // from the ClassHotkeySetting instance.
            MonitorInfo monitorInfo = handler.monitorInfos[handler.iCurrMonitorIndex];
            return ClassHotkeySetting.GetInstance().GetHotkeySetting(monitorInfo);
        }

    }
}
