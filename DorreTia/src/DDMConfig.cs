namespace DorreTia
{
    /// <summary>
    /// The program's switches set at run time: in test mode (the command line's TestMode) the
    /// notices about a monitor name its service tag too.
    /// </summary>
    public class DDMConfig
    {
        public bool bTestMode { get; set; }
    }
}

namespace DorreTia.Monitor
{
    public partial class ClassMonitorControllerBase
    {
        public DDMConfig ddmConfig { get; } = new DDMConfig();
    }
}
