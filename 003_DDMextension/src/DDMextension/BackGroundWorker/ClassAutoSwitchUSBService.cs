/*
 * Lazily creates one shared AutoSwitchUSBService and forwards the static timer registration calls
 * to it.
 */
namespace DDMextension.BackGroundWorker
{
    public class ClassAutoSwitchUSBService
    {
        static AutoSwitchUSBService INSTANCE;
        public ClassAutoSwitchUSBService()
        {
            
        }
        public static AutoSwitchUSBService GetInstance()
        {
            if (INSTANCE == null)
            {
                INSTANCE = new AutoSwitchUSBService();
                // Init runs only once, on first access, before any caller receives the instance.
                INSTANCE.Init();
            }
            return INSTANCE;
        }
        public static void RegisterTimer()
        {
            GetInstance()?.RegisterTimer();
        }
        public static void UnregisterTimer()
        {
            GetInstance()?.UnregisterTimer();
        }
    }
}
