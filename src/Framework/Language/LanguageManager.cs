using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Assets.Scripts.Framework.Language
{
    /// <summary>
    /// Entry point of the interface languages: loads the language files on first use (through
    /// LanguageLoader) and gives the dictionary of the language in use. A culture without a file
    /// gets the en-US texts.
    /// </summary>
    public class LanguageManager
    {
        private static readonly CultureInfo Fallback = CultureInfo.GetCultureInfo("en-US");
        private static LanguageManager _instance;

        private readonly object _lock = new object();
        private bool _isLoaded;
        private LanguageDictionary _empty;

        public static LanguageManager Instance
        {
            get { return _instance ?? (_instance = new LanguageManager()); }
        }

        public CultureInfo CurrentCultureInfo
        {
            get
            {
                EnsureLoaded();
                return LanguageContext.Instance.Culture;
            }
        }

        public LanguageDictionary CurrentLanguageDictionnary
        {
            get { return GetDictionary(CurrentCultureInfo); }
        }

        /// <summary>
        /// Uses culture for the interface, or en-US when it has no language file.
        /// </summary>
        public void SetCultureInfo(CultureInfo culture)
        {
            EnsureLoaded();
            LanguageLoader.SetCultureInfo(culture);
        }

        /// <summary>
        /// The culture's dictionary, else en-US's, else one that gives every key back as it is.
        /// </summary>
        public LanguageDictionary GetDictionary(CultureInfo culture)
        {
            EnsureLoaded();
            var dictionary = LanguageDictionary.GetDictionary(culture) ?? LanguageDictionary.GetDictionary(Fallback);
            if (dictionary == null)
            {
                if (_empty == null)
                {
                    var empty = new RessourceLanguageDictionnary("<Language Culture=\"en-US\"/>");
                    empty.Load();
                    _empty = empty;
                }
                dictionary = _empty;
            }
            return dictionary;
        }

        public List<CultureInfo> GetLanguages()
        {
            EnsureLoaded();
            return LanguageDictionary.GetLanguages();
        }

        /// <summary>
        /// The languages for a picker: the one in use first, then the others by native name.
        /// </summary>
        public List<CultureInfo> GetQuickAccessOrderLanguages()
        {
            var current = CurrentCultureInfo;
            return GetLanguages()
                .OrderBy(k => k.Equals(current) ? 0 : 1)
                .ThenBy(k => k.NativeName, System.StringComparer.CurrentCultureIgnoreCase)
                .ToList();
        }

        private void EnsureLoaded()
        {
            lock (_lock)
            {
                if (_isLoaded)
                {
                    return;
                }
                _isLoaded = true;
            }
            LanguageLoader.LoadRessource();
        }
    }
}
