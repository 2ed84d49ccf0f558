namespace DorreTia.Monitor
{
    /// <summary>
    /// How much of the program a monitor supports. FULL (All, Default) is a monitor with no limit;
    /// no line of the first commit gives the order of the others.
    /// </summary>
    public enum LimitedSWType : byte
    {
        FULL = 0,
        All = FULL,
        Default = FULL,
        LimitedOnlyHID,
        LimitedSW_OSDControl_Only,
        LIMITED_3,
        Type4,
        MMS,
        Fussion,
        TYPE_IntensityLimit,
        Reinforced,
    }
}
