using System.Text.Json;
using DorreTia.Utility;

namespace DorreTia.UISetting
{
    /// <summary>
    /// The program's colour theme.
    /// </summary>
    public enum ColorTheme
    {
        Dark,
        DarkMode = Dark, // App.xaml.cs:265 reads the theme BasicUI.xaml.cs:360 calls Dark
        Light,
        LightMode = Light, // App.xaml.cs:272, BasicUI.xaml.cs:366
        Default = Dark, // ShowMsgDialog.xaml.cs:80, the theme a new setting has
        Solid = Light, // ShowMsgDialog.xaml.cs:83, the other of the two
    }

    /// <summary>
    /// The user's own choices for the program, kept as JSON in "PersonalizeSetting.json" under
    /// ProgramDataHandler.UserProfilePth. A new object reads the stored values; each Save* stores
    /// its own value and keeps the others.
    /// </summary>
    public class PersonalizeSetting
    {
        /// <summary>The user allows telemetry; false until the user says so.</summary>
        public bool bAllowTelemetry { get; set; }
        /// <summary>The program's language, numbered as DDMUserSettings.Languages (0 English).</summary>
        public int Language { get; set; }
        public ColorTheme Theme { get; set; } = ColorTheme.Dark;
        /// <summary>The program starts when the user signs in to Windows.</summary>
        public bool runStartup { get; set; }
        /// <summary>The program has not yet run its first-launch rules (App.CheckRunOnceRule).</summary>
        public bool bFirstLaunch { get; set; } = true;
        /// <summary>The telemetry question is still to be asked (BasicUI.CheckTelemetry).</summary>
        public bool bTelemetryinit { get; set; }
        /// <summary>The telemetry choice is offered to the user at all.</summary>
        public bool bShowTelemetryUI { get; set; } = true;
        /// <summary>A silent install put the telemetry question off to the first show of the menu launcher.</summary>
        public bool bSilentShowTelemetry { get; set; }
        /// <summary>The user allows the program's notifications (toasts).</summary>
        public bool bNotification { get; set; } = true;
        /// <summary>The program looks for software and firmware updates on its own.</summary>
        public bool bAutoCheckUpdate { get; set; } = true;
        /// <summary>Updates are locked (installer or command line "Lockupdate"): the user can't look for or turn on updates.</summary>
        public bool BlockUserUpdate { get; set; }

        internal const string FileName = "PersonalizeSetting.json";
        private static readonly object _lock = new object();

        public PersonalizeSetting()
        {
            lock (_lock)
            {
                Dictionary<string, JsonElement> stored = SettingsFile.Load<Dictionary<string, JsonElement>>(FileName);
                bAllowTelemetry = Get(stored, nameof(bAllowTelemetry), bAllowTelemetry);
                Language = Get(stored, nameof(Language), Language);
                Theme = Get(stored, nameof(Theme), Theme);
                runStartup = Get(stored, nameof(runStartup), runStartup);
                bFirstLaunch = Get(stored, nameof(bFirstLaunch), bFirstLaunch);
                bTelemetryinit = Get(stored, nameof(bTelemetryinit), bTelemetryinit);
                bShowTelemetryUI = Get(stored, nameof(bShowTelemetryUI), bShowTelemetryUI);
                bSilentShowTelemetry = Get(stored, nameof(bSilentShowTelemetry), bSilentShowTelemetry);
                bNotification = Get(stored, nameof(bNotification), bNotification);
                bAutoCheckUpdate = Get(stored, nameof(bAutoCheckUpdate), bAutoCheckUpdate);
                BlockUserUpdate = Get(stored, nameof(BlockUserUpdate), BlockUserUpdate);
            }
        }

        public void SaveAllowTelemetry() => Save(nameof(bAllowTelemetry), bAllowTelemetry);
        public void SaveLanguagePreference() => Save(nameof(Language), Language);
        public void SaveThemePreference() => Save(nameof(Theme), Theme);
        public void SaveRunStartupPreference() => Save(nameof(runStartup), runStartup);
        public void SaveFirstLaunch() => Save(nameof(bFirstLaunch), bFirstLaunch);
        public void SaveTelemetryInit() => Save(nameof(bTelemetryinit), bTelemetryinit);
        public void SaveShowTelemetryUI() => Save(nameof(bShowTelemetryUI), bShowTelemetryUI);
        public void SaveSilentShowTelemetry() => Save(nameof(bSilentShowTelemetry), bSilentShowTelemetry);
        public void SaveNotificationPreference() => Save(nameof(bNotification), bNotification);
        public void SaveAutoCheckUpdate() => Save(nameof(bAutoCheckUpdate), bAutoCheckUpdate);
        public void SaveBlockUserUpdate() => Save(nameof(BlockUserUpdate), BlockUserUpdate);

        /// <summary>A stored value of the type asked for, else the default.</summary>
        private static T Get<T>(Dictionary<string, JsonElement> stored, string name, T defaultValue)
        {
            if (!stored.TryGetValue(name, out JsonElement value))
                return defaultValue;
            try
            {
                return value.Deserialize<T>();
            }
            catch (Exception ex) when (ex is JsonException || ex is InvalidOperationException)
            {
                return defaultValue;
            }
        }

        private static void Save<T>(string name, T value)
        {
            lock (_lock)
            {
                Dictionary<string, JsonElement> stored = SettingsFile.Load<Dictionary<string, JsonElement>>(FileName);
                stored[name] = JsonSerializer.SerializeToElement(value);
                SettingsFile.Save(FileName, stored);
            }
        }
    }

    /// <summary>
    /// Hands out the user's personal settings as stored now.
    /// </summary>
    public class ClassPersonalizeSetting
    {
        private static readonly ClassPersonalizeSetting INSTANCE = new ClassPersonalizeSetting();

        public static ClassPersonalizeSetting GetInstance() => INSTANCE;

        public PersonalizeSetting GetPersonalizeSetting() => new PersonalizeSetting();
    }
}
