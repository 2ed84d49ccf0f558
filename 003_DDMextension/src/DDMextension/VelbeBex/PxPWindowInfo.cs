using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DorreTia.Utility;
using global::VelbeBex.Common.Proto;
using global::VelbeBex.Utils;

namespace DDMextension.VelbeBex
{
    /// <summary>
    /// A window of the monitor's PbP layout as the network KVM page draws it: where it stands in
    /// the picture of the monitor, the arrows to the windows beside it (a client is moved there)
    /// and the corners of its gear and connect icons.
    /// </summary>
    public class PxPWindowInfo
    {
        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Top;
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Left;
        public Thickness Margin { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public List<ArrowInfo> ArrowInfos { get; set; } = new List<ArrowInfo>();
        public GearPosition GearPosition { get; set; } = GearPosition.RightBottom;
        public ConnectDisconnectIconPosition ConnectDisconnectIconPosition { get; set; } = ConnectDisconnectIconPosition.RightTop;
    }

    /// <summary>An arrow on a side of a window, to the window (its position) on that side.</summary>
    public class ArrowInfo
    {
        public Dock Side { get; set; }
        public int Target { get; set; }
    }

    /// <summary>The page's calls on PbpRotationHelper, which knows neither the layout names nor WPF.</summary>
    public static class PbpRotationHelperExtensions
    {
        public static void Setup(this PbpRotationHelper helper, InputSelectStructure.PxPModeNames mode, MonitorRotation rotation) =>
            helper.Setup((int)mode, rotation);

        /// <summary>
        /// The windows laid out by Setup, in window order, each with an arrow to every window that
        /// shares one of its sides.
        /// </summary>
        public static List<PxPWindowInfo> GetBorders(this PbpRotationHelper helper)
        {
            var rects = helper.GetRectangleFs();
            var infos = new List<PxPWindowInfo>();
            for (int i = 0; i < rects.Count; i++)
            {
                var r = rects[i];
                var info = new PxPWindowInfo { Margin = new Thickness(r.X, r.Y, 0, 0), Width = r.Width, Height = r.Height };
                for (int j = 0; j < rects.Count; j++)
                {
                    var o = rects[j];
                    bool rows = r.Top < o.Bottom - 0.5f && o.Top < r.Bottom - 0.5f;
                    bool columns = r.Left < o.Right - 0.5f && o.Left < r.Right - 0.5f;
                    Dock? side = rows && Math.Abs(r.Right - o.Left) < 0.5f ? Dock.Right
                        : rows && Math.Abs(r.Left - o.Right) < 0.5f ? Dock.Left
                        : columns && Math.Abs(r.Bottom - o.Top) < 0.5f ? Dock.Bottom
                        : columns && Math.Abs(r.Top - o.Bottom) < 0.5f ? Dock.Top
                        : null;
                    if (j != i && side != null)
                        info.ArrowInfos.Add(new ArrowInfo { Side = side.Value, Target = j });
                }
                infos.Add(info);
            }
            return infos;
        }
    }
}
