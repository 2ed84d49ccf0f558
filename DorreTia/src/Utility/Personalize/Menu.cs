namespace DorreTia.Utility.Personalize
{
    /// <summary>
    /// The menu launcher's functions, by their place in MonitorCategoryTable.totalFuncs. The
    /// configuration page offers the display function where the main menu shows the display page
    /// (PowerControl) and the gaming function where the capabilities list VCP EC (ECO), as
    /// BasicUI shows those expanders.
    /// </summary>
    public enum Menu
    {
        BrightnessContrast = 0,
        Color = 1,
        Display = 2,
        PowerControl = Display,
        EasyArrange = 3,
        Gaming = 4,
        ECO = Gaming,
        KVM = 5,
        Audio = 6,
    }
}
