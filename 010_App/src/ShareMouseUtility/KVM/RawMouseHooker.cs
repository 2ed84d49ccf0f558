using System.Runtime.InteropServices;

namespace ShareMouseUtility.KVM
{
    /// <summary>
    /// Reads mouse motion from raw input (WM_INPUT): the device's own counts, before pointer speed
    /// and acceleration and not stopped at a screen edge, and seen even while a low-level hook
    /// swallows the move. The window that receives WM_INPUT registers it (Register) and hands each
    /// message on (Process); every relative motion is raised as RawMouseMove.
    /// </summary>
    public class RawMouseHooker
    {
        public const int WM_INPUT = 0x00FF;

        public event EventHandler<RawMouseMoveEventArgs> RawMouseMove;

        /// <summary>
        /// RIDEV_INPUTSINK: the window gets the mouse's input also while it is in the background.
        /// </summary>
        public bool Register(nint window)
        {
            return RegisterMouse(0x100, window);
        }

        public bool Unregister()
        {
            return RegisterMouse(0x1, 0);
        }

        public void Process(nint rawInput)
        {
            int headerSize = 8 + 2 * IntPtr.Size;
            uint size = 0;
            if (GetRawInputData(rawInput, 0x10000003, 0, ref size, (uint)headerSize) != 0 || size == 0)
            {
                return;
            }
            nint buffer = Marshal.AllocHGlobal((int)size);
            try
            {
                // RAWINPUTHEADER.dwType 0 is RIM_TYPEMOUSE; RAWMOUSE holds usFlags at 0 and
                // lLastX/lLastY at 12/16. MOUSE_MOVE_ABSOLUTE (bit 0) marks tablets and remote
                // sessions, which carry positions, not motion.
                if (GetRawInputData(rawInput, 0x10000003, buffer, ref size, (uint)headerSize) != size
                    || Marshal.ReadInt32(buffer) != 0 || (Marshal.ReadInt16(buffer, headerSize) & 1) != 0)
                {
                    return;
                }
                int dx = Marshal.ReadInt32(buffer, headerSize + 12);
                int dy = Marshal.ReadInt32(buffer, headerSize + 16);
                if (dx != 0 || dy != 0)
                {
                    RawMouseMove?.Invoke(this, new RawMouseMoveEventArgs(dx, dy));
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        private static bool RegisterMouse(uint flags, nint window)
        {
            // Usage page 1 (generic desktop), usage 2 (mouse).
            var device = new RawInputDevice { UsagePage = 1, Usage = 2, Flags = flags, Target = window };
            return RegisterRawInputDevices([device], 1, (uint)Marshal.SizeOf<RawInputDevice>());
        }

        public class RawMouseMoveEventArgs : EventArgs
        {
            public RawMouseMoveEventArgs(int deltaX, int deltaY)
            {
                DeltaX = deltaX;
                DeltaY = deltaY;
            }

            public int DeltaX { get; }
            public int DeltaY { get; }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RawInputDevice
        {
            public ushort UsagePage;
            public ushort Usage;
            public uint Flags;
            public nint Target;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RegisterRawInputDevices(RawInputDevice[] devices, uint count, uint size);

        [DllImport("user32.dll")]
        private static extern uint GetRawInputData(nint rawInput, uint command, nint data, ref uint size, uint headerSize);
    }
}
