using DorreTia.UISetting;

namespace DorreTia.Utility
{
    /// <summary>
    /// The program's hotkeys as Windows holds them, and the hotkey box being edited (HkType, which
    /// the hotkey handling is told of while a dialog takes the focus).
    /// </summary>
    public class RegisterDDMHotkey
    {
        private static readonly RegisterDDMHotkey INSTANCE = new RegisterDDMHotkey();

        public static RegisterDDMHotkey GetInstance() => INSTANCE;

        /// <summary>The function of the hotkey box being edited (none when no box is).</summary>
        public HotkeyFunTable HkType { get; set; } = HotkeyFunTable.none;

        /// <summary>
        /// The id Windows holds a hotkey under: the engine registers each function's keys under
        /// the function's number (HotkeyDispatcher). 0 when no stored function has these keys.
        /// </summary>
        public static int GetWin32ID(HotkeyWinform hotkey)
        {
            if (hotkey == null || hotkey.key <= 0)
                return 0;
            foreach (Hotkey stored in DDMUserSettings.getHotKeys())
            {
                HotkeyWinform keys = new HotkeyWinform();
                keys.setHotkeyBykeyList(stored.Keys);
                if (keys.key == hotkey.key && keys.isControl == hotkey.isControl && keys.isAlt == hotkey.isAlt && keys.isShift == hotkey.isShift)
                    return stored.Function;
            }
            return 0;
        }
    }
}
