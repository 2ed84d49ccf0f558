namespace DorreTia.Utility
{
    /// <summary>
    /// A monitor's brightness/contrast schedule: two time profiles (the day and the night preset),
    /// stored per monitor by DDMMonitorSettings.
    /// </summary>
    public class BriConSchedule
    {
        public bool IsEnabled { get; set; }
        /// <summary>The schedule is synced to the other monitors of the same model.</summary>
        public bool IsSync { get; set; }
        /// <summary>The user has set the target values (set by the schedule page on save).</summary>
        public bool IsOverwrittenTargetValue { get; set; }
        public BriConProfile Profile1 { get; set; } = new BriConProfile();
        public BriConProfile Profile2 { get; set; } = new BriConProfile();
    }

    /// <summary>
    /// One profile of a schedule: the values reached at Time, approached over Duration minutes
    /// before it.
    /// </summary>
    public class BriConProfile
    {
        public ushort Brightness { get; set; }
        public ushort Contrast { get; set; }
        /// <summary>Minutes before Time at which the change starts; 0 sets the values at once.</summary>
        public byte Duration { get; set; }
        /// <summary>
        /// The time of day in the invariant 12-hour form "hh:mm tt" (e.g. "07:30 PM"), the form
        /// the schedule page parses.
        /// </summary>
        public string Time { get; set; } = "12:00 AM";
        /// <summary>The preset's name; the UI re-localizes it unless the user has renamed it.</summary>
        public string PresetName { get; set; } = "";
        public bool IsOverwrittenPresetName { get; set; }
    }

    /// <summary>
    /// Whether brightness and contrast may be changed on a monitor, as the schedule engine works it
    /// out from the monitor's state.
    /// </summary>
    public struct BriConEnabledState
    {
        public bool IsBrightnessEnabled { get; private set; }
        public bool IsContrastEnabled { get; private set; }

        public void SetBrightnessEnabled(bool enabled)
        {
            IsBrightnessEnabled = enabled;
        }

        public void SetContrastEnabled(bool enabled)
        {
            IsContrastEnabled = enabled;
        }
    }

    /// <summary>
    /// Bits of the monitor's SDR-to-HDR VCP value (code F2, VcpTypes.WIN_SDR_TO_HDR). The values
    /// are those the brightness page reads from the same code: bit 0 blocks brightness on newer
    /// models, bit 0x200 blocks contrast on all models.
    /// </summary>
    [Flags]
    public enum OCAutoSDRtoHDR
    {
        OCAutoSDRtoHDR_1 = 0x1,
        OCAutoSDRtoHDR_LOCK = 0x200,
    }
}
