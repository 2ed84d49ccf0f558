using System.Diagnostics;
using System.Globalization;
using DorreTia.Monitor;
using Microsoft.Win32;

namespace DorreTia.Utility
{
    /// <summary>
    /// What the program's windows ask of the machine and the monitors: the machine's names, a
    /// process or a link opened, a path checked, the monitors' capabilities read.
    /// </summary>
    public static partial class MISCLibrary
    {
        /// <summary>
        /// The network KVM's model rule: the supported series up to model year 24 (and the white
        /// list); 002's MonitorInfoHelper hands on to it.
        /// </summary>
        public static bool IsSupportedModelSeries(string modelName)
        {
            // Check model year
            int year = MonitorCategoryTable.GetModelYear(modelName);
            // Model years above 24 are rejected before the whitelist check, so a whitelisted name
            // with a later year is still unsupported.
            if (year > 24)
                return false;

            if (WhiteList.Contains(modelName.Trim().ToUpper()))
                return true;
            // Check model seriers
            string series = MonitorCategoryTable.GetModelSeires(modelName);
            // Only the UP, U and C series pass; the comparisons are case-sensitive on whatever
            // GetModelSeires returns.
            if (series.Equals("UP") || series.Equals("U"))
                return true;

            if (series.Equals("C"))
                return true;

            return false;
        }

        /// <summary>
        /// A monitor takes part in the network KVM: by the model rule, or, for models the rule
        /// doesn't know (model year after 24), when its capabilities list C6, the code the network
        /// KVM's support is announced under.
        /// </summary>
        public static bool NetworkKVMDetectionLogicWithC6(string modelName, Dictionary<string, List<string>> capsDataMap)
        {
            if (MonitorCategoryTable.GetModelYear(modelName) > 24)
                return capsDataMap != null && capsDataMap.ContainsKey("C6");
            return IsSupportedModelSeries(modelName ?? "");
        }

        private static readonly Lazy<string> systemProductName = new Lazy<string>(() => ReadMachine(@"HARDWARE\DESCRIPTION\System\BIOS", "SystemProductName"));
        private static readonly Lazy<string> systemIdentifier = new Lazy<string>(() => ReadMachine(@"SOFTWARE\Microsoft\Cryptography", "MachineGuid"));
        private static readonly Lazy<string> processorName = new Lazy<string>(() => ReadMachine(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0", "ProcessorNameString"));

        /// <summary>The computer's model as its firmware names it (read once).</summary>
        public static string GetSystemProductName() => systemProductName.Value;

        /// <summary>The Windows installation's id (read once).</summary>
        public static string GetSystemIdentifier() => systemIdentifier.Value;

        /// <summary>The processor's name (read once).</summary>
        public static string GetProcessorNameString() => processorName.Value;

        private static string ReadMachine(string key, string name)
        {
            try
            {
                using RegistryKey machine = Registry.LocalMachine.OpenSubKey(key);
                return (machine?.GetValue(name) as string)?.Trim() ?? "";
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[MISCLibrary] " + name + ": " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// The first element of type T under an element (a WPF DependencyObject; depth first), null
        /// when none. The element is taken as an object so that this class loads without WPF.
        /// </summary>
        public static T FindChild<T>(object parent) where T : class
        {
            if (parent is not System.Windows.DependencyObject element)
                return null;
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(element); i++)
            {
                System.Windows.DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(element, i);
                if (child is T found)
                    return found;
                T inner = FindChild<T>(child);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        /// <summary>Starts a process, with no window of its own when createNoWindow, and waits for it to end when waitForExit; false when it couldn't start.</summary>
        public static bool RunProcess(Process process, bool createNoWindow = false, bool waitForExit = false)
        {
            try
            {
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = createNoWindow;
                if (!process.Start())
                    return false;
                if (waitForExit)
                    process.WaitForExit();
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[MISCLibrary] RunProcess " + process.StartInfo.FileName + ": " + ex.Message);
                return false;
            }
        }

        /// <summary>Opens a link or folder with Windows' explorer (a link goes to the user's browser); false when it couldn't start.</summary>
        public static bool OpenPathbyExplorer(string path)
        {
            Process explorer = new Process();
            explorer.StartInfo.FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "explorer.exe");
            explorer.StartInfo.Arguments = "\"" + path + "\"";
            return RunProcess(explorer);
        }

        /// <summary>Reads again, on every monitor, the codes whose values the UI shows (those it read before).</summary>
        public static void UpdateAllMonitorVCPCache()
        {
            foreach (MonitorInfo info in ClassMonitorControllerBase.GetInstance().MonitorInfos ?? Array.Empty<MonitorInfo>())
            {
                foreach (VcpTypes code in info?.vcpValues.Codes ?? Array.Empty<VcpTypes>())
                {
                    int now = 0, max = 0;
                    CLI.GetVCP(info, code, ref now, ref max);
                }
            }
        }

        /// <summary>The monitor's input sources (the values its capabilities list for input select, 60).</summary>
        public static List<int> parseSupportInputList(MonitorInfo info)
        {
            List<int> inputs = new List<int>();
            if (info != null && info.CapsDataMap.TryGetValue("60", out List<string> values) && values != null)
                foreach (string value in values)
                    if (int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int input))
                        inputs.Add(input);
            return inputs;
        }
    }
}
