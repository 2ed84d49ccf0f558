using DorreTia.Utility;

namespace DDMextension.EasyArrange
{
    /// <summary>
    /// A user-made layout (DDMUserSettings' CustLayout of an id) as its editor draws it.
    /// </summary>
    public class EACustomizeHelper
    {
        private readonly CustLayout layout;

        public EACustomizeHelper(int layoutId)
        {
            layout = DDMUserSettings.getCustLayouts().Find(l => l != null && l.ID == layoutId) ?? new CustLayout { ID = layoutId };
        }

        /// <summary>
        /// The borders between the layout's zones, the lines its editor moves: each zone's right
        /// and bottom edge that is not the screen's, as a zero-width (vertical) or zero-height
        /// (horizontal) EARect in fractions of the screen, each line once.
        /// </summary>
        public List<EARect> GetMovableLinesForDraw()
        {
            List<EARect> lines = new List<EARect>();
            foreach (EARect zone in layout.Rects ?? new List<EARect>())
            {
                double right = zone.x + zone.w, bottom = zone.y + zone.h;
                if (right < 1)
                    Add(lines, new EARect { x = right, y = zone.y, w = 0, h = zone.h });
                if (bottom < 1)
                    Add(lines, new EARect { x = zone.x, y = bottom, w = zone.w, h = 0 });
            }
            return lines;
        }

        private static void Add(List<EARect> lines, EARect line)
        {
            if (!lines.Any(l => l.x == line.x && l.y == line.y && l.w == line.w && l.h == line.h))
                lines.Add(line);
        }
    }

    /// <summary>
    /// The window of the custom-layout editor while it is open. The first commit holds no editor,
    /// so nothing registers a window and GetInstance(null) gives null.
    /// </summary>
    public class EACustomizeHandler
    {
        private static EACustomizeHandler INSTANCE;
        private readonly System.Windows.Window window;

        private EACustomizeHandler(System.Windows.Window window)
        {
            this.window = window;
        }

        /// <summary>The handler of the editor window given (a new one), else the last one.</summary>
        public static EACustomizeHandler GetInstance(System.Windows.Window window)
        {
            if (window != null)
                INSTANCE = new EACustomizeHandler(window);
            return INSTANCE;
        }

        public bool IsOpen() => window != null && window.IsVisible;
    }
}
