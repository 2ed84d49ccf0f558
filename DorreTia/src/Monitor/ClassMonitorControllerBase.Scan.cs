namespace DorreTia.Monitor
{
    public partial class ClassMonitorControllerBase
    {
        /// <summary>
        /// The engine's monitor scan, which fills MonitorInfos; the engine hands it in when it is
        /// created (DDMHandler).
        /// </summary>
        public static Func<bool> Scanner { get; set; }

        /// <summary>
        /// Forgets what the last scan found and releases its DDC/CI handles (the logon-screen
        /// program calls it before ConnMonitor).
        /// </summary>
        public void initialMonitor()
        {
            MonitorInfos = null;
            ClassVcpEngine.SDKDisconnect();
        }

        /// <summary>
        /// Finds the monitors and reads them over DDC/CI (the engine's scan), filling MonitorInfos,
        /// unless the token was cancelled.
        /// </summary>
        public void ConnMonitor(CancellationToken token)
        {
            if (!token.IsCancellationRequested)
                Scanner?.Invoke();
        }
    }
}
