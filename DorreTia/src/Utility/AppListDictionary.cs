using Microsoft.Win32;

namespace DorreTia.Utility
{
    /// <summary>
    /// An application of a monitor's auto mode: it is run by Path (ExeName, with Arguments), and
    /// while it is in front the monitor takes colour preset Color (HDRColor while HDR is on).
    /// </summary>
    public class AppInfo
    {
        public string Name { get; set; } = "";
        public string ExeName { get; set; } = "";
        public string Path { get; set; } = "";
        public int Color { get; set; }
        public int HDRColor { get; set; }
        public string Arguments { get; set; } = "";

        public AppInfo()
        {
        }

        public AppInfo(string name, string exeName, string path, int color, int hdrColor, string arguments = "")
        {
            Name = name;
            ExeName = exeName;
            Path = path;
            Color = color;
            HDRColor = hdrColor;
            Arguments = arguments ?? "";
        }
    }

    /// <summary>The applications of a monitor's auto mode.</summary>
    public class ColorPreset
    {
        public List<AppInfo> AppInfos { get; set; } = new List<AppInfo>();
    }

    /// <summary>An application installed on the PC, as the app lists offer it.</summary>
    public class InstalledAppInfo
    {
        public string AppInstallPath { get; set; } = "";
        public string AppName { get; set; } = "";
        /// <summary>The name of its icon file (a store app's).</summary>
        public string IconName { get; set; } = "";
        public bool isDesktopApp { get; set; } = true;
        public DateTime lastModifyTime { get; set; }
        public string AppArguments { get; set; } = "";
    }

    /// <summary>
    /// The applications installed on the PC, keyed by their path in lower case: the programs
    /// Windows registers under "App Paths" (the user's and the machine's) whose file exists.
    /// </summary>
    public class AppListDictionary
    {
        private static readonly AppListDictionary INSTANCE = new AppListDictionary();
        private const string AppPaths = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths";

        public static AppListDictionary GetInstance() => INSTANCE;

        /// <summary>Read afresh each time, so a page may change its copy.</summary>
        public Dictionary<string, InstalledAppInfo> AppInstallsList_ForColor
        {
            get
            {
                var apps = new Dictionary<string, InstalledAppInfo>();
                foreach (RegistryKey root in new[] { Registry.CurrentUser, Registry.LocalMachine })
                {
                    try
                    {
                        using RegistryKey key = root.OpenSubKey(AppPaths);
                        foreach (string name in key?.GetSubKeyNames() ?? Array.Empty<string>())
                        {
                            using RegistryKey app = key.OpenSubKey(name);
                            string path = (app?.GetValue("") as string)?.Trim('"');
                            if (string.IsNullOrEmpty(path) || !File.Exists(path) || apps.ContainsKey(path.ToLowerInvariant()))
                                continue;
                            apps[path.ToLowerInvariant()] = new InstalledAppInfo
                            {
                                AppInstallPath = path,
                                AppName = System.IO.Path.GetFileNameWithoutExtension(path),
                                lastModifyTime = File.GetLastWriteTime(path),
                            };
                        }
                    }
                    catch (Exception ex) when (ex is System.Security.SecurityException || ex is IOException || ex is UnauthorizedAccessException)
                    {
                        Logger.LogLine(LogLevel.ERROR, "[AppListDictionary] " + ex.Message);
                    }
                }
                return apps;
            }
        }
    }
}
