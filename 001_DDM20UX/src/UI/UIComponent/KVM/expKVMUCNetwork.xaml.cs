/*
 * Keeps a network KVM panel in step with the SKvmControl singleton. Each StatusUpdated event is
 * posted to the UI thread. There, SetPxPLayout_exp sizes and shows up to four picture windows for
 * the current PxP mode, SetClients or SetClients_Full assigns clients to those windows, and the
 * local IP text is refreshed. Client sources, names and online flags are cached by display
 * position in arrays that initSwitchPC_NetworkKVM reads to pick the switch button, swap button,
 * drop-down list or mode text. The click and list handlers ask DDMSKvmSystemManager to change the
 * main source or swap the first two displays, then request a fresh status.
 */
using DDM2._0_UX.UI.UIComponent.NetworkKVM;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDM2._0_UX.UI.UIComponent.KVM;
using DDMExtension.DDMHandler;
using DDMextension;
using DDMextension.VelbeBex;
using VelbeBex;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;



namespace DDM2._0_UX.UI.UIComponent.KVM
{
    /// <summary>
    /// expKVMUCNetwork.xaml 的互動邏輯
    /// </summary>
    public partial class expKVMUCNetwork : UserControl
    {

        /// <summary>
        /// Monitor source per display position, filled from each client's MultipleDisplaysPosition.
        /// The field is static, so every instance of this control shares and overwrites the same
        /// values.
        /// </summary>
        private static int[] ClientSourceArray = new int[4];
        /// <summary>
        /// Maps each row of the drop-down list to a monitor source. Rows are packed from index 0,
        /// so row n is not display position n once the main or offline positions are skipped.
        /// </summary>
        private static int[] ClientSourceArray_lsPC = new int[4];
        /// <summary>
        /// Client names by display position, used as the drop-down row labels.
        /// </summary>
        private static string[] ClientNameArray = new string[4];
        /// <summary>
        /// Set while code replaces the list or changes sources, so the SelectionChanged this raises
        /// is ignored instead of switching the main source.
        /// </summary>
        private bool blockHandlers = false;

        /// <summary>
        /// The four windows in position order. Each index equals the Position assigned in onLoaded
        /// and the display position used in SetClients.
        /// </summary>
        private NetworkKvmPxPWindowView[] _pbpWindows;
        private SKvmControl _sKvmControl;
        public SKvmSetup SetupType;

        /// <summary>
        /// Last PxP mode reported by the status event. Mode 0 takes the full-screen path, and the
        /// value decides which switch controls appear.
        /// </summary>
        private static int PxPMode_exp = 0;
        private static int ClientCount = 0;
        /// <summary>
        /// Number of windows the current layout shows; SetClients makes a window visible only when
        /// its position is below this.
        /// </summary>
        int PBPWindow_count = 0;
        /// <summary>
        /// Read once in the constructor, so a change to the setting affects only a newly created
        /// control.
        /// </summary>
        private Boolean isNetworkKVMOn_exp;
        /// <summary>
        /// Display position of the client whose source is the primary one. Only SetClients_Full
        /// sets it, and the drop-down list skips that position.
        /// </summary>
        int MainSourcePosition = 0;

        private PbpRotationHelper _pbpRotationHelper;
        private List<Border> _pxpBorders;

        /// <summary>
        /// Online flag per display position. Only SetClients_Full fills it, so in PxP modes it
        /// keeps the values from the last full-screen status.
        /// </summary>
        private Boolean[] ClientIsOnline = new Boolean[4];

        internal delegate Object onDelegateHandler(MessageObject mo);
        /// <summary>
        /// Handler that supplies and stores KVM settings through a MessageObject. doDelegate
        /// invokes it directly, so it must be attached before getSetting or the setting-based click
        /// handlers run.
        /// </summary>
        internal event onDelegateHandler onDelegate;

        public expKVMUCNetwork()
        {
            InitializeComponent();
            // Array order fixes the window-to-position mapping used by every method below.
            _pbpWindows = new NetworkKvmPxPWindowView[] { PxPWindow1, PxPWindow2, PxPWindow3, PxPWindow4 };
            _sKvmControl = SKvmControl.GetInstance();
            isNetworkKVMOn_exp = DDMNetworkKVMSettings.isNetowrkKVMOn();

            // Borders that SetPxPLayout_exp lays over the windows; three of them cover all but the
            // last of up to four windows.
            _pxpBorders = new List<Border>
            {
                PxPBorder0, PxPBorder1, PxPBorder2
            };
        }


        private void onLoaded(Object sender, RoutedEventArgs e)
        {
            // Clears any flag left set. init then fills the switch controls and IP text from the
            // cached state before the first status arrives.
            blockHandlers = false;
            init();

            // Subscribing before UpdateUI lets any status the refresh raises reach this control.
            _sKvmControl.StatusUpdated += _sKvmControl_StatusUpdated;
            _sKvmControl.UpdateUI();

            // Positions 0 to 3 follow _pbpWindows order, matching the display positions that
            // clients report.
            int position = 0;
            foreach (NetworkKvmPxPWindowView pbpWindow in _pbpWindows)
            {
                pbpWindow.Position = position;
                position++;
            }

        }

        private void onUnloaded(Object sender, RoutedEventArgs e)
        {
            // Without this, the singleton's event would keep a reference to this control and keep
            // updating it after it leaves the visual tree.
            _sKvmControl.StatusUpdated -= _sKvmControl_StatusUpdated;
        }

        private void _sKvmControl_StatusUpdated(object? sender, SKvmStatusForUi status)
        {

            
            // All of this work changes WPF elements, so it is posted to the dispatcher rather than
            // run on the thread that raised the event.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, () =>
            {
                // Layout runs first because it sets PBPWindow_count, which SetClients checks. The
                // mode and client count stored next are read by initSwitchPC_NetworkKVM, which
                // both client methods call.
                SetPxPLayout_exp((InputSelectStructure.PxPModeNames)status.PxPMode, status.MonitorRotation);

                PxPMode_exp = status.PxPMode;
                this.SetupType = status.Setup;
                ClientCount = status.Clients.Count;
                // Mode 0 shows only the primary source's client, in the first window. Other modes
                // place each client at its own single-display positions.
                if (status.PxPMode == 0)
                {
                    SetClients_Full(status.Clients);

                }
                else
                {
                    SetClients(status.Clients);
                }

                // Refreshed on every status, so a change in networks or KVM enable state shows
                // without reloading the control.
                LocalIPAddress_textblock();
            }); ;
        }

        /// <summary>
        /// Packs the parameters into a MessageObject and returns whatever the onDelegate handler
        /// returns. If no handler is attached, the invocation throws NullReferenceException.
        /// </summary>
        private Object doDelegate(TargetJob job, int param1, int param2, Object obj)
        {
            MessageObject messageObject = new MessageObject();

            messageObject.job = job;
            messageObject.param1 = param1;
            messageObject.param2 = param2;
            messageObject.obj = obj;

            return onDelegate(messageObject);
        }

        /// <summary>
        /// Resets all four windows and borders. For the listed PBP modes, PbpRotationHelper then
        /// computes each window's alignment, margin, size and icon positions from the grid's
        /// current size and the monitor rotation. Any other mode shows one window that fills the
        /// grid.
        /// </summary>
        public void SetPxPLayout_exp(InputSelectStructure.PxPModeNames pxpMode, VelbeBex.Common.Proto.MonitorRotation rotation)
        {
            NetworkKvmPxPWindowView[] pxpWindows = { PxPWindow1, PxPWindow2, PxPWindow3, PxPWindow4 };

            PxPWindow1.getNetworkKvmPxPMode = pxpMode;
            PxPWindow2.getNetworkKvmPxPMode = pxpMode;
            PxPWindow3.getNetworkKvmPxPMode = pxpMode;
            PxPWindow4.getNetworkKvmPxPMode = pxpMode;

            // The mode value's upper bits are taken as the window count; for example, 33 shifted
            // right by 4 gives 2. The default branch overrides this with 1.
            PBPWindow_count = (int)pxpMode >> 4;

            // Every window starts hidden, stretched and without margin, so settings from a
            // previous mode never carry over; the branch below shows only what it needs.
            foreach (NetworkKvmPxPWindowView i in pxpWindows)
            {
                i.Visibility = System.Windows.Visibility.Hidden;
                i.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                i.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                Thickness margin = i.Margin;
                margin.Top = 0;
                margin.Bottom = 0;
                margin.Left = 0;
                margin.Right = 0;
                i.Margin = margin;
            }

            AllPxPBorderCollapsed();

            // ActualHeight and ActualWidth are 0 until the grid has been laid out, so a status
            // handled before the first layout computes zero-sized windows.
            double height_exp = PxPWindowsGrid.ActualHeight;
            double width_exp = PxPWindowsGrid.ActualWidth;
            Debug.WriteLine("height_exp = " + height_exp.ToString());
            Debug.WriteLine("width_exp = " + width_exp.ToString());

            switch (pxpMode)
            {
                case InputSelectStructure.PxPModeNames.Wide_Version2:
                case InputSelectStructure.PxPModeNames.Wide2_Version2:
                case InputSelectStructure.PxPModeNames.Wide3_Version2:
                case InputSelectStructure.PxPModeNames.Wide4_Version2:
                case InputSelectStructure.PxPModeNames.Wide5_Version2:
                case InputSelectStructure.PxPModeNames.Wide6_Version2:
                case InputSelectStructure.PxPModeNames.Wide7_Version2:
                case InputSelectStructure.PxPModeNames.Long_Version2:
                case InputSelectStructure.PxPModeNames.Long2_Version2:
                case InputSelectStructure.PxPModeNames.Long3_Version2:
                case InputSelectStructure.PxPModeNames.Long4_Version2:
                case InputSelectStructure.PxPModeNames.Long5_Version2:
                case InputSelectStructure.PxPModeNames.Long6_Version2:
                case InputSelectStructure.PxPModeNames.Long7_Version2:
                case InputSelectStructure.PxPModeNames.Single2_Version2:
                case InputSelectStructure.PxPModeNames.Single3_Version2:
                case InputSelectStructure.PxPModeNames.Single4_Version2:
                case InputSelectStructure.PxPModeNames.Single5_Version2:
                case InputSelectStructure.PxPModeNames.Double_Version2:
                case InputSelectStructure.PxPModeNames.Double2_Version2:
                case InputSelectStructure.PxPModeNames.Double3_Version2:
                case InputSelectStructure.PxPModeNames.Double4_Version2:
                case InputSelectStructure.PxPModeNames.Double5_Version2:
                case InputSelectStructure.PxPModeNames.Double6_Version2:
                case InputSelectStructure.PxPModeNames.Double7_Version2:
                case InputSelectStructure.PxPModeNames.Double8_Version2:
                case InputSelectStructure.PxPModeNames.Double9_Version2:
                case InputSelectStructure.PxPModeNames.Double10_Version2:
                case InputSelectStructure.PxPModeNames.Double11_Version2:
                case InputSelectStructure.PxPModeNames.Double12_Version2:

                    // A new helper is built on each call, so the geometry always reflects the grid
                    // size read above.
                    _pbpRotationHelper = new PbpRotationHelper(width_exp, height_exp);

                    _pbpRotationHelper.Setup(pxpMode, rotation);
                    List<PxPWindowInfo> pxpWindowInfos = _pbpRotationHelper.GetBorders();
                    // At most four infos are used because there are only four windows; any extra
                    // entries are ignored.
                    for (int i = 0; i < Math.Min(pxpWindowInfos.Count, 4); i++)
                    {
                        pxpWindows[i].VerticalAlignment = pxpWindowInfos[i].VerticalAlignment;
                        pxpWindows[i].HorizontalAlignment = pxpWindowInfos[i].HorizontalAlignment;
                        pxpWindows[i].Margin = pxpWindowInfos[i].Margin;
                        pxpWindows[i].Width = pxpWindowInfos[i].Width;
                        pxpWindows[i].Height = pxpWindowInfos[i].Height;

                        pxpWindows[i].Visibility = System.Windows.Visibility.Visible;

                        pxpWindows[i].SetArrowInfo(pxpWindowInfos[i].ArrowInfos);
                        pxpWindows[i].SetGearPosition(pxpWindowInfos[i].GearPosition);
                        pxpWindows[i].SetConnectDisconnectIconPosition(pxpWindowInfos[i].ConnectDisconnectIconPosition);
                    }

                    // Borders copy the geometry of every window but the last, capped at three.
                    // With 3 infos, windows 0 and 1 get borders; with 1 info, none do.
                    for (int i = 0; i < Math.Min(pxpWindowInfos.Count - 1, _pxpBorders.Count); i++)
                    {
                        _pxpBorders[i].VerticalAlignment = pxpWindowInfos[i].VerticalAlignment;
                        _pxpBorders[i].HorizontalAlignment = pxpWindowInfos[i].HorizontalAlignment;
                        _pxpBorders[i].Margin = pxpWindowInfos[i].Margin;
                        _pxpBorders[i].Width = pxpWindowInfos[i].Width;
                        _pxpBorders[i].Height = pxpWindowInfos[i].Height;
                        _pxpBorders[i].Visibility = System.Windows.Visibility.Visible;
                    }

                    break;

                case InputSelectStructure.PxPModeNames.NORMAL:
                default:
                    // Non-PBP modes show a single full-size window with its arrow images hidden.
                    PBPWindow_count = 1;
                    PxPWindow1.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                    PxPWindow1.Width = width_exp;
                    PxPWindow1.Height = height_exp;
                    PxPWindow1.Visibility = System.Windows.Visibility.Visible;

                    PxPWindow1.AllArrowimgCollapsed();
                    break;
            }
        }

        /// <summary>
        /// Hides every window, then walks each client's single-display positions and skips invalid
        /// ones. For each valid position it gives the client to that window and shows it only if
        /// the position falls inside the current layout count. Each client's source and name are
        /// also stored at its MultipleDisplaysPosition for the switch controls.
        /// </summary>
        public void SetClients(List<SKvmStatusForUi.Client> clients)
        {
            foreach (NetworkKvmPxPWindowView pbpWindow in _pbpWindows)
            {

                pbpWindow.Visibility = System.Windows.Visibility.Hidden;

            }

            ClientCount = clients.Count;
            this.PxPWindow1.Expander = true;
            this.PxPWindow2.Expander = true;
            this.PxPWindow3.Expander = true;
            this.PxPWindow4.Expander = true;


            foreach (SKvmStatusForUi.Client client in clients)
            {
                foreach (int position in client.SingleDisplayPositions)
                {
                    if (!CommonUtils.IsValidPosition(position))
                    {
                        continue;
                    }

                    NetworkKvmPxPWindowView window = _pbpWindows[position];

                    // If two clients list the same position, the later client in the list ends up
                    // in that window.
                    window.SetClient(client);
                    // Positions at or past PBPWindow_count get their client but stay hidden; with
                    // a count of 2, a client at position 3 is not shown.
                    if (position < PBPWindow_count)
                        window.Visibility = System.Windows.Visibility.Visible;
                }

                int multiplePosition = client.MultipleDisplaysPosition;

                // A client without a valid combined position keeps its windows but leaves the
                // arrays untouched; the continue skips only the caching below.
                if (!CommonUtils.IsValidPosition(multiplePosition))
                {
                    continue;
                }

                ClientSourceArray[multiplePosition] = client.MonitorSource;
                ClientNameArray[multiplePosition] = client.Name;
                // Rerun after each client so the controls reflect the arrays so far; with an empty
                // client list it does not run at all.
                initSwitchPC_NetworkKVM();

            }
        }

        /// <summary>
        /// Reads the primary source on a worker task, then updates the windows on the dispatcher.
        /// The client whose MonitorSource equals the primary source goes in the first window. Every
        /// client with a valid position has its source, name and online flag cached before the
        /// switch controls are rebuilt once.
        /// </summary>
        public void SetClients_Full(List<SKvmStatusForUi.Client> clients)
        {

            Task t = new Task(() =>
            {
                int MainSource = DDMSKvmSystemManager.GetInstance().PrimarySource;
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    if (PxPMode_exp != 0) return;
                    foreach (NetworkKvmPxPWindowView pbpWindow in _pbpWindows)
                    {
                        pbpWindow.Visibility = System.Windows.Visibility.Hidden;
                    }

                    ClientCount = clients.Count;
                    PxPWindow1.Expander = true;
                    this.PxPWindow2.Expander = true;
                    this.PxPWindow3.Expander = true;
                    this.PxPWindow4.Expander = true;


                    Array.Clear(ClientIsOnline, 0, ClientIsOnline.Length);
                    foreach (SKvmStatusForUi.Client client in clients)
                    {
                        // If no client matches the primary source, all windows stay hidden and
                        // MainSourcePosition keeps its previous value.
                        if (MainSource == client.MonitorSource)
                        {
                            NetworkKvmPxPWindowView window = _pbpWindows[0];

                            window.SetClient(client);
                            window.Visibility = System.Windows.Visibility.Visible;

                            // Stored before the validity check below; it is used only for
                            // comparison when the drop-down list is built.
                            MainSourcePosition = client.MultipleDisplaysPosition;
                        }



                        int multiplePosition = client.MultipleDisplaysPosition;

                        if (!CommonUtils.IsValidPosition(multiplePosition))
                        {
                            continue;
                        }
                        ClientSourceArray[multiplePosition] = client.MonitorSource;
                        ClientNameArray[multiplePosition] = client.Name;
                        ClientIsOnline[multiplePosition] = client.IsOnline;

                    }
                    // Called once after every position is cached, so the online count covers all
                    // clients.
                    initSwitchPC_NetworkKVM();
                });
            });
            t.Start();
        }

        /// <summary>
        /// Casts whatever the settings handler returns; a result that is not a KVMSetting throws
        /// InvalidCastException.
        /// </summary>
        private KVMSetting getSetting()
        {
            return (KVMSetting)doDelegate(TargetJob.GET_SETTING, 0, 0, null);
        }

        private void init()
        {

            initUIComponent();
            LocalIPAddress_textblock();
        }

        private void initUIComponent()
        {
            initSwitchPC_NetworkKVM();
        }

        /// <summary>
        /// Chooses controls from the stored PC list. Two or fewer PCs get the single switch button;
        /// more get the swap button in PxP modes or the drop-down otherwise. The list then shows
        /// "PC 1", "PC 2" and so on, with the stored index selected.
        /// </summary>
        private void initSwitchPC()
        {
            KVMSetting setting = getSetting();

            if (setting.PCList.Count <= 2)
            {
                btnSwitchPC.Visibility = Visibility.Visible;
                btnSwapScreen.Visibility = Visibility.Collapsed;
                ddBtnSwitchPC.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (PxPMode_exp != 0)
                {
                    btnSwitchPC.Visibility = Visibility.Collapsed;
                    btnSwapScreen.Visibility = Visibility.Visible;
                    ddBtnSwitchPC.Visibility = Visibility.Collapsed;
                }
                else
                {
                    btnSwitchPC.Visibility = Visibility.Collapsed;
                    btnSwapScreen.Visibility = Visibility.Collapsed;
                    ddBtnSwitchPC.Visibility = Visibility.Visible;
                }

            }

            List<string> lsPC = new List<string>();

            for (int i = 0; i < setting.PCList.Count; i++)
            {
                string sPC = "PC " + Convert.ToString(i + 1);
                lsPC.Add(sPC);
            }

            // blockHandlers stays set while the items and selection are replaced, so the selection
            // this causes does not switch PCs.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, () =>
            {
                blockHandlers = true;
                lvPC.ItemsSource = lsPC;
                lvPC.SelectedIndex = setting.iPCIndex;
                blockHandlers = false;
            });


        }

        /// <summary>
        /// Picks one switch control from the cached state. Two clients in full-screen mode get the
        /// switch button, shown only if positions 0 and 1 are both online. Three or more clients
        /// with at least two online get the drop-down. Any other mode below 49 with a client gets
        /// the swap button, and mode 49 or above shows only the mode text. Everything else, or
        /// network KVM off, hides all four.
        /// </summary>
        private void initSwitchPC_NetworkKVM()
        {

            if (isNetworkKVMOn_exp == true)
            {

                // Counts online flags across all four positions, not just the first ClientCount
                // ones.
                int Current_Online_Port = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (ClientIsOnline[i] == true) Current_Online_Port++;
                }

                Logger.LogLine(LogLevel.Info, "[initSwitchPC_NetworkKVM] ClientCount = " + ClientCount.ToString());
                Logger.LogLine(LogLevel.Info, "[initSwitchPC_NetworkKVM] PxPMode_exp = " + PxPMode_exp.ToString());

                if (ClientCount == 2 && PxPMode_exp == 0)
                {

                    // Only positions 0 and 1 are checked, because the switch button toggles
                    // between those two cached sources.
                    if (ClientIsOnline[0] == false || ClientIsOnline[1] == false)
                    {
                        btnSwitchPC.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        btnSwitchPC.Visibility = Visibility.Visible;
                    }
                    

                    btnSwapScreen.Visibility = Visibility.Collapsed;
                    ddBtnSwitchPC.Visibility = Visibility.Collapsed;
                    expKVMNetworkPBPModeText.Visibility = Visibility.Collapsed;
                }
                else if (ClientCount >= 3 && PxPMode_exp == 0 && Current_Online_Port >= 2)
                {
                    btnSwitchPC.Visibility = Visibility.Collapsed;
                    btnSwapScreen.Visibility = Visibility.Collapsed;
                    ddBtnSwitchPC.Visibility = Visibility.Visible;
                    expKVMNetworkPBPModeText.Visibility = Visibility.Collapsed;
                }
                else if (ClientCount >= 1 && PxPMode_exp < 49 && PxPMode_exp != 0)
                {
                    btnSwitchPC.Visibility = Visibility.Collapsed;
                    btnSwapScreen.Visibility = Visibility.Visible;
                    ddBtnSwitchPC.Visibility = Visibility.Collapsed;
                    expKVMNetworkPBPModeText.Visibility = Visibility.Collapsed;
                }
                else if (PxPMode_exp >= 49)
                {
                    btnSwitchPC.Visibility = Visibility.Collapsed;
                    btnSwapScreen.Visibility = Visibility.Collapsed;
                    ddBtnSwitchPC.Visibility = Visibility.Collapsed;
                    expKVMNetworkPBPModeText.Visibility = Visibility.Visible;
                }
                else
                {
                    btnSwitchPC.Visibility = Visibility.Collapsed;
                    btnSwapScreen.Visibility = Visibility.Collapsed;
                    ddBtnSwitchPC.Visibility = Visibility.Collapsed;
                    expKVMNetworkPBPModeText.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                btnSwitchPC.Visibility = Visibility.Collapsed;
                btnSwapScreen.Visibility = Visibility.Collapsed;
                ddBtnSwitchPC.Visibility = Visibility.Collapsed;
                expKVMNetworkPBPModeText.Visibility = Visibility.Collapsed;

            }
                

            // In the tooltip, the "Ctrl-Ctrl" text of the resource string is replaced with the
            // configured KVM switch hotkey. If there is no hotkey setting, the method returns here
            // and the old tooltip stays.
            if (btnSwitchPC.Visibility == Visibility.Visible)
            {
                HotkeySetting setting = getHotkeySetting();
                if (setting == null) return;
                string sToolTips = global::DorreTia.Utility.LanguageLibrary.FindResourceString("KVMUCNetworkToolTip");
                sToolTips = (sToolTips == null) ? "" : sToolTips;
                HotkeyWinform kmHotkey = setting.GetHotkeyWinform(HotkeyFunTable.KVM_SWITCH);
                sToolTips = sToolTips?.Replace("Ctrl-Ctrl", kmHotkey.getDisplayString());
                btnSwitchPC.ToolTip = sToolTips;
            }

            // Rows list every online position below ClientCount except the main one, packed in
            // order. For example, with 3 clients, main at position 1 and all online, row 0 is
            // position 0 and row 1 is position 2, and ClientSourceArray_lsPC holds their two
            // sources.
            if (ddBtnSwitchPC.Visibility == Visibility.Visible)
            {
                List<string> lsPC = new List<string>();
                int i_lsPC = 0;
                for (int i = 0; i < ClientCount; i++)
                {
                    if (i == MainSourcePosition) continue;
                    if (ClientIsOnline[i] == true)
                    {
                        string sPC = ClientNameArray[i];
                        Logger.LogLine(LogLevel.Info, "sPC =" + sPC);
                        ClientSourceArray_lsPC[i_lsPC] = ClientSourceArray[i];
                        i_lsPC++;
                        lsPC.Add(sPC);
                    }
                }
                HotkeySetting setting = getHotkeySetting();
                
                string sToolTips = Application.Current.FindResource("KVMUCNetworkToolTip") as string;
                sToolTips = (sToolTips == null) ? "" : sToolTips;
                if (setting != null)
                {
                    HotkeyWinform kmHotkey = setting.GetHotkeyWinform(HotkeyFunTable.KVM_SWITCH);
                    sToolTips = sToolTips?.Replace("Ctrl-Ctrl", kmHotkey.getDisplayString());
                }

                ddBtnSwitchPC.ToolTip = sToolTips;

                // Posted and guarded so that replacing ItemsSource does not fire a main-source
                // change.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, () =>
                {
                    blockHandlers = true;
                    
                    lvPC.ItemsSource = lsPC;
                    blockHandlers = false;
                });

            }


            
        }




        private void updateTbPC()
        {
            KVMSetting setting = getSetting();

            if (setting != null)
            {
                string sPC = "PC " + Convert.ToString(setting.iPCIndex + 1);

                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, () =>
                {
                    blockHandlers = true;
                    blockHandlers = false;
                });
            }
        }

        /// <summary>
        /// Moves the stored setting to the next PC and writes it back through the handler.
        /// </summary>
        private void btnSwitchPC_Click(object sender, RoutedEventArgs e)
        {
            KVMSetting setting = getSetting();
            setting.NextPCIndex();
            doDelegate(TargetJob.SET_KVM_SETTING, 0, 0, setting);
            updateTbPC();
        }

        /// <summary>
        /// Unless the list is being rebuilt, stores the picked row as the PC index, then closes the
        /// flyout.
        /// </summary>
        private void lvPC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (blockHandlers)
                return;
            e.Handled = true;

            if (sender is ListView)
            {
                ListView listView = (sender as ListView);
                KVMSetting setting = getSetting();
                setting.SetPCIndex(listView.SelectedIndex);
                doDelegate(TargetJob.SET_KVM_SETTING, 0, 0, setting);
                updateTbPC();
            }

            ddBtnSwitchPC.Flyout.Hide();
        }

        /// <summary>
        /// Asks the manager to swap the contents of display positions 0 and 1.
        /// </summary>
        private void btnSwapScreen_Click(object sender, RoutedEventArgs e)
        {
            blockHandlers = true;

            DDMSKvmSystemManager.GetInstance().SwapSingleDisplayPositions(0, 1);

            blockHandlers = false;
        }

        /// <summary>
        /// Checks positions 0 and 1 against the current main input and makes the one that differs
        /// the main source. For example, with sources 3 and 5 cached and 3 as main, 5 becomes main.
        /// UpdateUI then requests a fresh status so the panel redraws.
        /// </summary>
        private void btnSwitchPC_Click_NetworkKVM(object sender, RoutedEventArgs e)
        {

            blockHandlers = true;
            
            int main = KvmAPI.GetMainInput();
            for(int i_ClientSourceArray = 0; i_ClientSourceArray < 2; i_ClientSourceArray++)
            {
                if (main != ClientSourceArray[i_ClientSourceArray])
                {
                    int sourceInput = ClientSourceArray[i_ClientSourceArray];
                    DDMSKvmSystemManager.GetInstance().SetMainSource(sourceInput);
                }
                else
                {
                    continue;
                }
            }
            
            blockHandlers = false;
            _sKvmControl.UpdateUI();

        }

        /// <summary>
        /// Translates the list row to a source through ClientSourceArray_lsPC, because rows skip
        /// the main and offline positions. It then makes that source the main one and requests a
        /// fresh status.
        /// </summary>
        private void lvPC_SelectionChanged_NetworkKVM(object sender, SelectionChangedEventArgs e)
        {
            if (blockHandlers)
                return;
            e.Handled = true;

            if (sender is ListView)
            {
                ListView listView = (sender as ListView);
                
                int sourceInput = ClientSourceArray_lsPC[listView.SelectedIndex];

                DDMSKvmSystemManager.GetInstance().SetMainSource(sourceInput);
            }

            ddBtnSwitchPC.Flyout.Hide();
            _sKvmControl.UpdateUI();
        }



        /// <summary>
        /// Returns the hotkey setting of the current monitor. It returns null when no monitor info
        /// is loaded, when that entry is null, or when any step throws; the exception is logged,
        /// not rethrown.
        /// </summary>
        private HotkeySetting getHotkeySetting()
        {
            try
            {
                DDMHandler ddmHandler = DDMHandler.GetInstance();

                if (ddmHandler.monitorInfos == null)
                    return null;

                MonitorInfo currMonitor = ddmHandler.monitorInfos[ddmHandler.iCurrMonitorIndex];

                if (currMonitor == null)
                    return null;
                return global::DorreTia.UISetting.ClassHotkeySetting.GetInstance().GetHotkeySetting(currMonitor);
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Error, "Get getHotkeySetting failed exception=$" + ex.Message);
                return null;
            }
        }

        private void AllPxPBorderCollapsed()
        {
            foreach (Border i in _pxpBorders)
                i.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// When network KVM is enabled and not disabled, shows the resource text with "xxx"
        /// replaced by the local IP, or a second resource text when no IP is found; a missing
        /// resource leaves the text unchanged. When it is not enabled, the IP area is collapsed,
        /// and it is shown again once network KVM is enabled.
        /// </summary>
        private void LocalIPAddress_textblock()
        {
            if (DDMNetworkKVMSettings.isNetworkKVMEnable())
            {
                expIPBorder.Visibility = Visibility.Visible;
                Setup_IPAddress.Visibility = Visibility.Visible;
                if (!DDMNetworkKVMSettings.isNetworkKVMDisable())
                {
                    string localIP = GetLocalIPAddress();
                    if (localIP != null)
                    {
                        string? Temp_String_IP = global::DorreTia.Utility.LanguageLibrary.FindResourceString("KVMPageMainNetwork5");

                        if (Temp_String_IP != null)
                        {
                            Temp_String_IP = Temp_String_IP?.Replace("xxx", localIP);
                            Setup_IPAddress.Text = Temp_String_IP;
                        }

                    }
                    else
                    {
                        string? Temp_String_IP = global::DorreTia.Utility.LanguageLibrary.FindResourceString("KVMPageMainNetwork6");

                        if (Temp_String_IP != null)
                        {
                            Setup_IPAddress.Text = Temp_String_IP;
                        }
                    }

                }
            }
            else
            {
                expIPBorder.Visibility = Visibility.Collapsed;
                Setup_IPAddress.Visibility = Visibility.Collapsed;
            }


        }

        /// <summary>
        /// Returns null when no network is available. Otherwise it returns the IP that SKvmControl
        /// reports for the local client as a string, or null if it reports none.
        /// </summary>
        public static string GetLocalIPAddress()
        {

            List<NetworkItem> networkItems = NetworkUtils.GetInstance().GetAvailableNetworks();
            if (networkItems.Count > 0)
            {
                IPAddress localIP = SKvmControl.GetInstance().GetLocalClientIP();

                return localIP?.ToString();
            }
            else return null;
        }
    }
}
