using System.Drawing;
using VelbeBex.Common.Proto;

namespace VelbeBex.Utils
{
    /// <summary>
    /// Lays out the windows of a PbP layout on a square of side gridSize (or on a width x height
    /// area, the UI's picture of the monitor), as the user sees the monitor. Layout codes are the monitor's PbP mode values: the upper four bits give the window
    /// count (0x23-0x2F two windows, 0x31-0x35 three, 0x41-0x42 four), and rectangle i is window i.
    /// RotateN turns the layout N degrees counterclockwise, so Rotate270 is a quarter turn clockwise.
    /// </summary>
    public class PbpRotationHelper
    {
        private readonly float _width;
        private readonly float _height;
        private readonly List<RectangleF> _rects = new();

        public PbpRotationHelper(float gridSize) : this(gridSize, gridSize)
        {
        }

        public PbpRotationHelper(double width, double height)
        {
            _width = (float)width;
            _height = (float)height;
        }

        /// <summary>
        /// Throws NotSupportedException for a code that is no PbP layout.
        /// </summary>
        public void Setup(int layout, MonitorRotation rotation)
        {
            _rects.Clear();
            foreach (RectangleF r in Windows(layout))
            {
                // Turned on the unit square, then stretched to the area.
                var t = rotation switch
                {
                    MonitorRotation.Rotate90 => new RectangleF(r.Y, 1 - r.Right, r.Height, r.Width),
                    MonitorRotation.Rotate180 => new RectangleF(1 - r.Right, 1 - r.Bottom, r.Width, r.Height),
                    MonitorRotation.Rotate270 => new RectangleF(1 - r.Bottom, r.X, r.Height, r.Width),
                    _ => r,
                };
                _rects.Add(new RectangleF(t.X * _width, t.Y * _height, t.Width * _width, t.Height * _height));
            }
        }

        public List<RectangleF> GetRectangleFs()
        {
            return new List<RectangleF>(_rects);
        }

        /// <summary>
        /// The unturned windows as fractions of the monitor, left to right and top to bottom.
        /// </summary>
        private static RectangleF[] Windows(int layout)
        {
            float h = 0.5f, t = 1f / 3;
            return layout switch
            {
                0x23 or 0x24 => Columns(0.5f),
                0x25 => Columns(0.3f),
                0x26 => Columns(0.7f),
                0x27 => Columns(0.2f),
                0x28 => Columns(0.8f),
                0x29 => Columns(0.25f),
                0x2A => Columns(0.75f),
                0x2B => Columns(0.26f),
                0x2C => Columns(0.74f),
                0x2D => Columns(0.33f),
                0x2E => Columns(0.67f),
                0x2F => [new(0, 0, 1, h), new(0, h, 1, h)],
                0x31 => [new(0, 0, h, 1), new(h, 0, h, h), new(h, h, h, h)],
                0x32 => [new(0, 0, h, h), new(0, h, h, h), new(h, 0, h, 1)],
                0x33 => [new(0, 0, 1, h), new(0, h, h, h), new(h, h, h, h)],
                0x34 => [new(0, 0, t, 1), new(t, 0, t, 1), new(2 * t, 0, 1 - 2 * t, 1)],
                0x35 => [new(0, 0, h, h), new(h, 0, h, h), new(0, h, 1, h)],
                0x41 => [new(0, 0, h, h), new(h, 0, h, h), new(0, h, h, h), new(h, h, h, h)],
                0x42 => [new(0, 0, 0.25f, 1), new(0.25f, 0, 0.25f, 1), new(0.5f, 0, 0.25f, 1), new(0.75f, 0, 0.25f, 1)],
                _ => throw new NotSupportedException($"PbP layout 0x{layout:X}"),
            };
        }

        private static RectangleF[] Columns(float split)
        {
            return [new(0, 0, split, 1), new(split, 0, 1 - split, 1)];
        }
    }
}
