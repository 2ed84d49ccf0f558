using DorreTia.Monitor;

namespace DorreTia.Data.TelemEventData
{
    /// <summary>
    /// The value of a DisplayFeatures telemetry event: which display feature was used.
    /// </summary>
    public class DisplayFeatures
    {
        public DisplayFeatures()
        {
        }

        /// <summary>
        /// A feature used on one monitor names that monitor's model.
        /// </summary>
        public DisplayFeatures(MonitorInfo monitor)
        {
            Model = monitor?.name;
        }

        public string Model { get; set; }
        public string PBPorPIP { get; set; }
        public string EasyArrange { get; set; }
        public string EasyMemory { get; set; }
        public string KVMMode { get; set; }
        public string KVMPCs { get; set; }
        public string KVMMaxMonitorPerPCs { get; set; }
        public string USBKVMMode { get; set; }
        public string ScheduledBrightness { get; set; }
    }

    /// <summary>
    /// The value of a display-settings telemetry event: the picture values set.
    /// </summary>
    public class DisplaySettings
    {
        public string Brightness { get; set; }
        public string Luminance { get; set; }
        public string Contrast { get; set; }
        public string InputSource { get; set; }
        public string Gaming { get; set; }
    }

    /// <summary>
    /// The value of a NetworkKVM telemetry event: what happened to the network KVM.
    /// </summary>
    public class NetworkKVM
    {
        public string Event { get; set; }
    }

    /// <summary>
    /// The value of an application-settings telemetry event: the program setting changed or the
    /// action taken.
    /// </summary>
    public class ApplicationSettings
    {
        public string AutoLoadatStartup { get; set; }
        public string OnScreenNotification { get; set; }
        public string UsedLanguage { get; set; }
        public string SaveDiagnosticReport { get; set; }
        public string SaveMonitorAssetReport { get; set; }
        public string MMS { get; set; }
        public string Display_Matrix { get; set; }
        public string LauncherFunction { get; set; }
        public string Function1 { get; set; }
        public string Function2 { get; set; }
        public string Function3 { get; set; }
        public string Function4 { get; set; }
        public string Function5 { get; set; }
        public string Function6 { get; set; }
    }

    /// <summary>
    /// The value of a telemetry event that reports a failure of the program (the engine's
    /// SendTelemetry message carries it).
    /// </summary>
    public class SoftwareFailure
    {
    }
}
