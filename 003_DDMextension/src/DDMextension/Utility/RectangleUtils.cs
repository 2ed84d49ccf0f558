using DorreTia.Monitor;

namespace DDMextension.Utility
{
    /// <summary>
    /// Where a point lies against the edges of the monitor it is on. The monitors' rectangles are
    /// those the engine's scan took from Windows (ClassMonitorControllerBase.MonitorHandle_info).
    /// Each edge is given a margin in pixels; a point closer to that edge than its margin is at
    /// the edge, and a margin of 0 leaves the edge out.
    /// </summary>
    public static class RectangleUtils
    {
        /// <summary>
        /// The point is at one of the given edges of the display it is on.
        /// </summary>
        public static bool IsRectInsideBorder(System.Windows.Point point, int top, int left, int bottom, int right)
        {
            foreach (ClassMonitorControllerBase.MonitorInfoEx display in Displays())
            {
                if (Contains(display.rcMonitor, point))
                {
                    Edges(display.rcMonitor, point, top, left, bottom, right, out bool atTop, out bool atLeft, out bool atBottom, out bool atRight);
                    return atTop || atLeft || atBottom || atRight;
                }
            }
            return false;
        }

        /// <summary>
        /// Which part of the edge of the monitor's display the point is at: a side and its half
        /// (e.g. RightTop, the upper half of the right edge), or a corner where two edges meet.
        /// False, with Inside or Outside, when the point is at no given edge or not on that
        /// display.
        /// </summary>
        public static bool GetPointLocationInRect(MonitorInfo info, System.Windows.Point point, int top, int left, int bottom, int right, out PointLocationInRect location)
        {
            location = PointLocationInRect.Outside;
            string deviceName = info?.deviceName ?? "";
            ClassMonitorControllerBase.MonitorInfoEx display = Displays().FirstOrDefault(d => new string(d.szDevice).TrimEnd('\0') == deviceName);
            if (display == null || !Contains(display.rcMonitor, point))
                return false;

            ClassMonitorControllerBase.Rect rc = display.rcMonitor;
            Edges(rc, point, top, left, bottom, right, out bool atTop, out bool atLeft, out bool atBottom, out bool atRight);
            bool upper = point.Y < (rc.top + rc.bottom) / 2.0;
            bool leftHalf = point.X < (rc.left + rc.right) / 2.0;
            if (atLeft && atTop) location = PointLocationInRect.LeftTopCorner;
            else if (atLeft && atBottom) location = PointLocationInRect.LeftBottomCorner;
            else if (atRight && atTop) location = PointLocationInRect.RightTopCorner;
            else if (atRight && atBottom) location = PointLocationInRect.RightBottomCorner;
            else if (atLeft) location = upper ? PointLocationInRect.LeftTop : PointLocationInRect.LeftBottom;
            else if (atRight) location = upper ? PointLocationInRect.RightTop : PointLocationInRect.RightBottom;
            else if (atTop) location = leftHalf ? PointLocationInRect.TopLeft : PointLocationInRect.TopRight;
            else if (atBottom) location = leftHalf ? PointLocationInRect.BottomLeft : PointLocationInRect.BottomRight;
            else location = PointLocationInRect.Inside;
            return location != PointLocationInRect.Inside;
        }

        private static List<ClassMonitorControllerBase.MonitorInfoEx> Displays()
        {
            return ClassMonitorControllerBase.GetInstance().MonitorHandle_info ?? new List<ClassMonitorControllerBase.MonitorInfoEx>();
        }

        /// <summary>
        /// The rectangle holds the point; its right and bottom lie just outside it, as Windows
        /// gives them.
        /// </summary>
        private static bool Contains(ClassMonitorControllerBase.Rect rc, System.Windows.Point point)
        {
            return point.X >= rc.left && point.X < rc.right && point.Y >= rc.top && point.Y < rc.bottom;
        }

        private static void Edges(ClassMonitorControllerBase.Rect rc, System.Windows.Point point, int top, int left, int bottom, int right,
            out bool atTop, out bool atLeft, out bool atBottom, out bool atRight)
        {
            atTop = top > 0 && point.Y - rc.top < top;
            atLeft = left > 0 && point.X - rc.left < left;
            atBottom = bottom > 0 && rc.bottom - 1 - point.Y < bottom;
            atRight = right > 0 && rc.right - 1 - point.X < right;
        }
    }
}
