/*
 * Holds the fixed set of menu languages in a static list that the static constructor builds once.
 * Each entry pairs a name in its own script with an English name and two codes. LanguageSelector
 * finds the saved language by WebApiLanguageCode, cycles through the list by index and passes that
 * code to the localization manager.
 */
using System.Collections.Generic;

namespace Assets.Scripts.UI.MainMenu
{
    public class Language
    {
        public string NativeName;
        public string EnglishName;
        public string ApiLanguageCode;
        public string WebApiLanguageCode;
        public bool IsSupported;

        /// <summary>
        /// Order matters: LanguageSelector steps through this list by index and wraps at both ends,
        /// so reordering it changes the cycle.
        /// </summary>
        public static List<Language> Languages;

        public Language(string nativeName, string englishName, string apiLanguageCode, string webApiLanguageCode)
        {
            NativeName = nativeName;
            EnglishName = englishName;
            ApiLanguageCode = apiLanguageCode;
            WebApiLanguageCode = webApiLanguageCode;
        }

        static Language()
        {
            // There are thirteen entries. The saved config's language code must match one
            // WebApiLanguageCode here, or LanguageSelector.Start throws from First.
            Languages = new List<Language>();
            Languages.Add(new Language("English", "English", "english", "en"));
            Languages.Add(new Language("Français", "French", "french", "fr"));
            Languages.Add(new Language("Español", "Spanish", "spanish", "es"));
            Languages.Add(new Language("Deutsche", "German", "german", "de"));
            Languages.Add(new Language("Italiano", "Italian", "italian", "it"));
            Languages.Add(new Language("Português", "Portuguese", "portuguese", "pt-PT"));
            Languages.Add(new Language("한국어", "Korean", "korean", "ko"));
            Languages.Add(new Language("日本語", "Japanese", "japanese", "ja"));
            Languages.Add(new Language("हिन्दी", "Hindi", "hindi", "hi"));
            Languages.Add(new Language("العربية", "Arabic", "arabic", "ar"));
            Languages.Add(new Language("русский", "Russian", "russian", "ru"));
            Languages.Add(new Language("汉语", "Chinese (Simplified)", "chinesesimplified", "zh-Hans"));
            Languages.Add(new Language("漢語", "Chinese (Traditional)", "chinesetraditional", "zh-Hant"));
        }
    }
}
