/*
 * Enum numbers are implicit, en = 0 through preferred = 11, so inserting a member renumbers every
 * later one. changeLanguage's save flag defaults to true.
 */
using System;
using System.Resources;

namespace VelbeBex.Common
{
    public enum SKVMLanguages
    {
        en,
        de,
        es,
        fr,
        ja_JP,
        pt_BR,
        ru_RU,
        zh_CN,
        zh_TW,
        ko_KR,
        it_IT,
        preferred
    }

    public interface ILanguageLibrary
    {
        public SKVMLanguages changeLanguage(SKVMLanguages language, bool save = true);

        public String GetLocalizationString(String key, SKVMLanguages language);
        public String FindResourceString(String key);
    }
}
