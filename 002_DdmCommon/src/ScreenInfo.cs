/*
 * Plain snapshot of one screen's device name, top-left position and pixel size, compared field by
 * field by MonitorUtilities.AreSameScreens and its variants.
 */
using System.Drawing;

namespace DdmCommon
{
    public class ScreenInfo
    {
        public string DeviceName { get; set; }

        public Point Position { get ; set; }

        public Size Resolution { get; set; }

        public ScreenInfo() { }

        public ScreenInfo(string deviceName, Point position, Size resolution)
        {
            DeviceName = deviceName;
            Position = position;
            Resolution = resolution;
        }

        /// <summary>
        /// Position and Resolution come from Bounds, the full screen area rather than the working
        /// area.
        /// </summary>
        public ScreenInfo(System.Windows.Forms.Screen screen)
        {
            this.DeviceName = screen.DeviceName;
            this.Position = new Point(screen.Bounds.X, screen.Bounds.Y);
            this.Resolution = new Size(screen.Bounds.Width, screen.Bounds.Height);
        }
    }
}
