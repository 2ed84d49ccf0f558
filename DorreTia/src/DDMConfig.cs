namespace DorreTia
{
    /// <summary>
    /// The program's switches set at run time: in test mode (the command line's TestMode) the
    /// notices about a monitor name its service tag too. The UI's windows keep here the dialog
    /// their resizes apply to and the display its owner is on.
    /// </summary>
    public class DDMConfig
    {
        public bool bTestMode { get; set; }

        /// <summary>The window handle of the dialog shown last; only it follows a change of the UI's size.</summary>
        public static IntPtr curWnd;

        /// <summary>The place among Windows' displays of the display the owner of the dialog closed last is on.</summary>
        public static int ownerAtMonitorIndex;

        /// <summary>
        /// A video swap this soon after the last one is dropped (the monitor is still swapping).
        /// No line of the first commit gives the time: one second is written for this build.
        /// </summary>
        public static readonly TimeSpan VideoSwapInvokeDelay = TimeSpan.FromSeconds(1);
        /// <summary>After a single key was taken as a hotkey, key presses within this time are not taken (HotkeyTextbox).</summary>
        public static readonly TimeSpan HotekeyInvokeDelay = TimeSpan.FromSeconds(1);
    }
}

namespace DorreTia.Monitor
{
    public partial class ClassMonitorControllerBase
    {
        public DDMConfig ddmConfig { get; } = new DDMConfig();
    }
}
