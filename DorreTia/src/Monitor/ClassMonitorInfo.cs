namespace DorreTia.Monitor
{
    /// <summary>
    /// The UI's view of the engine's monitors: the same list, and the monitor the user selected.
    /// </summary>
    public class ClassMonitorInfo
    {
        private static readonly ClassMonitorInfo INSTANCE = new ClassMonitorInfo();

        public static ClassMonitorInfo GetInstance()
        {
            return INSTANCE;
        }

        public MonitorInfo[] monitorInfos
        {
            get => ClassMonitorControllerBase.GetInstance().MonitorInfos;
        }

        /// <summary>
        /// The selected monitor, which is the engine's current monitor.
        /// </summary>
        public int iCurrentMonitorSelectIndex
        {
            get => ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx;
            set => ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx = value;
        }

        /// <summary>The device id of the selected monitor, "" when there is none.</summary>
        public string GetCurrMonitorKey()
        {
            return ClassMonitorControllerBase.GetInstance().GetCurrMonitorInfo()?.DeviceID ?? "";
        }
    }
}
