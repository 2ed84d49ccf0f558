using System.Runtime.InteropServices;
using DorreTia;

namespace DDMExtension
{
    /// <summary>
    /// A low-level mouse hook (WH_MOUSE_LL) whose messages go to the callbacks registered for them.
    /// The hook lives on its own thread, which runs a message loop (Windows calls the hook there,
    /// and WinForms timers a callback starts tick there); it is set while any callback is
    /// registered.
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

        private const int WH_MOUSE_LL = 14;
        private const uint WM_QUIT = 0x0012;

        private delegate IntPtr LowLevelMouseProc(int nCode, IntPtr wParam, IntPtr lParam);

        private readonly object callbacksLock = new object();
        private readonly Dictionary<CallbackType, List<Action<MSLLHOOKSTRUCT>>> callbacks = new Dictionary<CallbackType, List<Action<MSLLHOOKSTRUCT>>>();
        // Kept in a field: Windows holds only a pointer to it.
        private readonly LowLevelMouseProc hookProc;
        private TaskCompletionSource<uint> hookThread;

        public MouseEngine()
        {
            hookProc = HookProc;
        }

        /// <summary>
        /// The mouse pointer's position on the desktop.
        /// </summary>
        public static System.Windows.Point GetMousePosition()
        {
            NativeMethods.GetCursorPos(out System.Drawing.Point point);
            return new System.Windows.Point(point.X, point.Y);
        }

        /// <summary>
        /// Calls callback for each mouse message of the type; done once the hook is set.
        /// </summary>
        public Task RegisterCallback(CallbackType type, Action<MSLLHOOKSTRUCT> callback)
        {
            lock (callbacksLock)
            {
                if (!callbacks.TryGetValue(type, out List<Action<MSLLHOOKSTRUCT>> list))
                    callbacks[type] = list = new List<Action<MSLLHOOKSTRUCT>>();
                list.Add(callback);
                if (hookThread == null)
                {
                    hookThread = new TaskCompletionSource<uint>(TaskCreationOptions.RunContinuationsAsynchronously);
                    TaskCompletionSource<uint> started = hookThread;
                    new Thread(() => HookLoop(started)) { IsBackground = true, Name = nameof(MouseEngine) }.Start();
                }
                return hookThread.Task;
            }
        }

        /// <summary>
        /// Stops calling callback; the hook is removed with the last callback.
        /// </summary>
        public Task UnregisterCallback(CallbackType type, Action<MSLLHOOKSTRUCT> callback)
        {
            lock (callbacksLock)
            {
                if (callbacks.TryGetValue(type, out List<Action<MSLLHOOKSTRUCT>> list) && list.Remove(callback) && list.Count == 0)
                    callbacks.Remove(type);
                if (callbacks.Count == 0 && hookThread != null)
                {
                    // The thread's id is known once its message queue exists.
                    PostThreadMessage(hookThread.Task.Result, WM_QUIT, IntPtr.Zero, IntPtr.Zero);
                    hookThread = null;
                }
            }
            return Task.CompletedTask;
        }

        private void HookLoop(TaskCompletionSource<uint> started)
        {
            PeekMessage(out MSG msg, IntPtr.Zero, 0, 0, 0);
            IntPtr hook = SetWindowsHookEx(WH_MOUSE_LL, hookProc, GetModuleHandle(null), 0);
            if (hook == IntPtr.Zero)
                Logger.LogLine(LogLevel.ERROR, "[MouseEngine] SetWindowsHookEx failed: " + Marshal.GetLastWin32Error());
            started.SetResult(GetCurrentThreadId());
            while (GetMessage(out msg, IntPtr.Zero, 0, 0) > 0)
            {
                TranslateMessage(ref msg);
                DispatchMessage(ref msg);
            }
            if (hook != IntPtr.Zero)
                UnhookWindowsHookEx(hook);
        }

        private IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                Action<MSLLHOOKSTRUCT>[] targets = null;
                lock (callbacksLock)
                    if (callbacks.TryGetValue((CallbackType)(int)wParam, out List<Action<MSLLHOOKSTRUCT>> list))
                        targets = list.ToArray();
                if (targets != null)
                {
                    MSLLHOOKSTRUCT data = Marshal.PtrToStructure<MSLLHOOKSTRUCT>(lParam);
                    foreach (Action<MSLLHOOKSTRUCT> target in targets)
                    {
                        try
                        {
                            target(data);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogLine(LogLevel.ERROR, "[MouseEngine] callback: " + ex.Message);
                        }
                    }
                }
            }
            return CallNextHookEx(IntPtr.Zero, nCode, wParam, lParam);
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MSG
        {
            public IntPtr hwnd;
            public uint message;
            public IntPtr wParam;
            public IntPtr lParam;
            public uint time;
            public System.Drawing.Point pt;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelMouseProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll")]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();

        [DllImport("user32.dll")]
        private static extern int GetMessage(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax);

        [DllImport("user32.dll")]
        private static extern bool PeekMessage(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg);

        [DllImport("user32.dll")]
        private static extern bool TranslateMessage(ref MSG lpMsg);

        [DllImport("user32.dll")]
        private static extern IntPtr DispatchMessage(ref MSG lpMsg);

        [DllImport("user32.dll")]
        private static extern bool PostThreadMessage(uint idThread, uint msg, IntPtr wParam, IntPtr lParam);
    }
}
