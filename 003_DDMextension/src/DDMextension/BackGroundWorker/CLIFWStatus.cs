/*
 * Three byte-backed states: None (zero, the default), Wait and Process.
 */
namespace DDMextension.BackGroundWorker
{
    public enum CLIFWStatus : byte
    {
        None,
        Wait,
        Process
    }
}
