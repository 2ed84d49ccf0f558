/*
 * Declares the link to a mouse service: it starts and stops, sends mouse commands and keyboard
 * commands paired with a WinForms key, sets the cursor, switches redirection on and off, renews
 * keys up to a given time, and reports a UI status.
 */
using WinForms = System.Windows.Forms;

using Serilog;

using VelbeBex.Common.Proto;

using ShareMouseUtility;
using VelbeBex.Common;
using System;

namespace VelbeBex.Service
{
    public interface IShareMouseServiceConnection
    {
        public void Start();

        public void Send(CommandMouse cmd);

        public void Send(CommandKeyboard cmd, WinForms.Keys winKey);

        public void SetCursor(int x, int y);

        public void EnableRedirect();

        public void DisableRedirect();

        public void RenewKeys(DateTime validTime);

        public void Stop();

        public SKvmServiceStatusForUi GetStatus();
    }
}
