/*
 * Shows and applies display settings for the monitor selected in DDMHandler: resolution and
 * refresh rate, scaling, orientation, always-extend projection and SmartHDR. Page_Loaded
 * subscribes to broker, DDMHandler and power events and then runs init, which loads the
 * per-monitor setting, fills each control and reads the SmartHDR VCP value; Page_Unloaded removes
 * the same subscriptions and saves the setting. Controls are filled through the WPF dispatcher
 * while blockHandlers is set and the change handlers are detached, so filling them does not
 * re-apply settings. User changes go through the SelectionChanged, Toggled and Click handlers to
 * MISCLibrary, MISCEX and CLI, while SmartHDR state is read on background threads and pushed back
 * through the dispatcher.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using static DorreTia.NativeStructures;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDM2._0_UX.UI.UIComponent;
using DDM2._0_UX.UIComponent;
using DDMExtension;
using DDMExtension.DDMHandler;
using DDMExtension.Utility;
using static DorreTia.Utility.DisplayConfigStructure;
using Microsoft.Win32;
using ModernWpf.Controls;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Windows.System;
using odm = DDM2._0_UX.DorreTia.Utility.MISC;

namespace DDM2._0_UX.ViewPage
{
    public partial class DisplayPage : UserControl
    {
        /// <summary>
        /// Per-monitor preferences from ClassDisplayPageSetting. It stays null until initSetting
        /// succeeds, which matters for initAlwaysInExtendMode and
        /// ShowAlwaysProjectsInExtendModeDialog; Page_Unloaded saves it only when it is set.
        /// </summary>
        DisplayPageSetting setting { get; set; }
        /// <summary>
        /// Guard flag raised while code changes controls itself or while a handler is busy. The
        /// guarded handlers return at once while it is true, so a programmatic change is not sent
        /// back to the monitor as a user request.
        /// </summary>
        private bool blockHandlers = false;
        // 顯示器可支援的 解析度和更新率
        public List<DEVMODE> lsResolutionAndRefreshRate { get; private set; } = new List<DEVMODE>();

        /// <summary>
        /// The dialog is built before InitializeComponent and owned by the full UI form when a
        /// FormHandler instance exists; otherwise its owner is null.
        /// </summary>
        public DisplayPage()
        {
            this.cd = new UI.UIComponent.CustomDialog();
            this.cd.Owner = FormHandler.GetInstance()?.FullUIForm;
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Logger.LogLine(LogLevel.LOG_LEVEL_INFO, $"{GetType().Name} {MethodBase.GetCurrentMethod().Name} IN");

            // Each subscription made here has a matching removal in Page_Unloaded. Adding the same
            // delegate again without that removal would deliver every event twice.
            ClassMessageBroker.Subscribe_RecvVcpData(VCPEngine_GetDataEvent);
            ClassMessageBroker.OnMonitorChangeEvent += onMonitorChange;
            DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;
            SystemEvents.PowerModeChanged += PowerModeChanged;

            // init runs inside the Loaded handler on the UI thread, so the control updates it
            // queues through the dispatcher run only after this handler returns.
            init();
        }

        private void PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // Only StatusChange, raised for changes such as switching between battery and mains
            // power, re-reads the SmartHDR state; Resume and Suspend are ignored.
            if (e.Mode == PowerModes.StatusChange)
            {
                // 電源狀態變更時的操作
                this.initSmartHDR();
            }
        }
        
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            Logger.LogLine(LogLevel.LOG_LEVEL_INFO, $"{GetType().Name} {MethodBase.GetCurrentMethod().Name} IN");

            // Hides the always-extend dialog so it does not stay open once the page has gone.
            cd?.Hide();
            SystemEvents.PowerModeChanged -= PowerModeChanged;
            ClassMessageBroker.Unsubscribe_RecvVcpData(VCPEngine_GetDataEvent);
            ClassMessageBroker.OnMonitorChangeEvent -= onMonitorChange;
            DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
            // setting is null when the monitor check in init failed or initSetting threw, and in
            // that case nothing is saved.
            setting?.SavePreference();
        }

        // 視窗關閉事件
        private void Window_Closed(object sender, EventArgs e)
        {
            // Runs when the advanced window opened by ShowAdvancedPage closes and clears the
            // navigation-window flag on FormHandler.
            FormHandler fh = FormHandler.GetInstance();
            if (fh != null)
            {
                fh.NavigationWindowShow = false;
            }
        }


        /// <summary>
        /// When no monitor info exists, only an error is logged: setting stays null and no control
        /// is filled. Otherwise initSetting and initUIComponent share one try, so an exception in
        /// initSetting also skips all control setup. getVCPValue runs after the try in every case.
        /// </summary>
        private void init()
        {
            // 檢查 DDMHandler 是否合法
            if (!MISCEX.CheckIsMonitorInfoExist())
            {
                Logger.LogLine(LogLevel.LOG_LEVEL_ERROR, $"{GetType().Name} init, IsDDMHandlerLegal = false");
            }
            else
            {
                try
                {
                    initSetting();
                    initUIComponent();
                }
                catch (Exception ex)
                {
                    Logger.LogLine(LogLevel.LOG_LEVEL_ERROR, $"{GetType().Name} init exception, e = {ex.ToString()}");
                }

                getVCPValue();
            }
        }

        private void initSetting()
        {
            DDMHandler hDDM = DDMHandler.GetInstance();
            // Indexes monitorInfos by the current monitor index. An index outside the list throws,
            // and init's catch logs it.
            MonitorInfo monitor = hDDM.monitorInfos[hDDM.iCurrMonitorIndex];
            setting = ClassDisplayPageSetting.GetInstance().GetDisplayPageSetting(monitor);
        }

        private void initUIComponent()
        {
            // Each step either queues its control update on the dispatcher or starts its own
            // thread. The visible changes therefore land after this method returns and not in call
            // order. BasicRecieveEvent also calls this method after a restore.
            InitResolutionAndRefreshRate();
            initScaleFactor();
            initOrientation();
            initAlwaysInExtendMode();
            initSmartHDR();            
            InitBtnAdvanced();
        }

        // 取出目前顯示器可設置的解析度及更新率
        private void InitResolutionAndRefreshRate()
        {
            // 目前的顯示器
            MonitorInfo Monitor = MISCEX.GetMonitorInfo();

            // 目前的解析度及更新率
            DEVMODE currentDM = MISCLibrary.GetCurrentDsiplayResolution(Monitor);

            // 取出所有的解析度及更新率                    
            List<Resolution> lsResolutionAndRefreshRate = MISCLibrary.GetResolutionAndRefreshRates(Monitor);

            // 存放所有的解析度及更新率
            Dictionary<Resolution, string> dicResolutionAndRefreshRate = new Dictionary<Resolution, string>();

            // 目前解析度及更新率
            Resolution currentResolution = null;

            // The current mode is the entry whose width, height, frequency and display flags all
            // equal the live DEVMODE. If several entries match, the last one wins. If none
            // matches, currentResolution stays null and the box shows no selection.
            foreach (Resolution r in lsResolutionAndRefreshRate)
            {
                // 存放所有的解析度及更新率
                dicResolutionAndRefreshRate[r] = r.ResolutionAndRefreshRateString;

                // 判斷當前解析度及更新率？
                if (r.dm.dmPelsWidth == currentDM.dmPelsWidth
                    && r.dm.dmPelsHeight == currentDM.dmPelsHeight
                    && r.dm.dmDisplayFrequency == currentDM.dmDisplayFrequency
                    && r.dm.dmDisplayFlags == currentDM.dmDisplayFlags)
                {
                    currentResolution = r;
                }

            }
            
            // 於主執行緒更新畫面
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                // The guard flag and the detached handler together stop the ItemsSource swap and
                // the preset selection from calling ChangeMonitorResolution.
                blockHandlers = true;
                // 移除 SelectionChanged 事件處理程式
                cbResolutionAndRefreshRate.SelectionChanged -= cbResolutionAndRefreshRate_SelectionChanged;

                // 設置顯示解析度及更新率
                cbResolutionAndRefreshRate.ItemsSource = dicResolutionAndRefreshRate;
                // Items are KeyValuePair entries. With Key as the value path, SelectedValue is the
                // Resolution object, while Value supplies the text shown.
                cbResolutionAndRefreshRate.SelectedValuePath = "Key";
                cbResolutionAndRefreshRate.DisplayMemberPath = "Value";
                cbResolutionAndRefreshRate.SelectedValue = currentResolution;

                // 修改 SelectionChanged 事件處理程式
                cbResolutionAndRefreshRate.SelectionChanged += cbResolutionAndRefreshRate_SelectionChanged;
                blockHandlers = false;
            }));
        }

        // 縮放與佈局
        private void initScaleFactor()
        {
            // 目前的顯示器
            MonitorInfo Monitor = MISCEX.GetMonitorInfo();
            // If there is no monitor or GetDPIScalingInfo returns false, the scale box keeps
            // whatever it already held.
            if (Monitor != null)
            {
                // 目前的顯示器縮放與佈局
                bool retVal = MISCLibrary.GetDPIScalingInfo(Monitor, out DPIScalingInfo dpiScalingInfo);
                if (retVal == true)
                {
                    // 存放所有的顯示器縮放與佈局
                    Dictionary<ScaleSelectedItem, string> dicScaleFactor = new Dictionary<ScaleSelectedItem, string>();

                    // 目前的顯示器縮放與佈局
                    ScaleSelectedItem currentScaleSelectedItem = null;

                    // Only percentages inside the monitor's inclusive minimum to maximum range are
                    // offered. For example, with a range of 100 to 150, entries 100, 125 and 150
                    // are kept and 175 is dropped. The entry equal to the current value becomes
                    // the selection; if the current value is not in DpiVals, nothing is selected.
                    foreach (int valCurrDPI in NativeStructures.DpiVals)
                    {
                        // 符合最小百分比與最大百分比的條件
                        if (valCurrDPI >= dpiScalingInfo.mininum && valCurrDPI <= dpiScalingInfo.maximum)
                        {
                            // Each item carries the full scaling info together with its own
                            // percentage, and cbScale_SelectionChanged later reads dpiPercent from
                            // it.
                            ScaleSelectedItem selectedItem = new ScaleSelectedItem();
                            selectedItem.dsi = dpiScalingInfo;
                            selectedItem.dpiPercent = valCurrDPI;

                            // 存放所有的顯示器縮放與佈局
                            dicScaleFactor[selectedItem] = selectedItem.ToScaleString;

                            // 判斷目前的顯示器縮放與佈局
                            if (valCurrDPI == dpiScalingInfo.current)
                                currentScaleSelectedItem = selectedItem;
                        }
                    }

                    // 於主執行緒更新畫面
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        blockHandlers = true;
                        // 移除 SelectionChanged 事件處理程式
                        cbScale.SelectionChanged -= cbScale_SelectionChanged;

                        // 設置顯示器縮放與佈局
                        cbScale.ItemsSource = dicScaleFactor;
                        cbScale.SelectedValuePath = "Key";
                        cbScale.DisplayMemberPath = "Value";
                        // Selects the item by the same object reference that was stored as the
                        // dictionary key.
                        cbScale.SelectedValue = currentScaleSelectedItem;

                        // 修改 SelectionChanged 事件處理程式
                        cbScale.SelectionChanged += cbScale_SelectionChanged;
                        blockHandlers = false;
                    }));
                }
            }
        }

        private void initOrientation()
        {
            // 目前的顯示器
            MonitorInfo Monitor = MISCEX.GetMonitorInfo();
            if (Monitor != null)
            {
                CLI cli = new CLI();
                // 目前的放置方向
                DisplayConfigRotation currentOrientation = cli.ReadOSOrientation(Monitor, true);
                // 目前的放置方向
                DisplayConfigRotation preOrientation = cli.ReadOSOrientation(Monitor, true);

                // 存放所有的方向
                Dictionary<DisplayConfigRotation, string> dicOrientation = new Dictionary<DisplayConfigRotation, string>();

                // Every value in Orientations is listed, whatever the monitor supports. The keys
                // are the rotation values themselves, so the selection below matches
                // currentOrientation by enum value.
                foreach (DisplayConfigRotation orientation in NativeStructures.Orientations)
                {
                    OrientationSelectedItem selectedItem = new OrientationSelectedItem();
                    selectedItem.Orientation = orientation;

                    // 存放所有的方向
                    dicOrientation[selectedItem.Orientation] = selectedItem.ToOrientationString;
                }

                // 於主執行緒更新畫面
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    blockHandlers = true;
                    // 移除 SelectionChanged 事件處理程式
                    cbOrientation.SelectionChanged -= cbOrientation_SelectionChanged;

                    // 設置顯示器方向
                    cbOrientation.ItemsSource = dicOrientation;
                    cbOrientation.SelectedValuePath = "Key";
                    cbOrientation.DisplayMemberPath = "Value";
                    cbOrientation.SelectedValue = currentOrientation;

                    // 修改 SelectionChanged 事件處理程式
                    cbOrientation.SelectionChanged += cbOrientation_SelectionChanged;
                    // The handler is re-attached before the flag is cleared, and both happen
                    // inside the same dispatcher action, so no user change can arrive between
                    // them.
                    blockHandlers = false;
                }));
            }
        }

        /// <summary>
        /// setting must already be set by initSetting. This action runs on the dispatcher after
        /// init's try block has finished, so an exception here is not caught by that block.
        /// </summary>
        private void initAlwaysInExtendMode()
        {
            // 於主執行緒更新畫面
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                blockHandlers = true;
                tsAlwaysInExtendMode.Toggled -= ts_Toggled;
                tsAlwaysInExtendMode.IsOn = setting.displayAlwaysInExtendMode;
                tsAlwaysInExtendMode.Toggled += ts_Toggled;
                blockHandlers = false;
            }));
        }

        // SmartHDR
        private void initSmartHDR()
        {
            // The monitor and Windows HDR queries run on a new thread. Because power events and
            // restore jobs can also start this method, several threads may run at once, and the
            // dispatcher update queued last decides what the switch shows.
            Thread thd = new Thread(() =>
            {                
                // 目前的顯示器
                MonitorInfo Monitor = MISCEX.GetMonitorInfo();

                if (Monitor != null)
                {
                    // 顯示器 有支援 HDR?
                    bool IsMonitorSupportHDR = Monitor.IsMonitorSupportHDR;
                    // 目前的顯示器 HDR 狀態
                    bool MonitorHDRStatus = MISCLibrary.GetMonitorHDRStatus(Monitor);

                    // If the monitor reports HDR off, the result is enabled and off. If it reports
                    // HDR on and Windows reports advanced colour support, enabled becomes "not
                    // force-disabled" and on follows advancedColorEnabled. For example, supported,
                    // not force-disabled and enabled gives a switch that is enabled and on. If the
                    // Windows query fails or reports no support, the switch is enabled but off.
                    bool IsEnabled = MonitorHDRStatus;
                    bool IsOn = false;

                    // Read on this worker thread, so IsPxPFullScreen's VCP lookup also runs off
                    // the UI thread.
                    bool IsFullScreen = IsPxPFullScreen();

                    Logger.LogLine(LogLevel.LOG_LEVEL_INFO, $"{GetType().Name} {MethodBase.GetCurrentMethod().Name} IsMonitorSupportHDR={IsMonitorSupportHDR}, MonitorHDRStatus={MonitorHDRStatus}, IsEnabled={IsEnabled}, IsOn={IsOn}, IsFullScreen={IsFullScreen}");

                    // 顯示器 HDR 狀態 是開啟 才需要處理
                    if (IsEnabled)
                    {
                        // Windows 的 HDR 狀態
                        if (MISCLibrary.GetWindowsHDRStatus(Monitor, out DISPLAYCONFIG_GET_ADVANCED_COLOR_INFO outputs))
                        {
                            Logger.LogLine(LogLevel.LOG_LEVEL_INFO, $"{GetType().Name} {MethodBase.GetCurrentMethod().Name} advancedColorSupported={outputs.advancedColorSupported}, advancedColorForceDisabled={outputs.advancedColorForceDisabled}, advancedColorEnabled={outputs.advancedColorEnabled}");

                            // Windows 支援 HDR
                            if (outputs.advancedColorSupported == true)
                            {
                                IsEnabled = !outputs.advancedColorForceDisabled;
                                IsOn = outputs.advancedColorEnabled;
                            }
                        }
                        else
                        {
                            Logger.LogLine(LogLevel.LOG_LEVEL_INFO, $"{GetType().Name} {MethodBase.GetCurrentMethod().Name} GetWindowsHDRStatus=false");
                        }
                    }
                    else
                    {
                        IsEnabled = true;
                        IsOn = false;
                    }

                    // 於主執行緒更新畫面
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        // Detaching Toggled alone keeps setting IsOn from reaching ts_Toggled;
                        // blockHandlers is not used here.
                        tsSmartHDR.Toggled -= ts_Toggled;

                        // 是否顯示 SmartHDR
                        gridSmartHDR.Visibility = (IsMonitorSupportHDR == true ? Visibility.Visible : Visibility.Collapsed);
                        // The group is hidden when the monitor lacks HDR support, and it is
                        // disabled whenever the screen is not full-screen, whatever IsEnabled
                        // says.
                        gridSmartHDR.IsEnabled = IsFullScreen == true ? IsEnabled : false;

                        tsSmartHDR.IsOn = IsOn;
                        tsSmartHDR.Toggled += ts_Toggled;
                    }));

                }
            });
            thd.Start();
        }

        private void UpdateSmartHDR(int data)
        {
            // Any value other than 78 enables the switch; 78 disables it. Only IsEnabled changes
            // here, never IsOn.
            bool bIsEnable = (data != 78) ? true : false;

            // 於主執行緒更新畫面
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                tsSmartHDR.Toggled -= ts_Toggled;
                tsSmartHDR.IsEnabled = bIsEnable;
                tsSmartHDR.Toggled += ts_Toggled;

            }));
        }

        // 讀取 SmartHDR 的 VCP 值並更新畫面
        private void getVCPValue()
        {
            Thread thd = new Thread(() =>
            {
                // 目前的顯示器
                MonitorInfo Monitor = MISCEX.GetMonitorInfo();
                if (Monitor == null) return;

                // Runs only when the capability map has an entry under the "F4" key. The value 79
                // is written first, and the read-back happens only if that write succeeds.
                if (Monitor.CapsDataMap.TryGetValue("F4", out List<string> Value))
                {
                    // 設定 SmartHDR
                    if (CLI.SetVCP(Monitor, VcpTypes.SmartHDR, 79))
                    {
                        int now = 0;
                        int max = 0;
                        // now and max are filled by reference, and only now is passed on to
                        // UpdateSmartHDR.
                        if (CLI.GetVCP(Monitor, VcpTypes.SmartHDR, ref now, ref max) == true)
                        {
                            // 更新 SmartHDR
                            UpdateSmartHDR(now);
                        }
                    }
                }
            });
            thd.Start();
        }

        // Adjust 按鈕
        private void InitBtnAdvanced()
        {
            // 目前的顯示器
            MonitorInfo Monitor = MISCEX.GetMonitorInfo();
            if (Monitor == null) return;

            // The Advanced button is shown only when the monitor reports USB-C prioritization
            // support.
            Visibility visibility = Monitor.IsMonitorSupportUsbCPrioritization == true ? Visibility.Visible : Visibility.Collapsed;

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                blockHandlers = true;
                btnAdvanced.Visibility = visibility;
                blockHandlers = false;
            }));
        }

        // 使用端(ddm E)返回解析度、色溫、顯示模式、Color Space等等的資料
        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            try
            {
                // args.Value must be a Dictionary<string, object> holding "Job". A different shape
                // throws an exception, which the catch below logs, so the job is ignored.
                TargetJob job = (TargetJob)((Dictionary<string, object>)args.Value)["Job"];
                switch (job)
                {
                    case TargetJob.NEW_VCPVAL:
                        // A NEW_VCPVAL job also needs the "UpdateUI", "NOW" and "MAX" entries.
                        // UpdateUI is converted to a byte before it is cast to VcpTypes.
                        VcpTypes type = (VcpTypes)Convert.ToByte(((Dictionary<string, object>)args.Value)["UpdateUI"]);
                        int NOW = Convert.ToInt32(((Dictionary<string, object>)args.Value)["NOW"]);
                        int MAX = Convert.ToInt32(((Dictionary<string, object>)args.Value)["MAX"]);
                        VCPEngine_GetDataEvent(type, NOW, MAX);
                        break;
                    case TargetJob.RESTORE_FACTORY_DEFAULT:
                    case TargetJob.RESTORE_CURRENT_COLOR_SETTINGS:
                        // A restore refills the controls but neither reloads setting nor re-reads
                        // the SmartHDR VCP value.
                        initUIComponent();
                        break;
                    case TargetJob.NOTIFY_MSGBOX_EVENT:
                        if (MessageObject.parseMessage(args, out MessageObject msg))
                        {
                        }
                        break;
                    default: break;
                }

            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.LOG_LEVEL_ERROR, $"{GetType().Name} BasicRecieveEvent exception, e = {ex.ToString()}");
            }
        }

        
        // Connect Monitor
        private void onMonitorChange()
        {
        }

        // 使用端(DDM E)設定 VCP 返回的結果
        private void VCPEngine_GetDataEvent(VcpTypes target, int data, int max)
        {
            // 目前的顯示器
            MonitorInfo Monitor = MISCEX.GetMonitorInfo();
            // Only SmartHDR is handled. data and max are passed to GetVCP by reference, so the
            // switch is updated from the value read back from the monitor, not from the value
            // received in the event.
            if (Monitor == null) return;

            // 只有 SmartHDR 使用

            try
            {
                switch (target)
                {
                    // 設定成功 在透過 get vcp 由返回值得到 目前狀態
                    case VcpTypes.SmartHDR:
                        {
                            // Uses the same write-then-read order as getVCPValue: the value is
                            // read back only after the write of 79 succeeds.
                            if (CLI.SetVCP(Monitor, VcpTypes.SmartHDR, 79))
                            {
                                if (CLI.GetVCP(Monitor, VcpTypes.SmartHDR, ref data, ref max) == true)
                                {
                                    // 更新 SmartHDR
                                    UpdateSmartHDR(data);
                                }
                            }
                        }
                        break;
                    default: break;
                }
            }
            catch (Exception ex)
            {
                string message = $"{GetType().Name} VCPEngine_GetDataEvent exception, e = {ex.ToString()}";
                Logger.LogLine(LogLevel.LOG_LEVEL_ERROR, message);
            }
        }


        // 顯示器 解析度及更新率 SelectionChanged 事件
        private void cbResolutionAndRefreshRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The flag stays raised while ChangeMonitorResolution runs, so a selection change
            // raised during the mode switch returns early. modeNum, not the DEVMODE, identifies
            // the mode to apply.
            if (blockHandlers) return;
            if (sender != null)
            {
                blockHandlers = true;
                ComboBox cb = sender as ComboBox;
                Resolution selectedItem = (Resolution)cb?.SelectedValue;
                if (selectedItem != null)
                {
                    // 目前的顯示器
                    MonitorInfo Monitor = MISCEX.GetMonitorInfo();
                    if (Monitor != null)
                        MISCLibrary.ChangeMonitorResolution(Monitor.deviceName, selectedItem.modeNum);
                }
                blockHandlers = false;
            }
        }

        // 顯示器縮放與佈局 SelectionChanged 事件
        private void cbScale_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The as-casts make a missing combo box or an empty selection do nothing; otherwise
            // the chosen percentage is passed to SetDPIScaling.
            if (blockHandlers) return;

            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                // 目前的顯示器
                MonitorInfo Monitor = MISCEX.GetMonitorInfo();
                if (Monitor != null)
                {
                    ScaleSelectedItem selectedItem = cb.SelectedValue as ScaleSelectedItem;
                    if (selectedItem != null)
                    {
                        MISCEX.SetDPIScaling(Monitor, selectedItem.dpiPercent);
                    }
                }
            }
        }

        // 顯示器方向 SelectionChanged 事件
        private void cbOrientation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (blockHandlers) return;
            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                // 目前的顯示器
                MonitorInfo Monitor = MISCEX.GetMonitorInfo();
                if (Monitor != null)
                {
                    // SelectedValue is unboxed to the enum, because the dictionary keys are
                    // DisplayConfigRotation values.
                    DisplayConfigRotation selectedItem = (DisplayConfigRotation)cb.SelectedValue;
                    // The lock-rotate-after-import flag is cleared first. The OS orientation is
                    // then written and the OSD rotated, both with the same integer value.
                    LockRotateHandler.GetInstance()?.SetLockRotateAfterImport(false);
                    CLI cli = new CLI();
                    // 設置當前方向
                    cli?.WriteOSOrientation(Monitor, (int)selectedItem, true);
                    // 執行旋轉
                    cli?.RotateOSD(Monitor, (int)selectedItem);
                }
            }
        }

        // Toggled 事件(全部共用)
        private void ts_Toggled(object sender, RoutedEventArgs e)
        {
            // Shared by both switches and dispatched on the control's Name, so each case string
            // must match the XAML name. Setting Handled stops the routed event from bubbling to
            // parent elements.
            if (blockHandlers) return;
            // 中斷 route bubbling event
            e.Handled = true;
            if (sender is ToggleSwitch)
            {
                ToggleSwitch ts = sender as ToggleSwitch;
                bool isOn = ts.IsOn;
                switch (ts.Name)
                {                       
                    // Only the always-extend switch shows a dialog, and only when it is turned on;
                    // see ShowAlwaysProjectsInExtendModeDialog.
                    case "tsAlwaysInExtendMode":
                        ShowAlwaysProjectsInExtendModeDialog(isOn);
                        break;
                    case "tsSmartHDR":
                        // isOn is captured before the task starts, so the task applies the state
                        // as it was at the moment of the toggle even if the switch changes again.
                        Task.Run(() =>
                        {
                            // 目前的顯示器
                            MonitorInfo Monitor = MISCEX.GetMonitorInfo();
                            MISCLibrary.SetHDRStatus(Monitor, isOn);

                            // 查看 HDR 的 VCP Value
                            int data = 0;
                            int max = 0;
                            MonitorInfo monitor = ClassMonitorControllerBase.GetInstance().GetCurrMonitorInfo();
                            MISCEX.GetVCP(monitor, VcpTypes.ColorPresetValue, ref data, ref max);
                            // Only a colour preset value from 64 to 79 inclusive is stored and
                            // followed by a notification. For example, 70 is stored, while 63 or
                            // 80 is ignored.
                            if (data <= 79 && data > 63)
                            {
                                ClassMonitorControllerBase.GetInstance().GetCurrMonitorInfo().ColorInfos.PresetMode = data;

                                MISCEX ex = new MISCEX();
                                // 顯示通知
                                ex.showReadyInfo2Notify();
                            }
                        });
                        // 直接關閉面板 以免影響切換
                        ClassMessageBroker.Publish_CloseUI();
                        // Publish_CloseUI runs right after the task is queued, without waiting for
                        // the HDR change or the preset read to finish.
                        break;

                }
            }
        }

        // 取得連結
        private async void link_Click(object sender, RoutedEventArgs e)
        {
            // The flag stays raised across the await, so the other guarded handlers ignore input
            // until the ms-settings display page launch returns.
            if (blockHandlers) return;            
            blockHandlers = true;
            if (sender is HyperlinkButton)
            {
                HyperlinkButton button = sender as HyperlinkButton;
                Uri uri = new Uri(@"ms-settings:display");
                bool retVal = await Windows.System.Launcher.LaunchUriAsync(uri);
            }
            blockHandlers = false;
        }

        // CustomDialog
        private CustomDialog cd;
        /// <summary>
        /// Turning the switch on first closes any earlier popup and shows an OK-only notice. An
        /// error from the dialog is only logged and does not stop the update. Turning it off skips
        /// the dialog. Either way the new state is stored in setting, which is saved on unload, and
        /// sent to the WinForms side with the current monitor index.
        /// </summary>
        private async void ShowAlwaysProjectsInExtendModeDialog(bool isOn)
        {
            if (isOn == true)
            {
                odm.ClosePreviousPopup(null);

                try
                {
                    // Hides the shared dialog before it is reconfigured, so its content is not
                    // changed while it is still open.
                    cd.Hide();
                    cd.SetContent(LanguageLibrary.FindResourceString("DisplayAlwaysInExtendModeNotification"));
                    cd.SetButton(0, LanguageLibrary.FindResourceString("OK"));
                    cd.SetDefault(0);
                    Logger.LogLine(LogLevel.LOG_LEVEL_INFO, "[ShowAlwaysProjectsInExtendModeDialog] ShowAsync");
                    await cd.ShowAsync();
                }
                catch (Exception ex)
                {
                    Logger.LogLine(LogLevel.LOG_LEVEL_INFO, $"[ShowAlwaysProjectsInExtendModeDialog]" + ex.ToString());
                }                
            }

            DDMHandler hDDM = DDMHandler.GetInstance();
            int iCurrMonitorIndex = hDDM.iCurrMonitorIndex;
            setting.displayAlwaysInExtendMode = isOn;
            ClassMessage.sendMessage2Winform(TargetJob.ALWAYS_PROJECTS_EXTEND, iCurrMonitorIndex, 0, isOn);
        }

        private void cb_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender is ComboBox)
            {
                ComboBox cb = sender as ComboBox;
                if (e.Key == Key.Enter)
                {
                    // Enter opens or closes the drop-down, and Focus brings keyboard focus back to
                    // the combo box.
                    cb.IsDropDownOpen = !cb.IsDropDownOpen;
                    cb.Focus();
                }
            }
        }

        private void OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF from moving the window when a touch scroll
            // reaches the end of its range.
            e.Handled = true;
        }

        /// <summary>
        /// Returns true unless the monitor supports PxP and its current SCREEN_PIVOT value is at or
        /// above PbpMode.PIVOTYPE_MINIMUM. A missing monitor or a monitor without PxP support also
        /// counts as full screen.
        /// </summary>
        private bool IsPxPFullScreen()
        {
            var retVal = true;
            // 目前的顯示器
            MonitorInfo Monitor = MISCEX.GetMonitorInfo();
            if (Monitor != null)
            {
                if (MISCLibrary.isMonitorSupportPxP(Monitor) == true)
                {
                    int pivotTypeValue = Monitor.vcpValues.GetVCPValue(VcpTypes.SCREEN_PIVOT).Now;
                    retVal = pivotTypeValue < (int)PbpMode.PIVOTYPE_MINIMUM ? true : false;
                }
            }

            return retVal;
        }

        // Button 事件(全部共用)    
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Shared click handler dispatched on the button's Name; only btnAdvanced has an
            // action.
            if (blockHandlers) return;
            // 中斷 route bubbling event
            e.Handled = true;
            if (sender is Button)
            {
                Button button = sender as Button;

                switch (button.Name)
                {                    
                    case "btnAdvanced":
                        ShowAdvancedPage();
                        break;
                    default: break;
                }
            }
        }

        // 顯示進階設定頁面
        private void ShowAdvancedPage()
        {
            // 顯示設定的視窗
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                // Queued on the dispatcher. When FormHandler's current page is not "Full"
                // (compared case-insensitively), the full UI is shown first, so the modal advanced
                // window opens with the full UI form as its owner. If fh is null, the owner is
                // null. Window_Closed clears the navigation flag once the dialog closes.
                FormHandler fh = FormHandler.GetInstance();
                if (fh != null)
                {
                    if (!fh.curPage.Equals("Full", StringComparison.OrdinalIgnoreCase))
                    {
                        // 顯示 FullUI
                        fh.FullUIForm.FullUIShow(false, "", false, false);
                    }
                }
                CustomWindow window = (CustomWindow)odm.InitCustomWindowForShowDialog("DisplayAdvancedPage", -1);
                window.Owner = fh?.FullUIForm;
                window.Closed += Window_Closed;
                window.ShowDialog();
            }));
        }

    }
}
