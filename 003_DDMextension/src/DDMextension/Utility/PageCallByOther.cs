namespace DDMExtension.Utility
{
    /// <summary>
    /// None is the default value, so an unset field reads as not called from another page.
    /// </summary>
    public enum PageCallByOther
    {
        None,
        KVMPage,
        KVMPageUSB8,
        GamingPage
    }
}
