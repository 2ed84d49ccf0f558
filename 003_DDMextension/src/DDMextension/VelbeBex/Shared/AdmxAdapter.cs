namespace DDMextension.VelbeBex.Shared
{
    /// <summary>
    /// The events of the network KVM's telemetry (TelemEventData.NetworkKVM.Event).
    /// </summary>
    public static class AdmxAdapter
    {
        /// <summary>No supported monitor is left for the network KVM.</summary>
        public const string EVENT_NETWORK_CT_DISABLED = "NetworkCTDisabled";
        /// <summary>This PC left its cluster (teaming) with its monitor.</summary>
        public const string EVENT_TEAMING_SEPARATED = "TeamingSeparated";
    }
}
