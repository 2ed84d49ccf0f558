using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DorreTia;
using DorreTia.Monitor;
using DorreTia.Utility;

namespace DDMExtension.Snaplayout
{
    /// <summary>
    /// Snap (the tray's toggle, job 93, and the user's setting at start): while it is on, dragging
    /// a window shows the pickers at the top of the monitor the pointer is on, the monitor map
    /// (MonitorForm1, with a numbered frame on each monitor) and one tile picker (SnapForm1) for
    /// each of preset layouts 1-4. Dropping the window with the pointer on a tile puts it in that
    /// zone of the monitor; on a monitor of the map, maximizes it on that monitor.
    /// </summary>
    public class SnapLayoutHandler
    {
        private const uint EVENT_SYSTEM_MOVESIZESTART = 0x000A;
        private const uint EVENT_SYSTEM_MOVESIZEEND = 0x000B;
        private const uint WINEVENT_SKIPOWNPROCESS = 0x0002;
        /// <summary>SnapForm1.changeLocation places four pickers side by side.</summary>
        private const int SnapLayoutCount = 4;

        private static readonly SnapLayoutHandler INSTANCE = new SnapLayoutHandler();

        /// <summary>Kept in a field: Windows calls it for as long as the hook lives.</summary>
        private readonly NativeMethods.WinEventProc winEventProc;
        private IntPtr hook = IntPtr.Zero;
        private MonitorForm1 monitorForm;
        private readonly List<SnapForm1> snapForms = new List<SnapForm1>();
        /// <summary>The work area (width, height, left, top) of the monitor the drag started on.</summary>
        private int[] workArea = new int[4];

        private SnapLayoutHandler()
        {
            winEventProc = OnWinEvent;
        }

        public static SnapLayoutHandler GetInstance()
        {
            return INSTANCE;
        }

        /// <summary>
        /// The tiles of the pickers: the zones of preset layouts 1-4, the tile's index being the
        /// layout's picker (0-3).
        /// </summary>
        public static List<EAType> GetSnapTypes()
        {
            List<EAType> types = new List<EAType>();
            for (int index = 0; index < SnapLayoutCount; index++)
            {
                foreach (string zone in EADataDictionary.EADataDic_H[index.ToString()].EAData.Values)
                {
                    double[] edges = Array.ConvertAll(zone.Split(','), v => double.Parse(v, CultureInfo.InvariantCulture));
                    types.Add(new EAType(index, edges[0], edges[1], edges[2], edges[3]));
                }
            }
            return types;
        }

        /// <summary>
        /// Turns snap on (a hook on the start and end of window drags) or off.
        /// </summary>
        public void Enable(bool enable)
        {
            ApplicationStartUp.OnUIThread(() =>
            {
                if (enable && hook == IntPtr.Zero)
                {
                    hook = NativeMethods.SetWinEventHook(EVENT_SYSTEM_MOVESIZESTART, EVENT_SYSTEM_MOVESIZEEND, IntPtr.Zero, winEventProc, 0, 0, WINEVENT_SKIPOWNPROCESS);
                }
                else if (!enable && hook != IntPtr.Zero)
                {
                    NativeMethods.UnhookWinEvent(hook);
                    hook = IntPtr.Zero;
                    HidePickers();
                }
            });
        }

        private void OnWinEvent(IntPtr hWinEventHook, uint eventType, IntPtr hwnd, int idObject, int idChild, uint dwEventThread, uint dwmsEventTime)
        {
            try
            {
                if (eventType == EVENT_SYSTEM_MOVESIZESTART)
                {
                    ShowPickers();
                }
                else if (eventType == EVENT_SYSTEM_MOVESIZEEND)
                {
                    Drop(hwnd);
                    HidePickers();
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[Snap] " + ex);
            }
        }

        private void ShowPickers()
        {
            workArea = new CalMonitorLocation().CurrentMonitorInfo();
            if (workArea[0] == 0 || workArea[1] == 0)
                return;
            MonitorInfoWithHandle[] monitors = ClassMonitorControllerBase.GetInstance().GetMonitors();
            if (monitorForm == null)
            {
                monitorForm = new MonitorForm1();
                List<EAType> types = GetSnapTypes();
                for (int index = 0; index < SnapLayoutCount; index++)
                    snapForms.Add(new SnapForm1(new List<EAType>(types), index));
            }
            else
            {
                // The displays may have changed since the last drag.
                monitorForm.setMonitorPosition(false);
                monitorForm.setBounders(true);
            }
            Point origin = new Point(workArea[2] + (workArea[0] - monitorForm.Width * (SnapLayoutCount + 1)) / 2, workArea[3] + 10);
            monitorForm.changeLocation(origin);
            monitorForm.showForm();
            MonitorForm1.showBounder();
            NativeMethods.GetCursorPos(out Point cursor);
            MonitorForm1.setBorderColor(Array.FindIndex(monitors, m => cursor.X >= m.MonitorInfo.rcMonitor.left && cursor.X < m.MonitorInfo.rcMonitor.right
                && cursor.Y >= m.MonitorInfo.rcMonitor.top && cursor.Y < m.MonitorInfo.rcMonitor.bottom));
            Point next = new Point(origin.X + monitorForm.Width, origin.Y);
            for (int index = 0; index < snapForms.Count; index++)
            {
                snapForms[index].changeLocation(next, index);
                snapForms[index].showForm();
            }
        }

        private void HidePickers()
        {
            if (monitorForm == null)
                return;
            monitorForm.hideForm();
            foreach (SnapForm1 form in snapForms)
                form.hideForm();
        }

        /// <summary>
        /// Places the dragged window by the tile or monitor the pointer is on.
        /// </summary>
        private void Drop(IntPtr hwnd)
        {
            if (monitorForm == null || !monitorForm.Visible || !NativeMethods.GetCursorPos(out Point cursor))
                return;
            foreach (SnapForm1 form in snapForms)
            {
                foreach (Control tile in Tiles(form))
                {
                    if (tile.Tag is EAType zone && tile.RectangleToScreen(tile.ClientRectangle).Contains(cursor))
                    {
                        Rectangle rect = Rectangle.FromLTRB(workArea[2] + (int)(zone.left * workArea[0]), workArea[3] + (int)(zone.top * workArea[1]),
                            workArea[2] + (int)(zone.right * workArea[0]), workArea[3] + (int)(zone.bottom * workArea[1]));
                        NativeMethods.ShowWindow(hwnd, 1); // SW_SHOWNORMAL
                        NativeMethods.MoveWindow(hwnd, rect.X, rect.Y, rect.Width, rect.Height, true);
                        return;
                    }
                }
            }
            foreach (Control tile in Tiles(monitorForm))
            {
                if (tile.Tag is Rectangle monitor && tile.RectangleToScreen(tile.ClientRectangle).Contains(cursor))
                {
                    NativeMethods.ShowWindow(hwnd, 1); // SW_SHOWNORMAL
                    NativeMethods.MoveWindow(hwnd, monitor.X, monitor.Y, monitor.Width / 2, monitor.Height / 2, true);
                    NativeMethods.ShowWindow(hwnd, 3); // SW_MAXIMIZE
                    return;
                }
            }
        }

        /// <summary>The buttons on a picker's panel.</summary>
        private static IEnumerable<Control> Tiles(Form form)
        {
            foreach (Control panel in form.Controls)
                foreach (Control tile in panel.Controls)
                    yield return tile;
        }
    }
}
