using System.Runtime.InteropServices;
using System.Text;

namespace DorreTia.Utility
{
    /// <summary>
    /// An ini file (such as the installer's ddm.ini) read through Windows' profile API.
    /// </summary>
    public class IniFile
    {
        private readonly string path;

        public IniFile(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// The value of key in section, "" when the file, section or key is missing.
        /// </summary>
        public string Read(string key, string section)
        {
            StringBuilder value = new StringBuilder(1024);
            GetPrivateProfileString(section, key, "", value, value.Capacity, path);
            return value.ToString();
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder value, int size, string filePath);
    }
}
