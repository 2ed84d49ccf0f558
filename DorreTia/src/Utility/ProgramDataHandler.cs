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

        /// <summary>
        /// The program's folder shared by every account (the logon-screen program, running as
        /// the system, and the users' program).
        /// </summary>
        public static string ProgramDataRootPth { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torritix", "Torritix Display Manager");

        /// <summary>Creates the user's data folder when missing.</summary>
        public static void CheckPth() => Directory.CreateDirectory(UserProfilePth);

        /// <summary>Creates the shared program folder when missing.</summary>
        public static void CheckProgramPth() => Directory.CreateDirectory(ProgramDataRootPth);

        /// <summary>
        /// A program that runs for the system service (the logon screen's) keeps its data in the
        /// shared program folder, the system account having no user of its own.
        /// </summary>
        public static void SetSystmService(bool isSystemService)
        {
            if (isSystemService)
                UserProfilePth = ProgramDataRootPth;
        }
    }
}
