namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// An installed application as the auto-mode app list shows it: its name, icon, path, last
    /// change and whether the monitor's auto mode has it; AppKey is its key among the installed
    /// applications (the path in lower case).
    /// </summary>
    public class AutomodeAppInfo
    {
        public int Index { get; set; }
        public string AppName { get; set; }
        public string AppIcon { get; set; }
        public string AppPth { get; set; }
        public DateTime ModifyDate { get; set; }
        public bool bSelect { get; set; }
        public string AppKey => AppPth?.ToLowerInvariant();

        public AutomodeAppInfo(int index, string appName, string appIcon, string appPath, DateTime modifyDate, bool select)
        {
            Index = index;
            AppName = appName;
            AppIcon = appIcon;
            AppPth = appPath;
            ModifyDate = modifyDate;
            bSelect = select;
        }
    }

    /// <summary>A line of a search box's list (the "no results" line).</summary>
    public class AutoSuggestItem
    {
        public int Index { get; set; }
        public string Value { get; set; }

        public override string ToString() => Value;
    }
}
