using DorreTia;
using DorreTia.Monitor;

namespace DDMextension.Utility.Cli
{
    /// <summary>
    /// The command line's commands, one method a command.
    /// </summary>
    public static partial class CliCmdHandler
    {
        /// <summary>
        /// Moves the monitor's USB to the other PxP window (0xFF00 on its USB code).
        /// </summary>
        public static CliStatusCode SwapUSB(MonitorInfo info)
        {
            return CLI.SetVCP(info, VcpTypes.USBSelect, 0xFF00) ? CliStatusCode.Success : CliStatusCode.ExecuteFailure;
        }
    }
}
