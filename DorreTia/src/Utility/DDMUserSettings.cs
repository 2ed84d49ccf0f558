using System.Text.Json.Serialization;

namespace DorreTia.Utility
{
    /// <summary>
    /// The user's settings, kept as JSON in "DDMUserSettings.json" under
    /// ProgramDataHandler.UserProfilePth. Each read goes to the file, each change is saved at once;
    /// a missing file reads the defaults.
    /// </summary>
    public partial class DDMUserSettings
    {
        /// <summary>
        /// The user's answer about network data access. The prompt writes the NetworkDataAccess*
        /// names and the pages read the short ones; each pair is one state.
        /// </summary>
        public enum NetworkDataAccessState
        {
            /// <summary>Never asked.</summary>
            NotYet = 0,
            NetworkDataAccessNoSet = NotYet,
            Enable = 1,
            NetworkDataAccessYes = Enable,
            Block = 2,
            NetworkDataAccessNo = Block,
            /// <summary>Asked, with no answer yet.</summary>
            NetworkDataAccessSet = 3,
            /// <summary>Network access is not offered: the option is hidden.</summary>
            Disable = 4,
            ConsentWithoutSharing = 5,
        }

        /// <summary>
        /// The program's languages, numbered as the language library numbers them (the order of
        /// VelbeBex.Common.SKVMLanguages: en, de, es, fr, ja_JP, ...).
        /// </summary>
        public enum Languages
        {
            English = 0,
        }

        public List<EAProfile> Profiles { get; set; } = new List<EAProfile>();
        public List<Hotkey> Hotkeys { get; set; } = new List<Hotkey>();
        public List<CustLayout> CustLayouts { get; set; } = new List<CustLayout>();

        [JsonInclude]
        private LocalizationEnum Language { get; set; }
        /// <summary>The program starts with Windows.</summary>
        [JsonInclude]
        private bool AutoStart { get; set; }
        [JsonInclude]
        private bool SnapEnable { get; set; }
        [JsonInclude]
        private bool AutoRestoreWindowLayout { get; set; }
        [JsonInclude]
        private NetworkDataAccessState NetworkDataAccess { get; set; }
        /// <summary>Per firmware model (and "DDMSWNewest"), the update the user was last told of.</summary>
        [JsonInclude]
        private Dictionary<string, string> OTAPromptInfo { get; set; } = new Dictionary<string, string>();
        [JsonInclude]
        private string OTANextCheckTime { get; set; } = "";
        [JsonInclude]
        private bool DisplayMatrixEnable { get; set; }
        [JsonInclude]
        private bool ScheduleBriConIsSync { get; set; }

        private const string FileName = "DDMUserSettings.json";
        private static readonly object _lock = new object();

        public static List<CustLayout> getCustLayouts()
        {
            return Read(s => s.CustLayouts) ?? new List<CustLayout>();
        }

        public static List<EAProfile> getProfiles()
        {
            return Read(s => s.Profiles) ?? new List<EAProfile>();
        }

        /// <summary>
        /// The keys of the hotkey of a function, empty when none is set.
        /// </summary>
        public static List<int> getHotKey(int function)
        {
            return Read(s => s.Hotkeys?.Find(h => h != null && h.Function == function)?.Keys) ?? new List<int>();
        }

        /// <summary>Every stored hotkey (function and keys).</summary>
        public static List<Hotkey> getHotKeys()
        {
            return Read(s => s.Hotkeys) ?? new List<Hotkey>();
        }

        /// <summary>
        /// The keys of the hotkey of a function, in place of its earlier keys (the engine stores
        /// what it registered).
        /// </summary>
        public static void setHotKey(int function, List<int> keys)
        {
            Change(s =>
            {
                s.Hotkeys ??= new List<Hotkey>();
                s.Hotkeys.RemoveAll(h => h == null || h.Function == function);
                s.Hotkeys.Add(new Hotkey { Function = function, Keys = keys });
            });
        }

        public static LocalizationEnum getLanguage()
        {
            return Read(s => s.Language);
        }

        public static bool isAutoStart()
        {
            return Read(s => s.AutoStart);
        }

        public static void setAutoStart(bool autoStart)
        {
            Change(s => s.AutoStart = autoStart);
        }

        public static bool isSnapEnable()
        {
            return Read(s => s.SnapEnable);
        }

        public static void setSnapEnable(bool enable)
        {
            Change(s => s.SnapEnable = enable);
        }

        public static bool isAutoRestoreWindowLayout()
        {
            return Read(s => s.AutoRestoreWindowLayout);
        }

        public static void setAutoRestoreWindowLayout(bool enable)
        {
            Change(s => s.AutoRestoreWindowLayout = enable);
        }

        public static NetworkDataAccessState getNetworkDataAccess()
        {
            return Read(s => s.NetworkDataAccess);
        }

        public static void setNetworkDataAccess(NetworkDataAccessState state)
        {
            Change(s => s.NetworkDataAccess = state);
        }

        /// <summary>The deferred telemetry question, kept where the start writes it (PersonalizeSetting.bSilentShowTelemetry).</summary>
        public static bool isSilentShowTelemetry()
        {
            return new UISetting.PersonalizeSetting().bSilentShowTelemetry;
        }

        public static void setSilentShowTelemetry(bool silent)
        {
            new UISetting.PersonalizeSetting { bSilentShowTelemetry = silent }.SaveSilentShowTelemetry();
        }

        public static Dictionary<string, string> getOTAPromptInfo()
        {
            return Read(s => s.OTAPromptInfo) ?? new Dictionary<string, string>();
        }

        public static void setOTAPromptInfo(string key, string value)
        {
            Change(s => (s.OTAPromptInfo ??= new Dictionary<string, string>())[key] = value);
        }

        public static string GetOTANextCheckTime()
        {
            return Read(s => s.OTANextCheckTime) ?? "";
        }

        public static void SetOTANextCheckTime(string time)
        {
            Change(s => s.OTANextCheckTime = time);
        }

        public static bool isDisplayMatrixEnable()
        {
            return Read(s => s.DisplayMatrixEnable);
        }

        public static void setDisplayMatrixEnable(bool enable)
        {
            Change(s => s.DisplayMatrixEnable = enable);
        }

        public static bool getScheduleBriConIsSync()
        {
            return Read(s => s.ScheduleBriConIsSync);
        }

        public static void setScheduleBriConIsSync(bool isSync)
        {
            Change(s => s.ScheduleBriConIsSync = isSync);
        }

        private static T Read<T>(Func<DDMUserSettings, T> get)
        {
            lock (_lock)
                return get(SettingsFile.Load<DDMUserSettings>(FileName));
        }

        private static void Change(Action<DDMUserSettings> change)
        {
            lock (_lock)
            {
                DDMUserSettings settings = SettingsFile.Load<DDMUserSettings>(FileName);
                change(settings);
                SettingsFile.Save(FileName, settings);
            }
        }
    }

    /// <summary>
    /// The languages by their short names, numbered as DDMUserSettings.Languages (0 is English).
    /// </summary>
    public enum LocalizationEnum
    {
        FR = 3,
        JP = 4,
        SC = 7,
        TC = 8,
        KR = 9,
    }

    /// <summary>
    /// A hotkey: the function it runs and its keys.
    /// </summary>
    public class Hotkey
    {
        public int Function { get; set; }
        public List<int> Keys { get; set; } = new List<int>();
    }

    /// <summary>
    /// A user-made Easy Arrange layout: its zones as fractions of the screen.
    /// </summary>
    public class CustLayout
    {
        public int ID { get; set; }
        public List<EARect> Rects { get; set; } = new List<EARect>();
        public string Name { get; set; } = "";
        /// <summary>Zones overlap; such a layout gets no preview image.</summary>
        public bool Overlap { get; set; }
    }

    /// <summary>
    /// A zone of a layout; x, y, w and h are fractions of the screen's width and height.
    /// </summary>
    public class EARect
    {
        public double x { get; set; }
        public double y { get; set; }
        public double w { get; set; }
        public double h { get; set; }
    }

    /// <summary>
    /// An Easy Arrange profile.
    /// </summary>
    public class EAProfile
    {
        public int ID { get; set; }
        public string Name { get; set; } = "";
    }
}
