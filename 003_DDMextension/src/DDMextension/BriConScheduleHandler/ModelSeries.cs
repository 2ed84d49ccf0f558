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
    }
}
