using System.Drawing;
using VelbeBex.Monitor;
using VelbeBex.Service;

namespace App.Cluster
{
    /// <summary>
    /// Puts the cursor where the pointer enters this machine, at fractions (0 to 1) of an area in
    /// real pixels: the selected monitor (PbP), the whole desktop (multiple displays) or a monitor
    /// by device name (single display). With the input service the service places it (it reaches
    /// the secure desktop), otherwise SetCursorPos does.
    /// </summary>
    internal static class CursorPositioner
    {
        public static void PlaceCursor(float percentX, float percentY, IShareMouseServiceConnection service)
        {
            Place(PositionManager.GetInstance().GetSelectedMonitorDpiInfos()?.GetRealCoordinate(), percentX, percentY, service);
        }

        public static void PlaceCursorAcrossDisplays(float percentX, float percentY, IShareMouseServiceConnection service)
        {
            var screens = PositionManager.GetInstance().GetDpiInfos().Select(i => i.GetRealCoordinate()).ToList();
            Place(screens.Count > 0 ? screens.Aggregate(Rectangle.Union) : null, percentX, percentY, service);
        }

        /// <summary>
        /// The centre of the monitor.
        /// </summary>
        public static void PlaceCursor(string deviceName, IShareMouseServiceConnection service)
        {
            PlaceCursor(deviceName, null, 0.5f, 0.5f, service);
        }

        /// <summary>
        /// The single display is the whole monitor, so the cluster the callers hand in adds nothing.
        /// </summary>
        public static void PlaceCursor(string deviceName, VelbeBex.Common.Cluster cluster, float percentX, float percentY, IShareMouseServiceConnection service)
        {
            Place(PositionManager.GetInstance().GetDpiInfos().FirstOrDefault(i => i.DeviceName == deviceName)?.GetRealCoordinate(), percentX, percentY, service);
        }

        /// <summary>
        /// Nothing happens when the area is unknown. 1 is the far edge, kept one pixel inside.
        /// </summary>
        private static void Place(Rectangle? area, float percentX, float percentY, IShareMouseServiceConnection service)
        {
            if (area is not Rectangle r || r.IsEmpty)
            {
                return;
            }
            int x = r.X + Math.Clamp((int)(percentX * r.Width), 0, r.Width - 1);
            int y = r.Y + Math.Clamp((int)(percentY * r.Height), 0, r.Height - 1);
            if (service != null)
            {
                service.SetCursor(x, y);
            }
            else
            {
                InputSimulator.SetCursorPosWithRetry(x, y);
            }
        }
    }
}
