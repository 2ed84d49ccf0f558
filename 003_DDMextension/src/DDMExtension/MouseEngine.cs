using System.Runtime.InteropServices;

namespace DDMExtension
{
    /// <summary>
    /// A low-level mouse hook (WH_MOUSE_LL) whose messages go to the callbacks registered for them.
    /// </summary>
    public class MouseEngine
    {
        public enum CallbackType
        {
            WM_MOUSEMOVE = 0x0200,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MSLLHOOKSTRUCT
        {
            public System.Drawing.Point pt;
            public uint mouseData;
            public uint flags;
            public uint time;
            public IntPtr dwExtraInfo;
        }

        public static System.Windows.Point GetMousePosition()
        {
            throw new NotImplementedException("hook");
        }

        public Task RegisterCallback(CallbackType type, Action<MSLLHOOKSTRUCT> callback)
        {
            throw new NotImplementedException("hook");
        }

        public Task UnregisterCallback(CallbackType type, Action<MSLLHOOKSTRUCT> callback)
        {
            throw new NotImplementedException("hook");
        }
    }
}
