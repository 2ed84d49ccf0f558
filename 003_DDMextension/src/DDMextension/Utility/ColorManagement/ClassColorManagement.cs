/*
 * Lazily creates one shared ColorManagement on the first GetInstance call and returns that same
 * object on every later call.
 */
namespace DDMextension.Utility.ColorManagement
{
    public class ClassColorManagement
    {
        private static ColorManagement INSTANCE;

        public ClassColorManagement()
        {
        }


        public static ColorManagement GetInstance()
        {
            if (INSTANCE == null)
            {
                INSTANCE = new ColorManagement();
            }
            return INSTANCE;
        }
    }
}
