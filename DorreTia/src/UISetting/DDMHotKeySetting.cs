using DorreTia.Utility;

namespace DorreTia.UISetting
{
    /// <summary>
    /// The program's hotkeys as the hotkey boxes show them: the keys stored for each function
    /// (DDMUserSettings.getHotKey, which the engine writes once Windows took the keys).
    /// </summary>
    public class DDMHotKeySetting
    {
        public HotkeyWinform GetKey(HotkeyFunTable function)
        {
            HotkeyWinform hk = new HotkeyWinform();
            hk.setHotkeyBykeyList(DDMUserSettings.getHotKey((int)function));
            return hk;
        }
    }

    public class ClassDDMHotKeySetting
    {
        private static readonly ClassDDMHotKeySetting INSTANCE = new ClassDDMHotKeySetting();

        public static ClassDDMHotKeySetting GetInstance() => INSTANCE;

        public DDMHotKeySetting DDMHotKeySettings { get; } = new DDMHotKeySetting();
    }

    /// <summary>The engine's answer to a hotkey box (hotkeyRegistryWin32Result): whether Windows took hk.</summary>
    public class RegistryResult
    {
        public bool bRegistryResult;
        public HotkeyWinform hk;
    }
}
