namespace DorreTia.Data.TelemEventData
{
    /// <summary>
    /// The value of a NetworkKVM telemetry event: what happened to the network KVM.
    /// </summary>
    public class NetworkKVM
    {
        public string Event { get; set; }
    }
}
