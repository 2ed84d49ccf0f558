/*
 * Lets the user choose which monitor functions appear in the menu launcher, and in what order, for
 * the monitor the shared handler has selected. On load the page reads the saved order and the
 * model's default order. Four capability checks (audio, KVM, ECO, power control) then drop
 * unsupported functions from the supported list, the saved order and the default order. After
 * that, one MenuLauncherConfigGrid row is built per saved slot. The row handlers and the add,
 * delete and reset buttons all edit MenuOrderSetting.MenuFuncOrder, a list of Menu values cast to
 * int, and call SavePreference after each change. When the page unloads, the final order is sent
 * as a telemetry event.
 */
using System;
using System.Collections.Generic;
using DorreTia;
using DorreTia.Data;
using DorreTia.Data.TelemEventData;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using DorreTia.Utility.Personalize;
using DDM2._0_UX.DorreTia.Utility;
using DDM2._0_UX.UIComponent;
using DDMExtension.DDMHandler;
using DDMExtension.Utility;
using System.Windows;
using System.Windows.Controls;
using Menu = DorreTia.Utility.Personalize.Menu;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// MenuLauncherConfigPage.xaml 的互動邏輯
    /// </summary>
    public partial class MenuLauncherConfigPage : Page
    {
        DDMHandler hDDM;
        /// <summary>
        /// initSetting replaces this with the stored setting for the current monitor; the empty
        /// instance only keeps the field non-null until then.
        /// </summary>
        private MenuLauncherOrderSetting MenuOrderSetting = new MenuLauncherOrderSetting("","");
        private string sCurrMonitorKey = "";
        private string sModelName = "";
        private int iCurrMonitorIdx = -1;
        /// <summary>
        /// Menu values, as ints, that this model can show; FindSupportFuncs fills it and every
        /// row's combo box is offered these choices.
        /// </summary>
        private List<int> TotalSupportFuncs = new List<int>();
        /// <summary>
        /// Null until initSetting runs, so initSetting must come before FindSupportFuncs and
        /// InitSpInput, which both read it.
        /// </summary>
        private List<int>? DefaultFuncOrder;

        public MenuLauncherConfigPage()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Key, index and model name are captured before init because every later table lookup
            // on this page uses them.
            hDDM = DDMHandler.GetInstance();
            sCurrMonitorKey = hDDM.sCurrMonitorKey;
            iCurrMonitorIdx = hDDM.iCurrMonitorIndex;
            sModelName = hDDM.monitorInfos[iCurrMonitorIdx].name;

            init();

            // SystemIdle priority defers hiding FullUIForm until the dispatcher has finished
            // higher-priority work such as rendering this page.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new Action(() =>
            {
                FormHandler.GetInstance().FullUIForm.Hide();
            }));
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The telemetry event always carries six function fields; slots past the order's
                // count stay "NA". With three saved functions, funcs holds their three Menu names
                // followed by three "NA".
                string[] funcs = new string[6] { "NA", "NA", "NA", "NA", "NA", "NA" };
                for (int i = 0; i < MenuOrderSetting.MenuFuncOrder.Count; i++)
                {
                    funcs[i] = ((Menu)MenuOrderSetting.MenuFuncOrder[i]).ToString();
                }
                DDMHandler.GetInstance().TelemetryHandler.Send(EventTag.MenuLancherFunction, new global::DorreTia.Data.TelemEventData.ApplicationSettings
                {
                    LauncherFunction = MenuOrderSetting.MenuFuncOrder.Count.ToString(),
                    Function1 = funcs[0],
                    Function2 = funcs[1],
                    Function3 = funcs[2],
                    Function4 = funcs[3],
                    Function5 = funcs[4],
                    Function6 = funcs[5]
                });
            }
            catch (Exception ex)
            {
                // Failures are logged so they do not escape the unload handler.
                Logger.LogLine(ex.ToString());
            }
        }

        public void init()
        {
            // Order matters: initSetting loads the setting and default order, FindSupportFuncs
            // prunes both, and InitSpInput builds rows from the pruned order.
            initSetting();
            FindSupportFuncs();
            InitSpInput();
        }

        private void initSetting()
        {
            MenuOrderSetting = ClassMenuLauncherOrderSetting.GetInstance().GetOrderSetting(sCurrMonitorKey, sModelName);
            DefaultFuncOrder = MonitorCategoryTable.getDefaultFuncOrder(hDDM.monitorInfos[hDDM.iCurrMonitorIndex].name);
        }

        private void FindSupportFuncs()
        {
            MISC misc = new MISC();

            TotalSupportFuncs = MonitorCategoryTable.getTotalSupportFunc(sModelName);
            string sModelSeires = MonitorCategoryTable.GetModelSeires(sModelName);

            // Each capability block either makes sure the function is in TotalSupportFuncs or
            // removes it from the supported list, the saved order and the default order, so no row
            // can offer or show it.
            if (misc.isMonitorSupportAudio())
            {
                if (!TotalSupportFuncs.Contains((int)(Menu.Audio)))
                    TotalSupportFuncs.Add((int)Menu.Audio);
            }
            else
            {
                if (TotalSupportFuncs.Contains((int)(Menu.Audio)))
                    TotalSupportFuncs.Remove((int)Menu.Audio);
                if (MenuOrderSetting.MenuFuncOrder.Contains((int)(Menu.Audio)))
                    MenuOrderSetting.MenuFuncOrder.Remove((int)Menu.Audio);
                DefaultFuncOrder.Remove((int)(Menu.Audio));
            }

            // && binds tighter than ||, so KVM is kept when network KVM is supported, or when USB
            // upstream is supported with at least two upstream ports.
            if (misc.isMonitorSupportNetworkKVM() || misc.isMonitorSupportUSBUpStream() && misc.parseSupportUSBUpstreamPortList().Count >= 2)
            {
                if (!TotalSupportFuncs.Contains((int)(Menu.KVM)))
                    TotalSupportFuncs.Add((int)Menu.KVM);
            }
            else
            {
                if (TotalSupportFuncs.Contains((int)(Menu.KVM)))
                    TotalSupportFuncs.Remove((int)Menu.KVM);
                if (MenuOrderSetting.MenuFuncOrder.Contains((int)(Menu.KVM)))
                    MenuOrderSetting.MenuFuncOrder.Remove((int)Menu.KVM);
                DefaultFuncOrder.Remove((int)(Menu.KVM));
            }

            if (misc.isCapabilityStringContainKey("EC"))
            {
                // For the "AW" series ECO is never added here, though it stays if the model table
                // already lists it.
                if (!TotalSupportFuncs.Contains((int)Menu.ECO) && sModelSeires != "AW")
                    TotalSupportFuncs.Add((int)Menu.ECO);
            }
            else
            {
                if (TotalSupportFuncs.Contains((int)(Menu.ECO)))
                    TotalSupportFuncs.Remove((int)Menu.ECO);
                if (MenuOrderSetting.MenuFuncOrder.Contains((int)(Menu.ECO)))
                    MenuOrderSetting.MenuFuncOrder.Remove((int)Menu.ECO);
                DefaultFuncOrder.Remove((int)(Menu.ECO));
            }
            MonitorInfo monitorInfo = MISCEX.GetMonitorInfo(int.MinValue);

            // Power control is withdrawn when the display page is not shown for the returned
            // monitor info.
            if (!MonitorCapabilities.IsDDMShowDisplayPage(monitorInfo))
            {
                if (TotalSupportFuncs.Contains((int)Menu.PowerControl))
                    TotalSupportFuncs.Remove((int)Menu.PowerControl);
                if (MenuOrderSetting.MenuFuncOrder.Contains((int)(Menu.PowerControl)))
                    MenuOrderSetting.MenuFuncOrder.Remove((int)Menu.PowerControl);
                DefaultFuncOrder.Remove((int)(Menu.PowerControl));
            }
            // Disabled at five slots or when every supported function already has a slot; for
            // example, four supported functions in four slots leave nothing to add.
            if (MenuOrderSetting.MenuFuncOrder.Count >= 5 || MenuOrderSetting.MenuFuncOrder.Count == TotalSupportFuncs.Count)
                btnAddFunc.IsEnabled = false;
            else
                btnAddFunc.IsEnabled = true;
        }

        private void InitSpInput()
        {
            List<MenuLauncherConfigGrid> listGrid = new List<MenuLauncherConfigGrid>();
            // Once a slot index reaches DefaultFuncOrder.Count, the flag stays true for every
            // later row: with a default order of three and five saved slots, rows 0–2 get false
            // and rows 3–4 get true.
            bool IsUsingDefaultOrder = false;
            for (int i = 0; i < MenuOrderSetting.MenuFuncOrder.Count; i++)
            {
                MenuLauncherConfigGrid grid = new MenuLauncherConfigGrid();
                if (i >= DefaultFuncOrder.Count)
                {
                    IsUsingDefaultOrder = true;
                }
                grid.setInput(sModelName, i, MonitorCategoryTable.totalFuncs, TotalSupportFuncs, MenuOrderSetting.MenuFuncOrder[i], IsUsingDefaultOrder);
                grid.cbFunctionItem.SelectionChanged += cbFunctionItem_SelectionChanged;
                grid.btnDelete.Click += btnDelete_Click;
                listGrid.Add(grid);
            }
            // Rows are built first and swapped into the panel in one queued step, so the old rows
            // are cleared and the new ones added together.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                stpFunctionConfig.Children.Clear();
                foreach (MenuLauncherConfigGrid grid in listGrid)
                {
                    stpFunctionConfig.Children.Add(grid);
                }
            }));
        }

        private void cbFunctionItem_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // The combo box Tag is the row's slot index. If another row already shows the newly
            // chosen function, that row takes this row's previous function, so the two slots swap.
            ComboBox cb = (ComboBox)sender;
            int tag = (int)cb.Tag;
            string editedFuncitem = cb.SelectedItem.ToString();

            int iCurrentOrderIdx = 0;
            foreach (object obj in stpFunctionConfig.Children)
            {
                if (obj is MenuLauncherConfigGrid)
                {
                    MenuLauncherConfigGrid grid = (MenuLauncherConfigGrid)obj;
                    int idx = grid.getGridID();
                    if (editedFuncitem == grid.getFuncItem() && idx != tag)
                    {
                        // The handler is detached while the other row is changed, so setting its
                        // item does not re-enter this method.
                        grid.cbFunctionItem.SelectionChanged -= cbFunctionItem_SelectionChanged;

                        // MenuFuncOrder[tag] still holds this row's previous function here; it is
                        // overwritten only after the loop. UP-series models label
                        // brightness-and-contrast as luminance.
                        string sDisplnaFunc = MonitorCategoryTable.totalFuncs[MenuOrderSetting.MenuFuncOrder[tag]];
                        if (MonitorCategoryTable.IsUPSeries(sModelName) && sDisplnaFunc == "lbBrightnessAndContrast")
                        {
                            sDisplnaFunc = "lbLuminance";
                        }

                        string sFindLuminance = LanguageLibrary.FindResourceString(sDisplnaFunc);
                        grid.SetFuncItem(sFindLuminance);
                        grid.cbFunctionItem.SelectionChanged += cbFunctionItem_SelectionChanged;
                        // Example: with slots [Audio, KVM], choosing KVM for slot 0 first gives
                        // slot 1 Audio, and slot 0 then becomes KVM below.
                        MenuOrderSetting.MenuFuncOrder[idx] = MenuOrderSetting.MenuFuncOrder[tag];
                        break;
                    }
                }
            }

            // Maps the displayed text back to a totalFuncs index by comparing localized strings;
            // setting i to Length ends the loop at the first match. If nothing matches,
            // iCurrentOrderIdx stays 0.
            for (int i = 0; i < MonitorCategoryTable.totalFuncs.Length; i++)
            {
                if (LanguageLibrary.FindResourceString(MonitorCategoryTable.totalFuncs[i]) == editedFuncitem)
                {
                    iCurrentOrderIdx = i;
                    i = MonitorCategoryTable.totalFuncs.Length;
                }
            }
            MenuOrderSetting.MenuFuncOrder[tag] = iCurrentOrderIdx;
            MenuOrderSetting.SavePreference();
        }

        private void btnAddFunc_Click(object sender, RoutedEventArgs e)
        {
            if (MenuOrderSetting.MenuFuncOrder.Count < 5)
            {
                var grid = new MenuLauncherConfigGrid();
                // Picks the first supported function, in TotalSupportFuncs order, that has no slot
                // yet, appends it and builds a row for the new last slot.
                foreach (var tag in TotalSupportFuncs)
                {
                    Menu function = (Menu)tag;
                    if (!MenuOrderSetting.MenuFuncOrder.Contains((int)function))
                    {
                        MenuOrderSetting.MenuFuncOrder.Add((int)function);
                        grid.setInput(sModelName, MenuOrderSetting.MenuFuncOrder.Count - 1, MonitorCategoryTable.totalFuncs, TotalSupportFuncs, (int)function, true);
                        grid.cbFunctionItem.SelectionChanged += cbFunctionItem_SelectionChanged;
                        grid.btnDelete.Click += btnDelete_Click;
                        break;
                    }
                }
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    stpFunctionConfig.Children.Add(grid);
                    // This check runs inside the queued action, after the new row has been added.
                    if (MenuOrderSetting.MenuFuncOrder.Count >= 5 || MenuOrderSetting.MenuFuncOrder.Count == TotalSupportFuncs.Count)
                        btnAddFunc.IsEnabled = false;
                }));
                // The preference is saved at once, before the queued UI update runs.
                MenuOrderSetting.SavePreference();
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            Button bnt = (Button)sender;
            // The delete button's Tag holds the row's slot index as text; the matching row and the
            // same index in MenuFuncOrder are removed together.
            string tag = bnt.Tag.ToString();
            foreach (object obj in stpFunctionConfig.Children)
            {
                if (obj is MenuLauncherConfigGrid)
                {
                    MenuLauncherConfigGrid grid = (MenuLauncherConfigGrid)obj;
                    int iTag = Convert.ToInt32(tag);
                    if (iTag == grid.getGridID())
                    {
                        stpFunctionConfig.Children.Remove(grid);
                        MenuOrderSetting.MenuFuncOrder.RemoveAt(iTag);
                        break;
                    }
                }
            }
            // The rows after the deleted one move up a place: their IDs follow.
            for (int i = 0; i < stpFunctionConfig.Children.Count; i++)
            {
                // Every child is cast to MenuLauncherConfigGrid. Each row gets its new index as
                // both tags and a label numbered from one, so later selection and delete lookups
                // hit the right slot.
                MenuLauncherConfigGrid row = (MenuLauncherConfigGrid)stpFunctionConfig.Children[i];
                row.cbFunctionItem.Tag = i;
                row.btnDelete.Tag = i.ToString();
                row.FunctionName.Text = LanguageLibrary.FindResourceString("MLConfigFunc") + " " + (i + 1);
            }
            // Only ever enables the button here; freeing a slot cannot make adding impossible.
            if (MenuOrderSetting.MenuFuncOrder.Count < 5)
                btnAddFunc.IsEnabled = true;
            MenuOrderSetting.SavePreference();
        }

        private void ResetAll_Click(object sender, RoutedEventArgs e)
        {
            // Restores the model's default order, cut to its first five entries before unsupported
            // functions are pruned. A default of seven with one unsupported entry among the first
            // five leaves four slots.
            List<int> ReorderFuncItem = MonitorCategoryTable.getDefaultFuncOrder(hDDM.monitorInfos[hDDM.iCurrMonitorIndex].name);
            MenuOrderSetting.MenuFuncOrder = ReorderFuncItem;
            if (MenuOrderSetting.MenuFuncOrder.Count > 5)
            {
                MenuOrderSetting.MenuFuncOrder = MenuOrderSetting.MenuFuncOrder.GetRange(0, 5);
            }
            // FindSupportFuncs prunes the new order and rebuilds TotalSupportFuncs before the
            // order is saved and the rows are rebuilt.
            FindSupportFuncs();
            MenuOrderSetting.SavePreference();
            InitSpInput();
            if (MenuOrderSetting.MenuFuncOrder.Count >= 5 || MenuOrderSetting.MenuFuncOrder.Count == TotalSupportFuncs.Count)
                btnAddFunc.IsEnabled = false;
            else
                btnAddFunc.IsEnabled = true;
        }
    }
}
