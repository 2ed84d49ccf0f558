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
    }

    /// <summary>
    /// The value of a display-settings telemetry event: the picture values set.
    /// </summary>
    public class DisplaySettings
    {
        public string Brightness { get; set; }
        public string Luminance { get; set; }
        public string Contrast { get; set; }
    }
}
