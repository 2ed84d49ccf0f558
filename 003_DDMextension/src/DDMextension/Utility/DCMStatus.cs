/*
 * Three states numbered 0 to 2: Stop (the default), Run and Uninstall.
 */
namespace DDMextension.Utility
{
    public enum DCMStatus
    {
        Stop,
        Run,
        Uninstall,
    }
}
