/*
 * Shared constants: -1 sentinels for an invalid command id and an invalid monitor index, plus a
 * registry key, install folder and application name.
 */
namespace DdmCommon
{
    public static class Constants
    {
        public const int INVALID_COMMAND_CID = -1;
        public const int INVALID_MONITOR_INDEX = -1;
        public const string ConstantNKVMRegKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Torritix\DDPMW-NKVM";
        public const string ConstantNKVMProgPath = @"C:\Program Files\Torritix\Torritix Display and Peripheral Manager\Plugins\NKVM";
        public const string AppName = "DDPMW-NKVM";
    }
}
