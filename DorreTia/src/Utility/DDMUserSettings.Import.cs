using System.Text.Json.Serialization;

namespace DorreTia.Utility
{
    /// <summary>
    /// The user's settings as an export file holds them, the import's and the command line's
    /// settings.
    /// </summary>
    public partial class DDMUserSettings
    {
        /// <summary>An import asks the user before it applies a file (the command line's WriteImportPermission).</summary>
        [JsonInclude]
        private bool ImportRequirePermission { get; set; } = true;
        /// <summary>"&lt;series&gt;_&lt;model&gt;_&lt;service tag&gt;" of the monitor that took the last import.</summary>
        [JsonInclude]
        private string LastImportedMonitor { get; set; } = "";
        /// <summary>The kinds of on-screen notice the user gets (the command line's ScreenNotification).</summary>
        [JsonInclude]
        private bool NotificationImportant { get; set; } = true;
        [JsonInclude]
        private bool NotificationInformation { get; set; } = true;
        [JsonInclude]
        private bool NotificationUpdate { get; set; } = true;

        /// <summary>The stored settings, as an export file takes them.</summary>
        public static DDMUserSettings getUserSettings()
        {
            return Read(s => s);
        }

        /// <summary>The file's settings take the place of the stored ones, but for this user's network data access answer.</summary>
        public static bool importUserSettings(DDMUserSettings settings)
        {
            if (settings == null)
                return false;
            lock (_lock)
            {
                settings.NetworkDataAccess = SettingsFile.Load<DDMUserSettings>(FileName).NetworkDataAccess;
                return SettingsFile.Save(FileName, settings);
            }
        }

        public static bool isImportRequirePermission()
        {
            return Read(s => s.ImportRequirePermission);
        }

        public static void setImportRequirePermission(bool require)
        {
            Change(s => s.ImportRequirePermission = require);
        }

        public static void setLastImportedMonitor(string monitor)
        {
            Change(s => s.LastImportedMonitor = monitor ?? "");
        }

        public static void setLanguage(LocalizationEnum language)
        {
            Change(s => s.Language = language);
        }

        /// <summary>Each kind given (not null) is switched; the others stay.</summary>
        public static void setScreenNotification(bool? important, bool? information, bool? update)
        {
            Change(s =>
            {
                s.NotificationImportant = important ?? s.NotificationImportant;
                s.NotificationInformation = information ?? s.NotificationInformation;
                s.NotificationUpdate = update ?? s.NotificationUpdate;
            });
        }
    }
}
