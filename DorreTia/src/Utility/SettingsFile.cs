using System.Text.Json;

namespace DorreTia.Utility
{
    /// <summary>
    /// The JSON files of the settings classes, one a class, under
    /// ProgramDataHandler.UserProfilePth. A missing or unreadable file gives the defaults; errors
    /// are logged and never thrown.
    /// </summary>
    internal static class SettingsFile
    {
        internal static T Load<T>(string fileName) where T : new()
        {
            string path = Path.Combine(ProgramDataHandler.UserProfilePth, fileName);
            try
            {
                if (File.Exists(path))
                {
                    T settings = JsonSerializer.Deserialize<T>(File.ReadAllText(path));
                    if (settings != null)
                        return settings;
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, $"[{fileName}] read {path}: {ex.Message}");
            }
            return new T();
        }

        /// <summary>
        /// False when the file could not be written.
        /// </summary>
        internal static bool Save<T>(string fileName, T settings)
        {
            string path = Path.Combine(ProgramDataHandler.UserProfilePth, fileName);
            try
            {
                Directory.CreateDirectory(ProgramDataHandler.UserProfilePth);
                File.WriteAllText(path, JsonSerializer.Serialize(settings));
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, $"[{fileName}] write {path}: {ex.Message}");
                return false;
            }
        }
    }
}
