using System.Windows;
using DorreTia.Utility;
using VelbeBex.Common;

namespace ReceiveKMEventWinLogon
{
    /// <summary>
    /// The logon-screen program's strings: those of its application resources (the language
    /// loaded). The program carries no resource of its own language choice, so the language
    /// asked for is the one kept.
    /// </summary>
    internal static class LanguageLibrary
    {
        private static SKVMLanguages _language;

        public static SKVMLanguages changeLanguage(int language, bool save)
        {
            _language = (SKVMLanguages)language;
            return _language;
        }

        public static string FindResourceString(string key) => Application.Current?.TryFindResource(key) as string;

        public static string GetLocalizationString(string key, SKVMLanguages language) => FindResourceString(key);

        public static string GetLocalizationString(string key, DDMUserSettings.Languages language) => FindResourceString(key);
    }
}
