using DorreTia.Monitor;

namespace DorreTia.Utility
{
    public static partial class MISCLibrary
    {
        /// <summary>
        /// The schedule engine's answer to a brightness or contrast set by hand (the engine's
        /// BriConScheduleHandler hands it in when it starts).
        /// </summary>
        public static Action<MonitorInfo> AdjustedByManual;

        /// <summary>
        /// Tells the schedule engine the user set the monitor's brightness or contrast by hand: a
        /// change the schedule is making on it stops.
        /// </summary>
        public static void SendAdjustedByManualEvent(MonitorInfo info)
        {
            if (info != null)
                AdjustedByManual?.Invoke(info);
        }
    }
}
