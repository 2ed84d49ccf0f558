/*
 * Lays out up to four client window views and up to three separator borders inside PxPWindowsGrid
 * for a picture-by-picture mode and rotation, then places clients into those windows and shows a
 * hotkey hint. The constructor collects the four views and three borders into arrays and gives
 * every view the same wait-dialog callback. Page_Loaded numbers the views, decides whether
 * ConfigureScreenButton is shown, and asks the SKvmControl singleton to sync positions.
 * SetPxPLayout should run before SetClients, because it sets PBPWindow_count, which SetClients
 * uses to decide which assigned views become visible.
 */
using VelbeBex;
using DDM2._0_UX.UIComponent;
using DDM2._0_UX.ViewPage.NetworkKVM;
using DorreTia;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDMextension.VelbeBex;
using DDMExtension.Utility;
using ModernWpf.SampleApp.ControlPages;
using VelbeBex.Common.Proto;
using static VelbeBex.Common.SKvmStatusForUi;
using VelbeBex.Utils;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DDM2._0_UX.UI.UIComponent.NetworkKVM
{
    public partial class NetworkKvmSingleDisplayLayout : UserControl
    {
        /// <summary>
        /// Number of windows the current mode uses: 1 for PxPMode_Off, otherwise the mode value
        /// shifted right by four bits (a mode value of 0x31 would give 3).
        /// </summary>
        private int PBPWindow_count = 0;
        private NetworkKvmPxPWindowView[] _pbpWindows;
        /// <summary>
        /// Static, so it is shared by every instance of this control and overwritten by each
        /// SetClients call.
        /// </summary>
        private static int ClientCount;
        private SKvmControl _skvmControl;
        private bool blockHandlers = false;
        private readonly spinnerContentDialog? progressRingDialog;

        private CustomWindow window;

        // 避免多次計算且提高計算效率，故_pbpRotationHelper抽出來當成class member
        private PbpRotationHelper _pbpRotationHelper;
        /// <summary>
        /// The three separator borders; SetPxPLayout shows at most one fewer border than layout
        /// rectangles.
        /// </summary>
        private List<Border> _pxpBorders;

        public NetworkKvmSingleDisplayLayout()
        {
            InitializeComponent();

            _pbpWindows = new NetworkKvmPxPWindowView[]
            {
                PxPWindow1,
                PxPWindow2,
                PxPWindow3,
                PxPWindow4,
            };

            _skvmControl = SKvmControl.GetInstance();

            progressRingDialog = new spinnerContentDialog();
            progressRingDialog.SetOwner(FormHandler.GetInstance()?.GetCurrentShowWindow());
            // All four views share one spinner dialog. The owner is fixed once here, while the
            // callback looks up the currently shown window each time it runs.
            Action callback = () => progressRingDialog.ShowWaitDialog(LanguageLibrary.FindResourceString("PleaseWait"), 2, FormHandler.GetInstance()?.GetCurrentShowWindow());
            PxPWindow1.SetWaitingDialog(callback);
            PxPWindow2.SetWaitingDialog(callback);
            PxPWindow3.SetWaitingDialog(callback);
            PxPWindow4.SetWaitingDialog(callback);

            _pxpBorders = new List<Border>
            {
                PxPBorder0,
                PxPBorder1,
                PxPBorder2,
            };
        }
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Positions follow array order, so PxPWindow1 gets 0 and PxPWindow4 gets 3; these are
            // the indexes SetClients uses.
            int position = 0;
            foreach (var item in _pbpWindows)
            {
                item.Position = position++;
            }

            // In the designer the device query is skipped, so the button keeps its XAML
            // visibility.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                ConfigureScreenButton.Visibility = KvmAPI.GetPIPPBPSupported() ?
                Visibility.Visible : Visibility.Collapsed;
            }

            // Even where PiP/PbP is supported, the button is hidden while iMST reports on.
            if (ConfigureScreenButton.Visibility == Visibility.Visible)
            {
                var bIsMstOn = IsiMSTOn();
                if (bIsMstOn) ConfigureScreenButton.Visibility = Visibility.Collapsed;
            }

            if (Visibility == Visibility.Visible)
                _skvmControl.SyncSingleDisplayPositions();
            // Any wait dialog still open is closed once loading is done.
            progressRingDialog?.CloseDialog();
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            progressRingDialog?.CloseDialog();
        }

        /// <summary>
        /// Returns false both when no monitor info is available and when the query throws; the
        /// exception is logged. Either way the configure button stays visible.
        /// </summary>
        private bool IsiMSTOn()
        {

            try
            {
                var monitorinfo = MISCEX.GetMonitorInfo(int.MinValue);
                if (monitorinfo == null) return false;

                return monitorinfo.iMST;
            }
            catch (Exception ex)
            {
                Logger.LogLine(ex.ToString(), LogLevel.Error);
                return false;
            }
        }

        public void SetPxPLayout(InputSelectStructure.PxPModeNames pxpMode, MonitorRotation rotation)
        {
            // The local aliases only shorten the code below; they point at the same views as the
            // fields.
            var pbpWindows = _pbpWindows;
            var window0 = PxPWindow1;
            var window1 = PxPWindow2;
            var window2 = PxPWindow3;
            var window3 = PxPWindow4;

            window0.getNetworkKvmPxPMode = pxpMode;
            window1.getNetworkKvmPxPMode = pxpMode;
            window2.getNetworkKvmPxPMode = pxpMode;
            window3.getNetworkKvmPxPMode = pxpMode;

            if (pxpMode == InputSelectStructure.PxPModeNames.PxPMode_Off) PBPWindow_count = 1;
            else PBPWindow_count = (int)pxpMode >> 4;

            // Every view is first collapsed and reset to top-left with zero margin, so a placement
            // left over from the previous mode cannot remain.
            foreach (var window in pbpWindows)
            {
                window.Visibility = Visibility.Collapsed;

                window.HorizontalAlignment = HorizontalAlignment.Left;
                window.VerticalAlignment = VerticalAlignment.Top;

                var margin = window.Margin;
                margin.Top = 0;
                margin.Bottom = 0;
                margin.Left = 0;
                margin.Right = 0;

                window.Margin = margin;
            }

            AllPxPBorderCollapsed();

            // These are the grid's laid-out sizes; in WPF they stay 0 until the grid has been
            // measured and arranged.
            double height = PxPWindowsGrid.ActualHeight, width = PxPWindowsGrid.ActualWidth;

            switch (pxpMode)
            {
                case InputSelectStructure.PxPModeNames.PxPMode_UpLeftOnePx66Mode:
                case InputSelectStructure.PxPModeNames.PxPMode_UpLeftOnePx2575UpMode:
                case InputSelectStructure.PxPModeNames.PxPMode_UpLeftOnePx25DownMode:
                case InputSelectStructure.PxPModeNames.PxPMode_UpLeftOnePx25LeftMode:
                case InputSelectStructure.PxPModeNames.PxPMode_UpLeftOnePx25RightMode:
                case InputSelectStructure.PxPModeNames.PxPMode_DownLeftOnePx66Mode:
                case InputSelectStructure.PxPModeNames.PxPMode_DownLeftOnePx2575UpMode:
                case InputSelectStructure.PxPModeNames.PxPMode_DownLeftOnePx25DownMode:
                case InputSelectStructure.PxPModeNames.PxPMode_DownLeftOnePx25LeftMode:
                case InputSelectStructure.PxPModeNames.PxPMode_DownLeftOnePx25RightMode:
                case InputSelectStructure.PxPModeNames.PxPMode_UpRightOnePx66Mode:
                case InputSelectStructure.PxPModeNames.PxPMode_UpRightOnePx2575UpMode:
                case InputSelectStructure.PxPModeNames.PxPMode_UpRightOnePx25DownMode:
                case InputSelectStructure.PxPModeNames.PxPMode_UpRightOnePx25LeftMode:
                case InputSelectStructure.PxPModeNames.PxPMode_UpRightOnePx25RightMode:
                case InputSelectStructure.PxPModeNames.PxPMode_DownRightOnePx66Mode:
                case InputSelectStructure.PxPModeNames.PxPMode_DownRightOnePx2575UpMode:
                case InputSelectStructure.PxPModeNames.PxPMode_DownRightOnePx25DownMode:
                case InputSelectStructure.PxPModeNames.PxPMode_DownRightOnePx25LeftMode:
                case InputSelectStructure.PxPModeNames.PxPMode_DownRightOnePx25RightMode:
                case InputSelectStructure.PxPModeNames.PxPMode_LeftOnePx25Mode:
                case InputSelectStructure.PxPModeNames.PxPMode_LeftOnePx2575RightMode:
                case InputSelectStructure.PxPModeNames.PxPMode_LeftOnePx2575LeftMode:
                case InputSelectStructure.PxPModeNames.PxPMode_RightOnePx25Mode:
                case InputSelectStructure.PxPModeNames.PxPMode_RightOnePx2575RightMode:
                case InputSelectStructure.PxPModeNames.PxPMode_RightOnePx2575LeftMode:
                case InputSelectStructure.PxPModeNames.PxPMode_UpOnePx25Mode:
                case InputSelectStructure.PxPModeNames.PxPMode_UpOnePx2575UpMode:
                case InputSelectStructure.PxPModeNames.PxPMode_UpOnePx2575DownMode:
                case InputSelectStructure.PxPModeNames.PxPMode_DownOnePx25Mode:
                case InputSelectStructure.PxPModeNames.PxPMode_DownOnePx2575UpMode:
                case InputSelectStructure.PxPModeNames.PxPMode_DownOnePx2575DownMode:
                case InputSelectStructure.PxPModeNames.PxPMode_Left2Down2WithRightUpInsert:
                case InputSelectStructure.PxPModeNames.PxPMode_Up2Right2WithLeftDownInsert:
                case InputSelectStructure.PxPModeNames.PxPMode_Down2Left2WithRightUpInsert:
                case InputSelectStructure.PxPModeNames.PxPMode_Right2Up2WithLeftDownInsert:
                case InputSelectStructure.PxPModeNames.PxPMode_Left2Down2WithLeftUpInsert:
                case InputSelectStructure.PxPModeNames.PxPMode_Up2Right2WithRightDownInsert:
                case InputSelectStructure.PxPModeNames.PxPMode_Down2Left2WithLeftUpInsert:
                case InputSelectStructure.PxPModeNames.PxPMode_Right2Up2WithRightDownInsert:
                case InputSelectStructure.PxPModeNames.PxPMode_Left2Down2WithRightDownInsert:
                case InputSelectStructure.PxPModeNames.PxPMode_Up2Right2WithLeftUpInsert:
                case InputSelectStructure.PxPModeNames.PxPMode_Down2Left2WithRightDownInsert:
                case InputSelectStructure.PxPModeNames.PxPMode_Right2Up2WithLeftUpInsert:
                case InputSelectStructure.PxPModeNames.PxPMode_Hsplis4Horizontal:
                case InputSelectStructure.PxPModeNames.PxPMode_Vsplis4Vertical:
                    // Each listed mode is laid out by the helper. It is rebuilt for every call
                    // because the grid size can change between calls.
                    _pbpRotationHelper = new PbpRotationHelper(width, height);
                    _pbpRotationHelper.Setup(pxpMode, rotation);
                    List<PxPWindowInfo> borders = _pbpRotationHelper.GetBorders();
                    // Rectangles beyond the fourth are ignored, since only four views exist.
                    for (int i = 0; i < Math.Min(borders.Count, 4/*main window count*/); i++)
                    {
                        pbpWindows[i].VerticalAlignment = borders[i].VerticalAlignment;
                        pbpWindows[i].HorizontalAlignment = borders[i].HorizontalAlignment;
                        pbpWindows[i].Margin = borders[i].Margin;
                        pbpWindows[i].Width = borders[i].Width;
                        pbpWindows[i].Height = borders[i].Height;
                        pbpWindows[i].Visibility = Visibility.Visible;
                        pbpWindows[i].SetArrowInfo(borders[i].ArrowInfos);
                        pbpWindows[i].SetGearPosition(borders[i].GearPosition);
                        pbpWindows[i].SetConnectDisconnectIconPosition(borders[i].ConnectDisconnectIconPosition);
                    }
                    // Border i copies rectangle i, for up to Count - 1 rectangles and at most
                    // three: 4 rectangles give 3 borders and 2 give 1. With no rectangles the
                    // limit is Min(-1, 3) = -1, so no border is shown.
                    for (int i = 0; i < Math.Min(borders.Count - 1, _pxpBorders.Count); i++)
                    {
                        _pxpBorders[i].VerticalAlignment = borders[i].VerticalAlignment;
                        _pxpBorders[i].HorizontalAlignment = borders[i].HorizontalAlignment;
                        _pxpBorders[i].Margin = borders[i].Margin;
                        _pxpBorders[i].Width = borders[i].Width;
                        _pxpBorders[i].Height = borders[i].Height;
                        _pxpBorders[i].Visibility = Visibility.Visible;
                    }
                    break;
                case InputSelectStructure.PxPModeNames.PxPMode_Off:
                // PxPMode_Off and any mode not listed above use only the first view, stretched to
                // the full grid size, with its arrows hidden.
                default:
                        window0.HorizontalAlignment = HorizontalAlignment.Left;
                    window0.Width = width;
                    window0.Height = height;
                    window0.Visibility = Visibility.Visible;
                    window0.AllArrowimgCollapsed();
                    break;
            }

            // The hint is refreshed after every layout change, since whether it is shown depends
            // on PBPWindow_count.
            initHKSwitchPC();
        }

        public void SetClients(List<Client> clients)
        {
            // All views are hidden first, so a view that receives no client in this call stays
            // hidden.
            foreach (var window in _pbpWindows)
            {
                window.Visibility = Visibility.Collapsed;
            }

            ClientCount = clients.Count;
            foreach (var client in clients)
            {
                foreach (var position in client.SingleDisplayPositions)
                {
                    if (!CommonUtils.IsValidPosition(position))
                    {
                        continue;
                    }

                    // If several clients claim the same position, SetClient is called again on
                    // that view for each one, and the last call comes last.
                    var networkkvmpxpwindowview = _pbpWindows[position];
                    networkkvmpxpwindowview.SetClient(client);
                    // A view whose position is at or beyond the current window count still gets
                    // the client but stays collapsed.
                    if (position < PBPWindow_count) networkkvmpxpwindowview.Visibility = System.Windows.Visibility.Visible;
                }
            }

            // Every view's Expander is reset to false after each assignment.
            PxPWindow1.Expander = false;
            PxPWindow2.Expander = false;
            PxPWindow3.Expander = false;
            PxPWindow4.Expander = false;
        }

        public void SetFullClients(List<Client> clients)
        {
            // The main input is read on a worker thread, and the views are then updated through
            // the UI dispatcher. The method returns before either step has run.
            Task.Factory.StartNew(() =>
            {
                int MainSource = KvmAPI.GetMainInput();
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    foreach (var client in clients)
                    {
                        // Each client whose MonitorSource equals the main input is put on the
                        // first view, so with several matches the last one is set last. The other
                        // views are left as they are.
                        if (MainSource == client.MonitorSource)
                        {
                            var networkkvmpxpwindowview = _pbpWindows[0];
                            networkkvmpxpwindowview.SetClient(client);
                            networkkvmpxpwindowview.Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                });
            });
        }

        private void ConfigureScreenButton_Click(object sender, RoutedEventArgs e)
        {
            // Queued at ContextIdle, so the dialog opens only after pending input and rendering
            // work is done.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, () =>
            {
                // Both calls on window are skipped while the field is null.
                window?.Close();
                var window_ = (CustomWindow)DDM2._0_UX.DorreTia.Utility.MISC.InitCustomWindowForShowDialog("NetworkKvmConfigureScreenPage", -1);
                var parent = window?.Parent;
                // The old window's presenter content is cleared before the new page is created and
                // shown modally.
                parent?.SetValue(ContentPresenter.ContentProperty, null);
                window_.PageContent = new NetworkKvmConfigureScreenPage();
                window_.ShowDialog();
            });
        }

        private void initHKSwitchPC()
        {
            // With no hotkey setting, the method returns and HKSwitchPC keeps its current text and
            // visibility.
            HotkeySetting hotkeySetting = getHotkeySetting();
            if (hotkeySetting == null)
            {
                return;
            }

            // A missing resource becomes an empty string, so Replace below never runs on null.
            String? text = LanguageLibrary.FindResourceString("KVMUCNetworkToolTip");
            text = text == null ? "" : text;

            HotkeyWinform hotkey = hotkeySetting.GetHotkeyWinform(HotkeyFunTable.NetworkKVM);

            Visibility visibility = Visibility.Collapsed;

            // Only a single-window layout shows the hint, with the placeholder "Ctrl-Ctrl"
            // replaced by the configured hotkey's display text. Otherwise the hint is collapsed
            // and its text is set unreplaced.
            if (PBPWindow_count == 1)
            {
                text = text?.Replace("Ctrl-Ctrl", hotkey.getDisplayString());
                visibility = Visibility.Visible;
            }

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() =>
            {
                // blockHandlers is true only while these two assignments run on the UI thread.
                blockHandlers = true;
                HKSwitchPC.Text = text;
                HKSwitchPC.Visibility = visibility;
                blockHandlers = false;
            }));
        }

        /// <summary>
        /// Unlike IsiMSTOn, this has no try/catch, so an exception from the monitor query reaches
        /// initHKSwitchPC and its caller.
        /// </summary>
        private HotkeySetting? getHotkeySetting()
        {
            var monitorinfo = MISCEX.GetMonitorInfo(int.MinValue);
            if (monitorinfo == null) return null;

            return ClassHotkeySetting.GetInstance().GetHotkeySetting(monitorinfo);
        }

        private void AllPxPBorderCollapsed()
        {
            foreach (var border in _pxpBorders)
            {
                border.Visibility = Visibility.Collapsed;
            }
        }
    }
}
