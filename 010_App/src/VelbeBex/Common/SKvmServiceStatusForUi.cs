namespace VelbeBex.Common
{
    /// <summary>
    /// State of the input-injection service, as reported to the UI.
    /// </summary>
    public class SKvmServiceStatusForUi
    {
        public enum ServiceStatus
        {
            Online,
            Offline,
            Waiting,
        }

        public ServiceStatus Status;
    }
}
