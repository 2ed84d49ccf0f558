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
        Type4 = FULL, // KVMPage.IsLimitedSW counts every type but Type4 as limited, as VcpDataOp.IsLimitedSW every type but FULL
        LimitedOnlyHID,
        LimitedSW_OSDControl_Only,
        LIMITED_3,
        MMS,
        Fussion,
        TYPE_IntensityLimit,
        Reinforced,
    }
}
