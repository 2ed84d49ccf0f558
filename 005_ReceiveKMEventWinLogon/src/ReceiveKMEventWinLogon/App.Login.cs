using System;
using System.Runtime.InteropServices;

namespace ReceiveKMEventWinLogon
{
    public partial class App
    {
        private const int WTSUserName = 5;

        /// <summary>
        /// True when a user is signed in on the console session (the program then runs in its
        /// default mode); false on the logon screen (the network KVM's mode).
        /// </summary>
        private static bool CheckLogin()
        {
            uint session = WTSGetActiveConsoleSessionId();
            if (session == 0xFFFFFFFF || !WTSQuerySessionInformation(IntPtr.Zero, session, WTSUserName, out IntPtr buffer, out _))
                return false;
            try
            {
                return !string.IsNullOrEmpty(Marshal.PtrToStringUni(buffer));
            }
            finally
            {
                WTSFreeMemory(buffer);
            }
        }

        [DllImport("kernel32.dll")]
        private static extern uint WTSGetActiveConsoleSessionId();

        [DllImport("wtsapi32.dll", CharSet = CharSet.Unicode, SetLastError = true, EntryPoint = "WTSQuerySessionInformationW")]
        private static extern bool WTSQuerySessionInformation(IntPtr server, uint sessionId, int infoClass, out IntPtr buffer, out uint bytesReturned);

        [DllImport("wtsapi32.dll")]
        private static extern void WTSFreeMemory(IntPtr memory);
    }
}
