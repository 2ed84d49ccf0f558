namespace DDMextension.Utility.ColorManagement
{
    public class ClassICCCompleteList
    {
        private static ICCCompleteList INSTANCE;

        /// <summary>
        /// Lazily creates one shared ICCCompleteList; the null check is not locked, so two threads
        /// on first call can each create one.
        /// </summary>
        public static ICCCompleteList GetInstance() // return current class instance
        {
            if (INSTANCE == null) // if instance null, create new instance
            {
                INSTANCE = new ICCCompleteList();
            }

            return INSTANCE;
        }
    } // class ClassICCCompleteList
} // namespace DDMextension.Utility.ColorManagement
