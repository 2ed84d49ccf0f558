using System.Text.Json.Serialization;
using DorreTia.Monitor;
using DorreTia.Utility;

namespace DorreTia.UISetting
{
    /// <summary>
    /// A monitor's input settings: the names the user gave its inputs, and its input hotkeys
    /// (hotkeySetting, the monitor's HotkeySetting).
    /// </summary>
    public class InputSelectSetting
    {
        /// <summary>The user's name of an input, by its value; an empty name is the default one.</summary>
        public Dictionary<int, string> InputName { get; set; } = new Dictionary<int, string>();

        [JsonIgnore]
        public HotkeySetting hotkeySetting { get; set; }

        [JsonIgnore]
        internal string Key { get; set; } = "_";

        /// <summary>The user's name of the input, else its default name (InputSelectName).</summary>
        public string getDisplayInputName(int inputId)
        {
            if (InputName.TryGetValue(inputId, out string name) && !string.IsNullOrEmpty(name))
                return name;
            return InputSelectStructure.InputSelectNameDefault.TryGetValue(inputId, out name) ? name : "";
        }

        /// <summary>The user's name of the input (empty: the default one); stored at once.</summary>
        public void SavePreferenceInputName(int inputId, string name)
        {
            InputName[inputId] = name ?? "";
            ClassInputSelect.GetInstance().Save(this);
        }
    }

    /// <summary>
    /// Hands out each monitor's input settings, kept per model and service tag as JSON in
    /// "InputSelectSetting.json" under ProgramDataHandler.UserProfilePth; each call reads the file.
    /// </summary>
    public class ClassInputSelect
    {
        private const string FileName = "InputSelectSetting.json";
        private static readonly object _lock = new object();
        private static readonly ClassInputSelect INSTANCE = new ClassInputSelect();

        public static ClassInputSelect GetInstance() => INSTANCE;

        /// <summary>
        /// The monitor's stored settings (else the defaults), with an input hotkey for each input
        /// it offers; null when there is no monitor.
        /// </summary>
        public InputSelectSetting GetInputSelectSetting(MonitorInfo info)
        {
            if (info == null)
                return null;
            DDMSettingParams param = MonitorInfo.GetDDMSettingParams(info);
            string key = param.model + "_" + param.serviceTag;
            InputSelectSetting setting;
            lock (_lock)
            {
                if (!SettingsFile.Load<Dictionary<string, InputSelectSetting>>(FileName).TryGetValue(key, out setting) || setting == null)
                    setting = new InputSelectSetting();
            }
            setting.Key = key;
            setting.hotkeySetting = ClassHotkeySetting.GetInstance().GetHotkeySetting(info);
            setting.hotkeySetting.PadInputHotkeys(MISCLibrary.parseSupportInputList(info).Count);
            return setting;
        }

        internal void Save(InputSelectSetting setting)
        {
            lock (_lock)
            {
                Dictionary<string, InputSelectSetting> stored = SettingsFile.Load<Dictionary<string, InputSelectSetting>>(FileName);
                stored[setting.Key] = setting;
                SettingsFile.Save(FileName, stored);
            }
        }
    }
}
