namespace DorreTia.Monitor
{
    public partial class ClassMonitorControllerBase
    {
        /// <summary>
        /// Clears what the last scan found (the logon-screen program calls it before ConnMonitor).
        /// </summary>
        public void initialMonitor() => throw new NotImplementedException("scan");

        /// <summary>
        /// Finds the monitors and reads them over DDC/CI (the scan), filling MonitorInfos.
        /// </summary>
        public void ConnMonitor(CancellationToken token) => throw new NotImplementedException("scan");
    }
}
