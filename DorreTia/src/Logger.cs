using System.Reflection;
using System.Text;
using DorreTia.Utility;
using Microsoft.Win32;

namespace DorreTia
{
    /// <summary>
    /// The program's log: each line goes, with its time, level and thread, to
    /// "Log\&lt;program&gt;.log" under the program's data folder (ProgramDataHandler.UserProfilePth).
    /// Logging never throws; a line that can't be written is lost.
    /// </summary>
    public static partial class Logger
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// The running program's title (its AssemblyTitle, else its name); windows take it as
        /// their title.
        /// </summary>
        public static string Assemblytitle { get; } = GetAssemblyTitle();

        /// <summary>
        /// The program's version as given to InitInstallerVersionAndOfficialFlag or InitLogger.
        /// </summary>
        public static string version { get; private set; } = "";

        /// <summary>
        /// True when the installer that put this program on the machine recorded this same
        /// version, i.e. the running build is an installed release.
        /// </summary>
        public static bool IsInstallerVersionOfficial { get; private set; }

        private const string UninstallKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Torritix Display Manager 2";

        public static void InitInstallerVersionAndOfficialFlag(string ver)
        {
            version = ver ?? "";
            string installerVersion = "";
            try
            {
                installerVersion = Registry.GetValue(UninstallKey, "DisplayVersion", null) as string ?? "";
            }
            catch (Exception)
            {
                // No registry (or no access): not installed by the installer.
            }
            IsInstallerVersionOfficial = installerVersion.Length > 0 && installerVersion == version;
        }

        public static void InitLogger(string ver)
        {
            version = ver ?? "";
            LogLine(LogLevel.Log_Always, $"==== {Assemblytitle} {version} started, official={IsInstallerVersionOfficial} ====");
        }

        public static void LogLine(LogLevel level, string message)
        {
            if (!IsLogged(level))
                return;
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] [{Environment.CurrentManagedThreadId}] {message}{Environment.NewLine}";
            try
            {
                string folder = Path.Combine(ProgramDataHandler.UserProfilePth, "Log");
                lock (_lock)
                {
                    Directory.CreateDirectory(folder);
                    using (var stream = new FileStream(Path.Combine(folder, Assemblytitle + ".log"), FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(line);
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            catch (Exception)
            {
                // Logging must not break the caller.
            }
        }

        public static void LogLine(string message, LogLevel level = LogLevel.INFO)
        {
            LogLine(level, message);
        }

        private static string GetAssemblyTitle()
        {
            Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(Logger).Assembly;
            string title = assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;
            return string.IsNullOrEmpty(title) ? assembly.GetName().Name : title;
        }
    }
}
