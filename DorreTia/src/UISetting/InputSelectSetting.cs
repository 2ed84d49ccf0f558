using System.Text.Json.Serialization;
using DorreTia.Monitor;
using DorreTia.Utility;

namespace DorreTia.UISetting
{
    /// <summary>
    /// The names the user gave a monitor's inputs (by input select value), kept as JSON in
    /// "InputSelectSetting.json" under ProgramDataHandler.UserProfilePth, by model and service tag.
    /// </summary>
    public class InputSelectSetting
    {
        public Dictionary<int, string> InputNames { get; set; } = new Dictionary<int, string>();

        private const string FileName = "InputSelectSetting.json";
        private static readonly object _lock = new object();
        private string _key = "";

        [JsonConstructor]
        public InputSelectSetting()
        {
        }

        internal static InputSelectSetting Load(string key)
        {
            lock (_lock)
            {
                InputSelectSetting setting = SettingsFile.Load<Dictionary<string, InputSelectSetting>>(FileName).TryGetValue(key, out InputSelectSetting stored) && stored != null
                    ? stored : new InputSelectSetting();
                setting._key = key;
                return setting;
            }
        }

        /// <summary>The user's name of the input, else its default name.</summary>
        public string getDisplayInputName(int inputId)
        {
            return InputNames.TryGetValue(inputId, out string name) && !string.IsNullOrEmpty(name) ? name
                : InputSelectStructure.InputSelectNameDefault.TryGetValue(inputId, out string defaultName) ? defaultName : "";
        }

        /// <summary>Keeps the user's name of the input (empty: its default name again).</summary>
        public void SavePreferenceInputName(int inputId, string name)
        {
            InputNames[inputId] = name ?? "";
            lock (_lock)
            {
                Dictionary<string, InputSelectSetting> stored = SettingsFile.Load<Dictionary<string, InputSelectSetting>>(FileName);
                stored[_key] = this;
                SettingsFile.Save(FileName, stored);
            }
        }
    }

    public class ClassInputSelect
    {
        private static readonly ClassInputSelect INSTANCE = new ClassInputSelect();

        public static ClassInputSelect GetInstance() => INSTANCE;

        public InputSelectSetting GetInputSelectSetting(MonitorInfo info)
        {
            DDMSettingParams monitor = MonitorInfo.GetDDMSettingParams(info);
            return InputSelectSetting.Load(monitor.model + "_" + monitor.serviceTag);
        }
    }
}
