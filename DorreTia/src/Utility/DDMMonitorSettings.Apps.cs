using System.Text.Json.Serialization;

namespace DorreTia.Utility
{
    public partial class DDMMonitorSettings
    {
        /// <summary>The applications of the monitor's auto mode and the preset each takes.</summary>
        [JsonInclude]
        private List<AppInfo> ColorModeApps { get; set; } = new List<AppInfo>();

        public static List<AppInfo> getColorModeApps(string model, string serviceTag)
        {
            return Read(model, serviceTag, m => m.ColorModeApps) ?? new List<AppInfo>();
        }

        public static void setColorModeApp(string model, string serviceTag, AppInfo app)
        {
            Change(model, serviceTag, m =>
            {
                m.ColorModeApps ??= new List<AppInfo>();
                m.ColorModeApps.RemoveAll(a => a == null || string.Equals(a.Path, app.Path, StringComparison.OrdinalIgnoreCase));
                m.ColorModeApps.Add(app);
            });
        }

        public static void deleteColorModeApp(string model, string serviceTag, string path)
        {
            Change(model, serviceTag, m => m.ColorModeApps?.RemoveAll(a => a == null || string.Equals(a.Path, path, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
