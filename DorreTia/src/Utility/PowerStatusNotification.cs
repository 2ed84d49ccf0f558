using System.Runtime.InteropServices;

namespace DorreTia.Utility
{
    /// <summary>
    /// The Windows power-setting notifications the program registered
    /// (RegisterPowerSettingNotification), released at exit (MISC.ExitDDM). The first commit
    /// registers none, so there is none to release.
    /// </summary>
    public class PowerStatusNotification
    {
        private static readonly PowerStatusNotification INSTANCE = new PowerStatusNotification();
        private readonly List<IntPtr> registrations = new List<IntPtr>();

        public static PowerStatusNotification GetInstance() => INSTANCE;

        public void Unregister()
        {
            lock (registrations)
            {
                foreach (IntPtr registration in registrations)
                    UnregisterPowerSettingNotification(registration);
                registrations.Clear();
            }
        }

        [DllImport("user32.dll")]
        private static extern bool UnregisterPowerSettingNotification(IntPtr handle);
    }
}
