namespace DorreTia.Utility
{
    /// <summary>
    /// The languages the program offers: the key of each one's name among the texts, and its
    /// number (DDMUserSettings.Languages). The program's texts come in English only.
    /// </summary>
    public static class SupportLanguage
    {
        public static readonly string[] Languages = { "English" };

        public static readonly Dictionary<int, string> LanguagesMap = new Dictionary<int, string>
        {
            [(int)DDMUserSettings.Languages.English] = "English",
        };
    }
}
