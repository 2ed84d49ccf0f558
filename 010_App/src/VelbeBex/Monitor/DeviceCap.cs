using WinForms = System.Windows.Forms;

using Serilog;

namespace VelbeBex.Monitor
{
    /// <summary>
    /// Values are GetDeviceCaps indexes and must match the Win32 constants.
    /// </summary>
    public enum DeviceCap
    {
        HORZRES = 8,          // Horizontal width in pixels
        VERTRES = 10,          // Vertical height in pixels
        /// <summary>
        /// Physical values differ from HORZRES and VERTRES when display scaling is active, so scale
        /// is physical size divided by logical size.
        /// </summary>
        DESKTOPVERTRES = 117,  // Physical height
        LOGPIXELSY = 90,       // Logical scale
        DESKTOPHORZRES = 118,  // Physical width
    };
}
