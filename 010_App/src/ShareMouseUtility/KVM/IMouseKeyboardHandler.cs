/*
 * Declares callbacks for mouse and keyboard events, each flagged by whether the event was
 * injected, with type, position, delta and key code passed as raw integers.
 */
using VelbeBex.Common.Proto;
using WinForms = System.Windows.Forms;

using Serilog;

using VelbeBex.Common;
using VelbeBex.Security;
using ShareMouseUtility.Security;

namespace ShareMouseUtility.KVM
{
    public interface IMouseKeyboardHandler
    {
        public void OnMouseEvent(bool isInjected, int type, int x, int y, int delta);
        public void OnKeyboardEvent(bool isInjected, int type, uint vkcode);
    }
}
