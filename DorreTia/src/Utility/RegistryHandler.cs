using Microsoft.Win32;

namespace DorreTia.Utility
{
    /// <summary>
    /// The program's values in the current user's registry, under
    /// HKCU\SOFTWARE\Torritix\Torritix Display Manager (MISC.ExitDDM writes DDMSettings there
    /// itself); a path names a subkey of it ("DDMSettings\\", or "" for the key itself).
    /// </summary>
    public static class RegistryHandler
    {
        private const string Root = @"SOFTWARE\Torritix\Torritix Display Manager";

        /// <summary>Creates the program's key when missing.</summary>
        public static void init()
        {
            try
            {
                Registry.CurrentUser.CreateSubKey(Root)?.Dispose();
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[RegistryHandler] init: " + ex.Message);
            }
        }

        /// <summary>The value, null when it or its key is missing.</summary>
        public static object ReadRegistry(string path, string name)
        {
            try
            {
                using RegistryKey key = Registry.CurrentUser.OpenSubKey(Path.Combine(Root, path ?? ""));
                return key?.GetValue(name);
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[RegistryHandler] read " + name + ": " + ex.Message);
                return null;
            }
        }

        public static bool WriteRegistry(string path, string name, object value)
        {
            try
            {
                using RegistryKey key = Registry.CurrentUser.CreateSubKey(Path.Combine(Root, path ?? ""));
                key.SetValue(name, value);
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.ERROR, "[RegistryHandler] write " + name + ": " + ex.Message);
                return false;
            }
        }

        /// <summary>A stored program version: four numbers (as "2.3.2.23").</summary>
        public static bool isVaildDDMVersion(object value)
        {
            return value is string text && Version.TryParse(text, out Version version) && version.Revision >= 0;
        }

        /// <summary>
        /// A stored monitor id (the device id of the monitor last used): a string of printable
        /// characters, no longer than a device id can be.
        /// </summary>
        public static bool isVaildSerialNumberAndServiceTag(object value)
        {
            return value is string text && text.Length > 0 && text.Length <= 260 && !text.Any(char.IsControl);
        }
    }
}
