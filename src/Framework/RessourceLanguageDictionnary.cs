using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Assets.Scripts.Framework
{
    /// <summary>
    /// A dictionary read from a language file (Resources/Languages/*.xml, or a downloaded one):
    /// <c>&lt;Language Culture="en-US"&gt;&lt;Section&gt;&lt;Key&gt;text&lt;/Key&gt;...</c>.
    /// </summary>
    public class RessourceLanguageDictionnary : LanguageDictionary
    {
        private readonly string _xml;
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        public RessourceLanguageDictionnary(string xml)
        {
            _xml = xml;
        }

        /// <summary>
        /// The culture the file names, set by Load.
        /// </summary>
        public string CultureName { get; private set; }

        /// <summary>
        /// Reads the file's culture and texts.
        /// </summary>
        public void Load()
        {
            var root = XDocument.Parse(_xml).Root;
            CultureName = (string)root.Attribute("Culture");
            _texts.Clear();
            foreach (var section in root.Elements())
            {
                foreach (var text in section.Elements())
                {
                    _texts[section.Name.LocalName + "." + text.Name.LocalName] = text.Value;
                }
            }
        }

        public override string Translate(string section, string key)
        {
            string text;
            var code = section + "." + key;
            return _texts.TryGetValue(code, out text) ? text : code;
        }
    }
}
