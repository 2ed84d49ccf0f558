using System.ComponentModel;
using System.Runtime.InteropServices;

namespace VelbeBex.Utils
{
    /// <summary>
    /// A Windows low-level input hook (WH_KEYBOARD_LL 13, WH_MOUSE_LL 14). Windows calls it on the
    /// thread that called SetHook, which must keep pumping messages. OnEvent gets the message and
    /// the hook's struct; returning true swallows the event.
    /// </summary>
    public abstract class LowLevelHooker
    {
        private delegate nint HookProc(int code, nint wParam, nint lParam);

        private readonly int _hookType;
        // Held in a field: Windows keeps only the native pointer, so the delegate must outlive the hook.
        private readonly HookProc _proc;
        private nint _hook;

        protected LowLevelHooker(int hookType)
        {
            _hookType = hookType;
            _proc = Callback;
        }

        public void SetHook()
        {
            if (_hook != 0)
            {
                return;
            }
            _hook = SetWindowsHookEx(_hookType, _proc, GetModuleHandle(null), 0);
            if (_hook == 0)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        public void UnHook()
        {
            if (_hook != 0 && UnhookWindowsHookEx(_hook))
            {
                _hook = 0;
            }
        }

        protected abstract bool OnEvent(int message, nint data);

        private nint Callback(int code, nint wParam, nint lParam)
        {
            try
            {
                // A negative code must go on untouched.
                if (code >= 0 && OnEvent((int)wParam, lParam))
                {
                    return 1;
                }
            }
            catch (Exception e)
            {
                // An exception must not leave the hook: the event goes on as if unhandled.
                Serilog.Log.Error(e, "Input hook handler failed");
            }
            return CallNextHookEx(_hook, code, wParam, lParam);
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern nint SetWindowsHookEx(int hookType, HookProc proc, nint module, uint threadId);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnhookWindowsHookEx(nint hook);

        [DllImport("user32.dll")]
        private static extern nint CallNextHookEx(nint hook, int code, nint wParam, nint lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern nint GetModuleHandle(string name);
    }
}
