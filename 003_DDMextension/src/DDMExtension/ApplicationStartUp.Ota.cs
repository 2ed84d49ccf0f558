using DorreTia;

namespace DDMExtension
{
    public partial class ApplicationStartUp
    {
        /// <summary>
        /// The monitor firmware update the command line starts (FWUpdate); the "now" button of its
        /// toast (ToastMsg.UpdateNow) calls CLIFWUpdateClickNow. This build has no firmware update
        /// engine (CliCmdHandler.FWUpdate fails), so no update waits for the button.
        /// </summary>
        public static class Ota
        {
            public static void CLIFWUpdateClickNow()
            {
                Logger.LogLine(LogLevel.ERROR, "[Ota] CLIFWUpdateClickNow: no firmware update engine in this build");
            }
        }
    }
}
