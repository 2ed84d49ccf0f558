namespace DorreTia.Utility
{
    /// <summary>
    /// Models whose firmware version the program does not show (nor offers an update for). The
    /// first commit names none.
    /// </summary>
    public static class FWVersionTable
    {
        public static readonly HashSet<string> HideFWModel = new HashSet<string>();
    }
}
