using System.Runtime.InteropServices;
using System.Windows.Forms;
using VelbeBex.Common.Proto;
using VelbeBex.Utils;

namespace VelbeBex.Keyboard
{
    /// <summary>
    /// The low-level keyboard hook (WH_KEYBOARD_LL). The hotkey handler, when there is one, sees
    /// each key first and swallows what it takes; the rest goes to LocalKeyboardHandler. Keys made
    /// by software (a peer's keys on the active machine, or this program's own) pass by.
    /// </summary>
    class LocalKeyboardHooker : LowLevelHooker
    {
        private const int WM_KEYDOWN = 0x100;
        private const int WM_KEYUP = 0x101;
        private const int WM_SYSKEYDOWN = 0x104;
        private const int WM_SYSKEYUP = 0x105;

        private readonly LocalKeyboardHandler _handler;
        private readonly IHotkeyHandler _hotkeyHandler;

        public LocalKeyboardHooker(LocalKeyboardHandler handler, IHotkeyHandler hotkeyHandler) : base(13)
        {
            _handler = handler;
            _hotkeyHandler = hotkeyHandler;
        }

        protected override bool OnEvent(int message, nint data)
        {
            // KBDLLHOOKSTRUCT: vkCode, scanCode, flags (LLKHF_INJECTED is 0x10), ...
            if ((Marshal.ReadInt32(data, 8) & 0x10) != 0)
            {
                return false;
            }
            var key = (Keys)Marshal.ReadInt32(data);
            bool? taken = message switch
            {
                WM_KEYDOWN => _hotkeyHandler?.KeyDown(key),
                WM_KEYUP => _hotkeyHandler?.KeyUp(key),
                WM_SYSKEYDOWN => _hotkeyHandler?.SysKeyDown(key),
                WM_SYSKEYUP => _hotkeyHandler?.SysKeyUp(key),
                _ => null,
            };
            if (taken == true)
            {
                return true;
            }
            var type = message is WM_KEYDOWN or WM_SYSKEYDOWN ? CommandKeyboard.Types.SubType.Keydown : CommandKeyboard.Types.SubType.Keyup;
            return _handler.OnKeyEvent(type, key);
        }
    }
}
