using System.Globalization;
using DorreTia.UISetting;

namespace DorreTia.Utility
{
    /// <summary>
    /// The program's texts by key: the string resources of the running application (the first
    /// commit ships none, so a key not found gives null), in the user's language
    /// (PersonalizeSetting.Language, numbered as DDMUserSettings.Languages).
    /// </summary>
    public static class LanguageLibrary
    {
        /// <summary>The language the texts are in now.</summary>
        public static int CurrentLanguage { get; private set; }

        public static string FindResourceString(string key)
        {
            return System.Windows.Application.Current?.TryFindResource(key) as string;
        }

        /// <summary>The text of key in a language; the resources hold one language, the current one.</summary>
        public static string GetLocalizationString(string key, DDMUserSettings.Languages language = DDMUserSettings.Languages.English)
        {
            return FindResourceString(key);
        }

        /// <summary>Uses the language from now on and, when save, keeps it as the user's choice.</summary>
        public static void changeLanguage(int language, bool save)
        {
            CurrentLanguage = language;
            if (save)
            {
                PersonalizeSetting setting = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();
                setting.Language = language;
                setting.SaveLanguagePreference();
            }
        }

        /// <summary>A time in the user's local format.</summary>
        public static string getlocaltime(DateTime time)
        {
            return time.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>A stored time (invariant format) in the user's local format; the text as it is when it is no time.</summary>
        public static string getlocaltime(string time)
        {
            return DateTime.TryParse(time, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime value)
                ? value.ToString(CultureInfo.CurrentCulture)
                : time;
        }
    }

    public static class LanguageHandler
    {
        /// <summary>
        /// Brings the texts to the user's language when it was changed elsewhere (another window,
        /// the command line) since they were last set.
        /// </summary>
        public static void checkLanguage()
        {
            int language = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting().Language;
            if (language != LanguageLibrary.CurrentLanguage)
                LanguageLibrary.changeLanguage(language, false);
        }
    }
}
