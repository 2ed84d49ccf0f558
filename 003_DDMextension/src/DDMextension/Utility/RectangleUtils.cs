using DorreTia.Monitor;

namespace DDMextension.Utility
{
    /// <summary>
    /// Where a point lies against the edges of the monitor it is on.
    /// </summary>
    public static class RectangleUtils
    {
        public static bool IsRectInsideBorder(System.Windows.Point point, int top, int left, int bottom, int right)
        {
            throw new NotImplementedException("rect");
        }

        public static bool GetPointLocationInRect(MonitorInfo info, System.Windows.Point point, int top, int left, int bottom, int right, out PointLocationInRect location)
        {
            throw new NotImplementedException("rect");
        }
    }
}
