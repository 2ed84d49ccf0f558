namespace DorreTia.Utility
{
    /// <summary>
    /// Log lines of the PxP active-window choice; {0} is the class and {1} the method.
    /// </summary>
    public static class SimpleMonitoring
    {
        public const string CurrentWindowMonitorInfoIsNull = "{0}.{1}: no monitor info";
        public const string CurrentWindowObjInfo = "{0}.{1}: input={2}, split={3}, point={4}";
        public const string CurrentWindowSourceIsInAAMode = "{0}.{1}: the window is in AA mode, left as it is";
        public const string ChangeSplitWindowParam = "{0}.{1}: target window={2}";
        public const string ChangeSplitWindowIsFaild = "{0}.{1}: setting the active window {2} failed";
        public const string ChangeSplitWindowNoMatchSplit = "{0}.{1}: no window matches";
    }
}
