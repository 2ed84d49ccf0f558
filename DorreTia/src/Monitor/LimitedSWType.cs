namespace DorreTia.Monitor
{
    /// <summary>
    /// How much of the program a monitor supports. FULL (All, Default, Type4, LimitedOnlyHID) is a monitor with no limit;
    /// no line of the first commit gives the order of the others.
    /// </summary>
    public enum LimitedSWType : byte
    {
        FULL = 0,
        All = FULL,
        Default = FULL,
        Type4 = FULL, // KVMPage.IsLimitedSW counts every type but Type4 as limited, as VcpDataOp.IsLimitedSW every type but FULL
        LimitedOnlyHID = FULL, // BasicUI.xaml.cs enables the menu launcher's panels only for LimitedOnlyHID, the monitor the scan leaves at FULL
        LimitedSW_OSDControl_Only,
        LIMITED_3,
        MMS,
        Fussion,
        TYPE_IntensityLimit,
        Reinforced,
    }
}
