/*
 * Win32 numeric values for extended window styles, WinEvent hook flags and event IDs, kept as
 * plain integers for native calls.
 */
namespace SnapWpfLibrary.Win32API;

public class NativeConstants
{
    public static readonly int GWL_EXSTYLE = -20;
    /// <summary>
    /// Style bits are OR-combined into the extended-style value stored at index GWL_EXSTYLE.
    /// </summary>
    public const int WS_EX_NOACTIVATE = 0x8000000;
    public const int WS_EX_TOOLWINDOW = 128;

    public const int WINEVENT_OUTOFCONTEXT = 0;
    public const int WINEVENT_SKIPOWNPROCESS = 2;

    public const int EVENT_SYSTEM_FOREGROUND = 3;
    public const int EVENT_SYSTEM_MOVESIZESTART = 10;
    public const int EVENT_SYSTEM_MOVESIZEEND = 11;
    public const int EVENT_SYSTEM_MINIMIZEEND = 23;

    public const int EVENT_OBJECT_LOCATIONCHANGE = 32779;
}
