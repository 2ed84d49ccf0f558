using System.Runtime.InteropServices;
using VelbeBex.Utils;

namespace VelbeBex.Mouse
{
    /// <summary>
    /// The low-level mouse hook (WH_MOUSE_LL) feeding LocalMouseHandler.
    /// </summary>
    class LocalMouseHooker : LowLevelHooker
    {
        private readonly LocalMouseHandler _handler;

        public LocalMouseHooker(LocalMouseHandler handler) : base(14)
        {
            _handler = handler;
        }

        protected override bool OnEvent(int message, nint data)
        {
            // MSLLHOOKSTRUCT: pt.x, pt.y, mouseData, flags (LLMHF_INJECTED is bit 0), ...
            return _handler.OnMouseEvent((Marshal.ReadInt32(data, 12) & 1) != 0, message,
                Marshal.ReadInt32(data), Marshal.ReadInt32(data, 4), Marshal.ReadInt32(data, 8));
        }
    }
}
