namespace VelbeBex.Common
{
    /// <summary>
    /// None is 0, so a default value means no setup.
    /// </summary>
    public enum SKvmSetup
    {
        None,
        SingleDisplay,
        MultipleDisplays
    }
}
