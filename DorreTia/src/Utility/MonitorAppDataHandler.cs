namespace DorreTia.Utility
{
    /// <summary>
    /// The applications' colour presets (auto mode) of the monitor the UI shows: which monitor
    /// that is (its device id and model), kept in step with the UI's choice
    /// (ClassMessageBroker.Publish_SetMonitorIndex).
    /// </summary>
    public class MonitorAppDataHandler
    {
        private static readonly MonitorAppDataHandler INSTANCE = new MonitorAppDataHandler();

        public static MonitorAppDataHandler GetInstance() => INSTANCE;

        public string MonitorKey { get; set; } = "";
        public string ModelName { get; set; } = "";
    }
}
