using System.Collections.Generic;
using System.Globalization;

namespace Assets.Scripts.Framework
{
    /// <summary>
    /// The translations of one culture, and the registry of the loaded ones by culture.
    /// </summary>
    public abstract class LanguageDictionary
    {
        private static readonly Dictionary<CultureInfo, LanguageDictionary> _dictionaries = new Dictionary<CultureInfo, LanguageDictionary>();

        /// <summary>
        /// The text of key in section, or "section.key" when this culture has none.
        /// </summary>
        public abstract string Translate(string section, string key);

        /// <summary>
        /// Adds a culture's dictionary; a culture already registered keeps its first one.
        /// </summary>
        public static void RegisterDictionary(CultureInfo culture, LanguageDictionary dictionary)
        {
            lock (_dictionaries)
            {
                if (!_dictionaries.ContainsKey(culture))
                {
                    _dictionaries.Add(culture, dictionary);
                }
            }
        }

        /// <summary>
        /// Sets a culture's dictionary, replacing the one it had.
        /// </summary>
        public static void ReplaceDictionary(CultureInfo culture, LanguageDictionary dictionary)
        {
            lock (_dictionaries)
            {
                _dictionaries[culture] = dictionary;
            }
        }

        /// <summary>
        /// The culture's dictionary, or null when none is registered.
        /// </summary>
        public static LanguageDictionary GetDictionary(CultureInfo culture)
        {
            lock (_dictionaries)
            {
                LanguageDictionary dictionary;
                return culture != null && _dictionaries.TryGetValue(culture, out dictionary) ? dictionary : null;
            }
        }

        /// <summary>
        /// The cultures that have a dictionary.
        /// </summary>
        public static List<CultureInfo> GetLanguages()
        {
            lock (_dictionaries)
            {
                return new List<CultureInfo>(_dictionaries.Keys);
            }
        }
    }
}
