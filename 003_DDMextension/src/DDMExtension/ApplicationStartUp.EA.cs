using System.Diagnostics;
using System.Drawing;
using System.Text;
using DDMExtension.EasyArrange;
using DDMExtension.FormUI;
using DDMextension.EasyArrange;
using DorreTia;
using DorreTia.Utility;

namespace DDMExtension
{
    /// <summary>
    /// Easy Arrange's part of the engine: applying an Easy Memory profile, and its teardown.
    /// </summary>
    public partial class ApplicationStartUp
    {
        /// <summary>The zone overlay of each monitor (by index in the engine's list).</summary>
        private readonly Dictionary<int, EAGrid> eaGrids = new Dictionary<int, EAGrid>();

        /// <summary>How long an application started for a profile gets to show its window.</summary>
        private const int LaunchWaitMs = 15000;

        /// <summary>
        /// Applies an Easy Memory profile to the monitor at monitorIndex (at its scheduled time, or
        /// when the UI asks with UpdateEAMPreview): shows its notice, lays the profile's layout over
        /// the monitor (its EAGrid), starts each application of the profile that has no window
        /// open yet and moves each window into its zone. AppRecordsList then holds the window of
        /// each zone.
        /// </summary>
        public void EAMPreivew(ClassEAProfileInfo profile, int monitorIndex)
        {
            int[] area = new CalMonitorLocation().SpecMonitorInfo(monitorIndex);
            if (profile == null || area[0] == 0 || area[1] == 0)
            {
                Logger.LogLine(LogLevel.Verbose, $"[EasyMemory] no monitor {monitorIndex} for the profile");
                return;
            }
            ShowMessage notice = null;
            EAGrid grid = null;
            List<int[]> zones = new List<int[]>();
            try
            {
                OnUIThread(() =>
                {
                    notice = new ShowMessage(ShowType.PerformEAM, profile.profileName, monitorIndex);
                    notice.Show();
                    if (!eaGrids.TryGetValue(monitorIndex, out grid))
                        eaGrids[monitorIndex] = grid = new EAGrid(monitorIndex);
                    grid.mMode = profile.EaLayoutID;
                    grid.orientation = area[0] >= area[1] ? "Horizontal" : "Vertical";
                    grid.ShowGrid();
                    MessageBroker.UpdateEAGrid();
                    zones.AddRange(grid.GridPosArray);
                });
                EasyArrangeAPI.AppRecordsList = zones.Select((zone, k) => new TESTSaveCurrentWindows { ZoneIndex = k }).ToList();
                HashSet<IntPtr> placed = new HashSet<IntPtr>();
                foreach (EasyArrangeAppInfo app in profile.AppDocLsit)
                {
                    EAProfileInfo target = new EAProfileInfo(app.index, app.file, app.exePath, app.processName, app.IsUWP, app.AppUserModelID, app.Name, app.exeParam, app.ParamGetFromLnk);
                    if (target.index < 0 || target.index >= zones.Count)
                        continue;
                    DesktopWindowInfo window = FindWindow(target, placed);
                    if (window == null)
                    {
                        Launch(target);
                        for (int waited = 0; window == null && waited < LaunchWaitMs; waited += 500)
                        {
                            Thread.Sleep(500);
                            window = FindWindow(target, placed);
                        }
                    }
                    if (window == null)
                        continue;
                    int[] zone = zones[target.index];
                    Rectangle rect = Rectangle.FromLTRB(area[2] + zone[0], area[3] + zone[1], area[2] + zone[2], area[3] + zone[3]);
                    NativeMethods.ShowWindow(window.hWnd, 1); // SW_SHOWNORMAL
                    NativeMethods.MoveWindow(window.hWnd, rect.X, rect.Y, rect.Width, rect.Height, true);
                    placed.Add(window.hWnd);
                    target.done = true;
                    EasyArrangeAPI.SaveWindows(new TESTSaveCurrentWindows { ZoneIndex = target.index, Handle = window.hWnd, Name = window.title, Size = rect, Resize = true });
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[EasyMemory] " + ex);
            }
            finally
            {
                OnUIThread(() =>
                {
                    grid?.HideGrid();
                    notice?.Close();
                });
            }
        }

        /// <summary>
        /// Stops Easy Arrange at the program's exit: the schedules, snap, the automatic layout
        /// restore and the zone overlays.
        /// </summary>
        public void DisposeEA()
        {
            DDMextension.EasyArrange.EasyMemoryProfileHandler.EasyMemoryProfileHandler.GetInstance().Dispose();
            Snaplayout.SnapLayoutHandler.GetInstance().Enable(false);
            EasyArrangeAPI.SetAutoRestoreWindowLayout(false);
            OnUIThread(() =>
            {
                foreach (EAGrid grid in eaGrids.Values)
                    grid.Dispose();
                eaGrids.Clear();
            });
        }

        /// <summary>
        /// Runs action on the UI thread (the windows of the engine live there), or here when
        /// there is none.
        /// </summary>
        internal static void OnUIThread(Action action)
        {
            System.Windows.Threading.Dispatcher dispatcher = System.Windows.Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
                action();
            else
                dispatcher.Invoke(action);
        }

        /// <summary>
        /// The open window of a profile's application not placed yet: for a document, the window
        /// showing it (Word, Excel and PowerPoint asked which document each window holds; other
        /// programs by the title); else a window of the process started for it or of its program.
        /// </summary>
        private static DesktopWindowInfo FindWindow(EAProfileInfo target, HashSet<IntPtr> placed)
        {
            foreach (DesktopWindowInfo window in GetDesktopWindows())
            {
                if (placed.Contains(window.hWnd))
                    continue;
                bool match;
                if (!string.IsNullOrEmpty(target.file))
                {
                    match = window.processName.ToUpperInvariant() switch
                    {
                        "WINWORD" => OfficeUtil.matchWordWindow(window.hWnd, target.file) == OfficeUtil.Result.OK,
                        "EXCEL" => OfficeUtil.matchExcelWindow(window.hWnd, target.file) == OfficeUtil.Result.OK,
                        "POWERPNT" => OfficeUtil.matchPowerpointWindow(window.title, target.file) == OfficeUtil.Result.OK,
                        _ => window.title.Contains(Path.GetFileNameWithoutExtension(target.file), StringComparison.OrdinalIgnoreCase),
                    };
                }
                else if (target.IsUWP)
                {
                    match = !string.IsNullOrEmpty(target.Name) && window.title.Contains(target.Name, StringComparison.OrdinalIgnoreCase);
                }
                else
                {
                    match = window.processId == target.processId || string.Equals(window.exePath, target.exePath, StringComparison.OrdinalIgnoreCase);
                }
                if (match)
                {
                    target.processId = window.processId;
                    return window;
                }
            }
            return null;
        }

        /// <summary>
        /// Starts a profile's application: a store app by its id, a document with its program
        /// (or the one Windows opens it with), a program with its parameters.
        /// </summary>
        private static void Launch(EAProfileInfo target)
        {
            ProcessStartInfo start;
            if (target.IsUWP)
                start = new ProcessStartInfo("explorer.exe", "shell:AppsFolder\\" + target.AppUserModelID);
            else if (string.IsNullOrEmpty(target.exePath))
                start = new ProcessStartInfo(target.file) { UseShellExecute = true };
            else
                start = new ProcessStartInfo(target.exePath, (string.IsNullOrEmpty(target.file) ? target.exeParam ?? "" : $"{target.exeParam} \"{target.file}\"").Trim()) { UseShellExecute = true };
            using Process process = Process.Start(start);
            if (process != null && !target.IsUWP)
                target.processId = process.Id;
        }

        /// <summary>The visible top-level windows that have a title, with their programs.</summary>
        private static List<DesktopWindowInfo> GetDesktopWindows()
        {
            List<DesktopWindowInfo> windows = new List<DesktopWindowInfo>();
            NativeMethods.EnumWindows((hWnd, lParam) =>
            {
                StringBuilder title = new StringBuilder(256);
                if (NativeMethods.IsWindowVisible(hWnd) && NativeMethods.GetWindowText(hWnd, title, title.Capacity) > 0)
                {
                    NativeMethods.GetWindowThreadProcessId(hWnd, out uint processId);
                    string exePath = "", processName = "";
                    try
                    {
                        using Process process = Process.GetProcessById((int)processId);
                        processName = process.ProcessName;
                        exePath = process.MainModule?.FileName ?? "";
                    }
                    catch (Exception)
                    {
                        // A process of another user or an elevated one: its program can't be read.
                    }
                    windows.Add(new DesktopWindowInfo(hWnd, exePath, title.ToString(), processName, (int)processId));
                }
                return true;
            }, IntPtr.Zero);
            return windows;
        }
    }
}
