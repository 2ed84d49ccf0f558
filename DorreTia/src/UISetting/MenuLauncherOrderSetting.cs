using DorreTia.Utility;

namespace DorreTia.UISetting
{
    /// <summary>
    /// The functions the menu launcher (the basic flyout) shows for a monitor and their order:
    /// indexes of MonitorCategoryTable.totalFuncs, kept per monitor (its device id and model) as
    /// JSON in "MenuLauncherOrderSetting.json" under ProgramDataHandler.UserProfilePth.
    /// </summary>
    public class MenuLauncherOrderSetting
    {
        /// <summary>The menu launcher shows at most five functions.</summary>
        public const int MaxFuncs = 5;

        public string MonitorKey { get; set; }
        public string ModelName { get; set; }
        public List<int> MenuFuncOrder { get; set; }

        public MenuLauncherOrderSetting()
        {
        }

        /// <summary>The model's default order (MonitorCategoryTable.getDefaultFuncOrder).</summary>
        public MenuLauncherOrderSetting(string monitorKey, string modelName)
        {
            MonitorKey = monitorKey;
            ModelName = modelName;
            MenuFuncOrder = MonitorCategoryTable.getDefaultFuncOrder(modelName);
        }

        public void SavePreference()
        {
            ClassMenuLauncherOrderSetting.GetInstance().Save(this);
        }
    }

    public class ClassMenuLauncherOrderSetting
    {
        private const string FileName = "MenuLauncherOrderSetting.json";
        private static readonly object _lock = new object();
        private static readonly ClassMenuLauncherOrderSetting INSTANCE = new ClassMenuLauncherOrderSetting();

        public static ClassMenuLauncherOrderSetting GetInstance() => INSTANCE;

        /// <summary>The stored order of the monitor, else the default one.</summary>
        public MenuLauncherOrderSetting GetOrderSetting(string monitorKey, string modelName)
        {
            lock (_lock)
            {
                Dictionary<string, List<int>> orders = SettingsFile.Load<Dictionary<string, List<int>>>(FileName);
                MenuLauncherOrderSetting setting = new MenuLauncherOrderSetting(monitorKey, modelName);
                if (orders.TryGetValue(Key(monitorKey, modelName), out List<int> order) && order != null)
                    setting.MenuFuncOrder = order.Where(i => i >= 0 && i < MonitorCategoryTable.totalFuncs.Length).ToList();
                return setting;
            }
        }

        internal void Save(MenuLauncherOrderSetting setting)
        {
            lock (_lock)
            {
                Dictionary<string, List<int>> orders = SettingsFile.Load<Dictionary<string, List<int>>>(FileName);
                orders[Key(setting.MonitorKey, setting.ModelName)] = setting.MenuFuncOrder ?? new List<int>();
                SettingsFile.Save(FileName, orders);
            }
        }

        private static string Key(string monitorKey, string modelName) => (modelName ?? "") + "_" + (monitorKey ?? "");
    }
}
