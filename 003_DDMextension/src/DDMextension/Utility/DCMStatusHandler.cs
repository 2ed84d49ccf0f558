using DorreTia.Utility;

namespace DDMextension.Utility
{
    /// <summary>
    /// The colour management's state (DCMStatus) as the UI shows it: it runs only while the user
    /// allows network data access. The state is read once and kept until InvalidateDCMStatus (the
    /// menu launcher's show) makes the next read look again.
    /// </summary>
    public class DCMStatusHandler
    {
        private static readonly DCMStatusHandler INSTANCE = new DCMStatusHandler();
        private DCMStatus? status;

        public static DCMStatusHandler GetInstance() => INSTANCE;

        public DCMStatus GetDCMStatus()
        {
            return status ??= NetworkAccessHandler.CheckNetworkAvailable() ? DCMStatus.Run : DCMStatus.Stop;
        }

        public void InvalidateDCMStatus()
        {
            status = null;
        }
    }
}
