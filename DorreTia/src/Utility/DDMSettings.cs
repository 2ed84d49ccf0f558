using System.Text.Json;
using DorreTia.UISetting;

namespace DorreTia.Utility
{
    /// <summary>
    /// The settings one export file holds (JSON): the program's, the user's and one monitor's
    /// (with its VCP values and its display configuration). An import file of a model is kept as
    /// "ApplicationSettingsImport\&lt;model&gt;.json" under the user's data folder, so each monitor of
    /// that model connected later is offered it once; the monitors that had it (or declined it)
    /// are listed by service tag in "&lt;model&gt;.txt" beside it. OSD clone files keep their list as
    /// "OSDClone\OSDClone_&lt;model&gt;.txt".
    /// </summary>
    public class DDMSettings
    {
        public const string ImportFolderName = "ApplicationSettingsImport";
        public const string OSDCloneFolderName = "OSDClone";

        public DDMAppSettings AppSettings { get; set; }
        public DDMUserSettings UserSettings { get; set; }
        public DDMMonitorSettings MonitorSettings { get; set; }

        public DDMSettings()
        {
        }

        public DDMSettings(DDMAppSettings appSettings, DDMUserSettings userSettings, DDMMonitorSettings monitorSettings)
        {
            AppSettings = appSettings;
            UserSettings = userSettings;
            MonitorSettings = monitorSettings;
        }

        public string ToJson()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true });
        }

        /// <summary>
        /// Reads an export file; null when it is not one (unreadable, or a part or the model
        /// missing).
        /// </summary>
        public static DDMSettings FromFile(string path)
        {
            try
            {
                DDMSettings settings = JsonSerializer.Deserialize<DDMSettings>(File.ReadAllText(path));
                if (settings?.AppSettings != null && settings.UserSettings != null && !string.IsNullOrEmpty(settings.MonitorSettings?.Model))
                    return settings;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is JsonException || ex is NotSupportedException || ex is ArgumentException)
            {
                Logger.LogLine(LogLevel.ERROR, $"[DDMSettings] read {path}: {ex.Message}");
            }
            return null;
        }

        public static bool getSettingsforImport(string path, ref DDMAppSettings appSettings, ref DDMUserSettings userSettings, ref DDMMonitorSettings monitorSettings)
        {
            DDMSettings settings = FromFile(path);
            if (settings == null)
                return false;
            appSettings = settings.AppSettings;
            userSettings = settings.UserSettings;
            monitorSettings = settings.MonitorSettings;
            return true;
        }

        /// <summary>
        /// The monitor of the model (service tag as its EDID gives it) had the model's import file
        /// (the OSD clone file with isMMS), or declined it.
        /// </summary>
        public static bool isMonitorSetttingsImported(string model, string serviceTag, bool isMMS)
        {
            string path = ImportedListPath(model, isMMS);
            try
            {
                lock (_lock)
                    return path != null && File.Exists(path) && File.ReadAllLines(path).Contains(serviceTag ?? "");
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                Logger.LogLine(LogLevel.ERROR, $"[DDMSettings] {path}: {ex.Message}");
                return false;
            }
        }

        public static bool setMonitorSetttingsImported(string model, string serviceTag, bool isMMS)
        {
            string path = ImportedListPath(model, isMMS);
            if (path == null)
                return false;
            try
            {
                lock (_lock)
                {
                    if (!File.Exists(path) || !File.ReadAllLines(path).Contains(serviceTag ?? ""))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        File.AppendAllLines(path, new[] { serviceTag ?? "" });
                    }
                }
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                Logger.LogLine(LogLevel.ERROR, $"[DDMSettings] {path}: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Every monitor of the model is offered the model's file again (a new file came in). The
        /// OSD clone import names only the model, so isMMS is its list by default.
        /// </summary>
        public static void clearMonitorSetttingsImported(string model, bool isMMS = true)
        {
            string path = ImportedListPath(model, isMMS);
            try
            {
                lock (_lock)
                    if (path != null)
                        File.Delete(path);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                Logger.LogLine(LogLevel.ERROR, $"[DDMSettings] {path}: {ex.Message}");
            }
        }

        /// <summary>
        /// The model's import file; null when the model's name can't be a file name.
        /// </summary>
        public static string GetImportFilePath(string model)
        {
            return IsFileName(model) ? Path.Combine(ProgramDataHandler.UserProfilePth, ImportFolderName, model + ".json") : null;
        }

        private static string ImportedListPath(string model, bool isMMS)
        {
            if (!IsFileName(model))
                return null;
            return isMMS ? Path.Combine(ProgramDataHandler.UserProfilePth, OSDCloneFolderName, "OSDClone_" + model + ".txt")
                : Path.Combine(ProgramDataHandler.UserProfilePth, ImportFolderName, model + ".txt");
        }

        private static bool IsFileName(string name)
        {
            return !string.IsNullOrWhiteSpace(name) && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && name.IndexOfAny(new[] { '\\', '/', ':' }) < 0 && name != "." && name != "..";
        }

        private static readonly object _lock = new object();
    }

    /// <summary>
    /// The program's own settings in an export file: the personalization the user chose
    /// (PersonalizeSetting's stored values, by name).
    /// </summary>
    public class DDMAppSettings
    {
        public Dictionary<string, JsonElement> Personalize { get; set; } = new Dictionary<string, JsonElement>();

        public static DDMAppSettings getAppSettings()
        {
            lock (_lock)
                return new DDMAppSettings { Personalize = SettingsFile.Load<Dictionary<string, JsonElement>>(PersonalizeSetting.FileName) };
        }

        /// <summary>
        /// The file's values take the place of the stored ones; the others stay, and so does this
        /// user's telemetry answer.
        /// </summary>
        public static bool importAppSettings(DDMAppSettings settings)
        {
            if (settings?.Personalize == null)
                return false;
            lock (_lock)
            {
                Dictionary<string, JsonElement> stored = SettingsFile.Load<Dictionary<string, JsonElement>>(PersonalizeSetting.FileName);
                foreach (KeyValuePair<string, JsonElement> value in settings.Personalize)
                    if (value.Key != nameof(PersonalizeSetting.bAllowTelemetry))
                        stored[value.Key] = value.Value;
                return SettingsFile.Save(PersonalizeSetting.FileName, stored);
            }
        }

        private static readonly object _lock = new object();
    }

    /// <summary>
    /// A VCP code and its values as exported (a code that takes several values in turn, such as
    /// 0xEA or 0xF4, lists them in order).
    /// </summary>
    public class VCP
    {
        public int Code { get; set; }
        public List<int> Value { get; set; } = new List<int>();

        public VCP()
        {
        }

        public VCP(int code, int value)
        {
            Code = code;
            Value = new List<int> { value };
        }
    }

    /// <summary>
    /// What a settings import reports to its UI: each step's outcome, the prompts it needs
    /// answered and the file checks that failed.
    /// </summary>
    public enum ImportStatus
    {
        ImportOK,
        ImportNoMonitorImported,
        ImportModelNotMatch,
        ImportFileIsCorrupt,
        ImportFileIsNotExist,
        ImportFileLargeThanXMB,
        ImportFileInvalidExtension,
        ImportExportHasInvalidCharacters,
        ImportExportFilePathLengthLargeThanXCharacters,
        ApplicationSettingsHasNotifiedTheSameServiceTag,
        ApplicationSettingsDoYouWantToImportForEaseOfUse,
        ApplicationSettingsImportToFails,
        ApplicationSettingsImportSuccessed,
    }
}
