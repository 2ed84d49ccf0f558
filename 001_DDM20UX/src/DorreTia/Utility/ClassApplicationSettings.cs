/*
 * Supplies one lazily created, shared ApplicationSettings object, attaching a new CLI to it only
 * when it is first built.
 */
using DorreTia;

namespace DDM2._0_UX.DorreTia.Utility
{
    public class ClassApplicationSettings
    {
        private static ApplicationSettings? INSTANCE = null;

        public ClassApplicationSettings()
        { 
        }

        public static ApplicationSettings GetInstance()
        {
            if(INSTANCE == null)
            {
                INSTANCE = new ApplicationSettings();
                INSTANCE.SetCli(new CLI());
            }
            return INSTANCE;
        }
    }
}
