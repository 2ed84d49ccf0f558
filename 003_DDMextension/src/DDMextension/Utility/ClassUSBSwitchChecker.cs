using DorreTia.Monitor;

namespace DDMextension.Utility
{
    /// <summary>
    /// Makes the PxP window the mouse pointer moved to the active one (its USB follows).
    /// </summary>
    public class ClassUSBSwitchChecker
    {
        private static readonly ClassUSBSwitchChecker INSTANCE = new ClassUSBSwitchChecker();

        public static ClassUSBSwitchChecker GetInstance()
        {
            return INSTANCE;
        }

        public void RecheckMousePosition(MonitorInfo info, PointLocationInRect location)
        {
            PxPActiveWindowSwitcher.GetInstance().SwitchActiveWindow(info, location);
        }
    }
}
