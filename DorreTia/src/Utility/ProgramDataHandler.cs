namespace DorreTia.Utility
{
    /// <summary>
    /// Folders where the program keeps its data.
    /// </summary>
    public static class ProgramDataHandler
    {
        /// <summary>
        /// The current user's data folder of the program (settings, lists, logs). The folder is
        /// not created here.
        /// </summary>
        public static string UserProfilePth { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Torritix", "Torritix Display Manager");
    }
}
