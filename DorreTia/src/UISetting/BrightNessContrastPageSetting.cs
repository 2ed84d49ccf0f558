using System.Text.Json.Serialization;
using DorreTia.Utility;

namespace DorreTia.UISetting
{
    /// <summary>
    /// The brightness/contrast page's values for one monitor key, kept as JSON in
    /// "BrightNessContrastPageSetting.json" under ProgramDataHandler.UserProfilePth. The
    /// constructor reads the stored values, SavePreference stores them.
    /// </summary>
    public class BrightNessContrastPageSetting
    {
        public int BrightnessVal { get; set; }
        public int ContrastVal { get; set; }
        /// <summary>The monitor has brightness control (capability 10).</summary>
        public bool bBrightness { get; set; }
        /// <summary>The monitor has contrast control (capability 12).</summary>
        public bool bContrast { get; set; }

        private const string FileName = "BrightNessContrastPageSetting.json";
        private static readonly object _lock = new object();
        private readonly string _key = "";

        [JsonConstructor]
        private BrightNessContrastPageSetting()
        {
        }

        public BrightNessContrastPageSetting(string key)
        {
            _key = key ?? "";
            lock (_lock)
            {
                if (SettingsFile.Load<Dictionary<string, BrightNessContrastPageSetting>>(FileName).TryGetValue(_key, out BrightNessContrastPageSetting stored) && stored != null)
                {
                    BrightnessVal = stored.BrightnessVal;
                    ContrastVal = stored.ContrastVal;
                    bBrightness = stored.bBrightness;
                    bContrast = stored.bContrast;
                }
            }
        }

        public void SavePreference()
        {
            lock (_lock)
            {
                Dictionary<string, BrightNessContrastPageSetting> stored = SettingsFile.Load<Dictionary<string, BrightNessContrastPageSetting>>(FileName);
                stored[_key] = this;
                SettingsFile.Save(FileName, stored);
            }
        }
    }

    public class ClassBrightNessContrastSetting
    {
        private static readonly ClassBrightNessContrastSetting INSTANCE = new ClassBrightNessContrastSetting();

        public static ClassBrightNessContrastSetting GetInstance() => INSTANCE;

        /// <summary>The page's stored values for the monitor key.</summary>
        public BrightNessContrastPageSetting GetBrightNessContrastSetting(string key)
        {
            return new BrightNessContrastPageSetting(key);
        }
    }
}
