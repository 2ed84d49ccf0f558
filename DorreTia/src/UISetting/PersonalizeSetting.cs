using System.Text.Json;
using DorreTia.Utility;

namespace DorreTia.UISetting
{
    /// <summary>
    /// The user's own choices for the program, kept as JSON in "PersonalizeSetting.json" under
    /// ProgramDataHandler.UserProfilePth. A new object reads the stored values; each Save* stores
    /// its own value and keeps the others.
    /// </summary>
    public class PersonalizeSetting
    {
        /// <summary>The user allows telemetry; false until the user says so.</summary>
        public bool bAllowTelemetry { get; set; }

        internal const string FileName = "PersonalizeSetting.json";
        private static readonly object _lock = new object();

        public PersonalizeSetting()
        {
            lock (_lock)
            {
                Dictionary<string, JsonElement> stored = SettingsFile.Load<Dictionary<string, JsonElement>>(FileName);
                bAllowTelemetry = stored.TryGetValue(nameof(bAllowTelemetry), out JsonElement allow) && allow.ValueKind == JsonValueKind.True;
            }
        }

        public void SaveAllowTelemetry()
        {
            Save(nameof(bAllowTelemetry), bAllowTelemetry);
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
}
