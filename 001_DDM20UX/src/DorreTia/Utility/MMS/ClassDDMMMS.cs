namespace DDM2._0_UX.DorreTia.Utility.MMS
{
    /// <summary>
    /// The program's one OSD cloning instance (the new-monitor scan, the toast buttons and the
    /// command line share it, and with it its import queue's command line output).
    /// </summary>
    public class ClassDDMMMS
    {
        private static readonly DDMMMS INSTANCE = new DDMMMS();

        public static DDMMMS GetInstance()
        {
            return INSTANCE;
        }
    }
}
