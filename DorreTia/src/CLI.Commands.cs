using System.Runtime.InteropServices;
using DorreTia.Monitor;
using DorreTia.Utility;
using static DorreTia.Utility.DisplayConfigStructure;

namespace DorreTia
{
    /// <summary>
    /// What the command line does beside the VCP reads and writes: its output (to the console, or
    /// appended to the log path the command names), waits, the monitor count, the settings file
    /// export and import, and the OS and OSD orientation.
    /// </summary>
    public partial class CLI
    {
        private static readonly object outputLock = new object();
        private static StreamWriter outputFile;
        private static bool consoleAttached;

        /// <summary>
        /// Where the output goes: the log path of the command that wrote last (empty: the
        /// console).
        /// </summary>
        public static string OutputPath { get; private set; } = "";

        /// <summary>
        /// The log path of the command whose result this CLI writes with ConsoleWriteLine (the
        /// settings and OSD clone results, which come after their command; empty: the console).
        /// </summary>
        public string LogPath { get; set; } = "";

        /// <summary>
        /// Writes a line to the log path (empty: the console); the path stays the output's.
        /// </summary>
        public static void WriteLine(string logPath, string text)
        {
            lock (outputLock)
            {
                if (!string.Equals(OutputPath, logPath ?? "", StringComparison.OrdinalIgnoreCase))
                    CloseOutputFile();
                OutputPath = logPath ?? "";
                if (OutputPath.Length == 0)
                {
                    AttachConsole();
                    Console.WriteLine(text);
                    return;
                }
                try
                {
                    outputFile ??= new StreamWriter(new FileStream(OutputPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true };
                    outputFile.WriteLine(text);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
                {
                    Logger.LogLine(LogLevel.ERROR, $"[CLI] output to {OutputPath}: {ex.Message}");
                }
            }
        }

        /// <summary>Opens a console window of the program's own (the command line's Console).</summary>
        public static bool ShowConsole()
        {
            try
            {
                consoleAttached = true;
                return AllocConsole();
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                return false;
            }
        }

        public void ConsoleWriteLine(string text)
        {
            WriteLine(LogPath, text);
        }

        /// <summary>Closes the log file (the queue is done); the next line opens it again.</summary>
        public void FsClose()
        {
            lock (outputLock)
                CloseOutputFile();
        }

        /// <summary>The monitors in the engine's list.</summary>
        public int MonitorNumber()
        {
            return ClassMonitorControllerBase.GetInstance().MonitorInfos?.Count(m => m != null) ?? 0;
        }

        public void Wait(int milliseconds)
        {
            Thread.Sleep(Math.Max(0, milliseconds));
        }

        /// <summary>
        /// Writes the settings of the monitor at monitorIndex (stored under model and service tag),
        /// its VCP values and its display configuration, with the program's and the user's
        /// settings, to path as JSON. "" on success, else why not.
        /// </summary>
        public string ExportToFile(int monitorIndex, string model, string serviceTag, string path)
        {
            MonitorInfo[] infos = ClassMonitorControllerBase.GetInstance().MonitorInfos;
            MonitorInfo info = infos != null && monitorIndex >= 0 && monitorIndex < infos.Length ? infos[monitorIndex] : null;
            if (info == null)
                return "No monitor at index " + monitorIndex;
            DDMMonitorSettings monitor = DDMMonitorSettings.getMonitorSettings(model, serviceTag);
            monitor.Version = DDMMonitorSettings.ExportVersion;
            monitor.VCPs = ReadVCPs(info);
            monitor.Display = ReadDisplaySettings(info);
            DDMSettings settings = new DDMSettings(DDMAppSettings.getAppSettings(), DDMUserSettings.getUserSettings(), monitor);
            try
            {
                File.WriteAllText(path, settings.ToJson());
                return "";
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                Logger.LogLine(LogLevel.ERROR, $"[CLI] export {path}: {ex.Message}");
                return ex.Message;
            }
        }

        /// <summary>
        /// Reads an export file into settings and keeps it as its model's import file, which the
        /// monitors of that model connected later are offered. "" on success, else why not.
        /// </summary>
        public string ImportFromFile(string path, ref DDMSettings settings)
        {
            DDMSettings read = DDMSettings.FromFile(path);
            if (read == null)
                return "The file holds no settings: " + path;
            string importPath = DDMSettings.GetImportFilePath(read.MonitorSettings.Model);
            if (importPath == null)
                return "Invalid model name: " + read.MonitorSettings.Model;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(importPath));
                if (!string.Equals(Path.GetFullPath(path), Path.GetFullPath(importPath), StringComparison.OrdinalIgnoreCase))
                    File.Copy(path, importPath, true);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                Logger.LogLine(LogLevel.ERROR, $"[CLI] import {path}: {ex.Message}");
                return ex.Message;
            }
            settings = read;
            return "";
        }

        /// <summary>
        /// The orientation Windows shows the monitor in: as a DisplayConfigRotation (1-4) with
        /// isDisplayConfig, else as the display mode's orientation (0-3); Identity when unknown.
        /// </summary>
        public DisplayConfigRotation ReadOSOrientation(MonitorInfo info, bool isDisplayConfig)
        {
            uint orientation = MISCLibrary.GetCurrentDisplayMode(info, out NativeStructures.DEVMODE mode) ? mode.dmDisplayOrientation : 0;
            return (DisplayConfigRotation)(isDisplayConfig ? orientation + 1 : orientation);
        }

        /// <summary>
        /// Turns Windows' display of the monitor to rotation (a DisplayConfigRotation with
        /// isDisplayConfig, else the display mode's 0-3); a quarter turn swaps width and height.
        /// </summary>
        public bool WriteOSOrientation(MonitorInfo info, int rotation, bool isDisplayConfig)
        {
            int orientation = isDisplayConfig ? rotation - 1 : rotation;
            if (orientation < 0 || orientation > 3)
                return false;
            return MISCLibrary.ChangeDisplayMode(info, mode =>
            {
                if ((mode.dmDisplayOrientation + orientation) % 2 == 1)
                    (mode.dmPelsWidth, mode.dmPelsHeight) = (mode.dmPelsHeight, mode.dmPelsWidth);
                mode.dmDisplayOrientation = (uint)orientation;
                mode.dmFields = DM_DISPLAYORIENTATION | DM_PELSWIDTH | DM_PELSHEIGHT;
                return mode;
            });
        }

        /// <summary>
        /// Turns the monitor's OSD to the rotation (a DisplayConfigRotation, as the OSD rotation
        /// code counts); false when the monitor has no OSD rotation.
        /// </summary>
        public bool RotateOSD(MonitorInfo info, int rotation)
        {
            if (info == null || !info.CapsDataMap.ContainsKey(((byte)VcpTypes.VCP_OSD_ROTATION).ToString("X2")))
                return false;
            return SetVCP(info, VcpTypes.VCP_OSD_ROTATION, rotation);
        }

        /// <summary>The values of the monitor's VCP codes (those its capabilities list) that it answers.</summary>
        private static List<VCP> ReadVCPs(MonitorInfo info)
        {
            var vcps = new List<VCP>();
            foreach (string key in info.CapsDataMap.Keys)
            {
                int now = 0, max = 0;
                if (byte.TryParse(key, System.Globalization.NumberStyles.HexNumber, null, out byte code) && GetVCP(info, (VcpTypes)code, ref now, ref max))
                    vcps.Add(new VCP(code, now));
            }
            return vcps;
        }

        private MonitorDisplaySettings ReadDisplaySettings(MonitorInfo info)
        {
            var display = new MonitorDisplaySettings { orientation = ReadOSOrientation(info, true) };
            int scale = MISCLibrary.GetDisplayConfigSourceDpiScale(info);
            if (scale > 0)
                display.scale = scale;
            if (MISCLibrary.GetCurrentDisplayMode(info, out NativeStructures.DEVMODE mode))
                display.devmode = new MonitorDisplayMode { dmPelsWidth = mode.dmPelsWidth, dmPelsHeight = mode.dmPelsHeight, dmDisplayFrequency = mode.dmDisplayFrequency };
            display.SmartHDR = MISCLibrary.GetWindowsHDRStatus(info, out DISPLAYCONFIG_GET_ADVANCED_COLOR_INFO color) && color.advancedColorEnabled;
            return display;
        }

        private static void CloseOutputFile()
        {
            outputFile?.Dispose();
            outputFile = null;
        }

        /// <summary>A program started from a console writes to that console (once tried).</summary>
        private static void AttachConsole()
        {
            if (consoleAttached || !OperatingSystem.IsWindows())
                return;
            consoleAttached = true;
            try
            {
                AttachConsole(ATTACH_PARENT_PROCESS);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
            }
        }

        private const int ATTACH_PARENT_PROCESS = -1;
        private const uint DM_DISPLAYORIENTATION = 0x80, DM_PELSWIDTH = 0x80000, DM_PELSHEIGHT = 0x100000;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool AttachConsole(int processId);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool AllocConsole();
    }
}
