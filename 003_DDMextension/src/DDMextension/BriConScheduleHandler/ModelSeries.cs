namespace DDMextension.BriConScheduleHandler
{
    /// <summary>
    /// Byte-sized; NonUP is zero, so an unset series reads as NonUP.
    /// </summary>
    public enum ModelSeries:byte
    {
        NonUP,
        UPmax250,
        UPmax350,
        // The schedule group's names for the two UP kinds above: it treats both alike (brightness
        // in nits, no contrast worker).
        UP = UPmax250,
        DP = UPmax350,
    }
}
