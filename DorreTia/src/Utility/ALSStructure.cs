namespace DorreTia.Utility
{
    /// <summary>
    /// The bits of a monitor's ambient light sensor value (VcpTypes.VcpALS), as the brightness page
    /// reads them: 2 auto brightness, 16 auto colour temperature, 32 the primary monitor for sync
    /// (whose ALS settings the other ALS monitors follow), and bits 6-7 the auto brightness range.
    /// </summary>
    public static class ALSStructure
    {
        public const int AutoBrightness = 2;
        public const int AutoColorTemperature = 16;
        public const int PrimaryMonitorForSync = 32;
        public const int AutoBrightnessRangeMask = 0xC0;
        public const int AutoBrightnessRangeShift = 6;

        public enum AutoBrightnessRange
        {
            Low,
            Mid,
            High,
        }
    }
}
