using DorreTia;

namespace DDMExtension
{
    /// <summary>
    /// The engine's monitor scan and its watch on Windows' display changes.
    /// </summary>
    public class ClassMainBackground
    {
        private static readonly ClassMainBackground INSTANCE = new ClassMainBackground();

        /// <summary>While set, a display change starts no rescan (the engine is switching USB).</summary>
        public static bool lockDisplaySettingsChanged;

        public static ClassMainBackground GetInstance()
        {
            return INSTANCE;
        }

        internal void Start(ApplicationStartUp startUp)
        {
            throw new NotImplementedException("scan");
        }
    }
}
