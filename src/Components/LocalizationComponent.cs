/*
 * Swaps a Text component's content for its translation. The first Translate stores the text as a
 * "Section.Key" code, and later calls re-translate from that stored code, so switching language
 * can be handled by calling TranslateAll. The static helpers translate codes through
 * LanguageManager's current or a given culture, and in the editor they log codes that come back
 * untranslated.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Helpers;
using Assets.Scripts.Framework.Language;
using System;
using Assets.Scripts.Business;

namespace Assets.Scripts.Components
{
    [RequireComponent(typeof(Text))]
    public class LocalizationComponent : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// The original key is kept here because the Text shows the translation after the first
        /// call.
        /// </summary>
        private string _code;
        private Text _text;

        /// <summary>
        /// Despite its name, this flag upper-cases the translated text.
        /// </summary>
        public bool FormatToTitleCase;

        #endregion Fields

        #region Methods
        
        public void Start()
        {
            Translate(false);
        }

        public void Translate(bool erase = true)
        {
            if (_text == null)
            {
                _text = GetComponent<Text>();
            }

            // Passing erase = true takes the Text's current content as a new code, for use after
            // the text has been changed from code.
            if (string.IsNullOrEmpty(_code) | erase)
            {
                _code = _text.text;
            }


            _text.text = TranslateProcess(_code);

            if (FormatToTitleCase)
            {
                _text.text = _text.text.ToUpperInvariant();
            }

        }

        #region Translation

        private static string TranslateProcess(string code, CultureInfo culture = null)
        {
            if (string.IsNullOrEmpty(code))
            {
                return string.Empty;
            }

            string[] split = code.Split('.');
            // Only a code with exactly one dot is treated as a key. Example: "LogInPopup.Failed"
            // is looked up as section "LogInPopup" and key "Failed", while "a.b.c" or plain text
            // is returned unchanged.
            if (split.Length != 2)
            {
                return code;
            }
            else if (culture != null)
            {
                return LanguageManager.Instance.GetDictionary(culture).Translate(split[0], split[1]);
            }
            return LanguageManager.Instance.CurrentLanguageDictionnary.Translate(split[0], split[1]);
        }

        public static string TranslateText(string text, params System.Object[] args)
        {
            // The one-argument call resolves to the CultureInfo overload, so the format arguments
            // are applied to the translated pattern.
            return string.Format(TranslateText(text), args);
        }

        public static string TranslateText(string code, CultureInfo specificCulture = null)
        {
            string translation = TranslateProcess(code, specificCulture);
            CheckTranslation(code, translation);
            return translation;
        }

        private static void CheckTranslation(string code, string result)
        {
            // Runs only in the editor; codes containing "@" are skipped.
            if (ApplicationHelper.IsRunningInEditor && result == code && code.Contains(".") && !code.Contains("@"))
            {
                Debug.LogError("Merci de traduire : " + code);
            }
        }

        public static void TranslateAll(Transform root)
        {
            // Passing true includes inactive children, so hidden panels are translated too.
            LocalizationComponent[] localizations = root.GetComponentsInChildren<LocalizationComponent>(true);

            foreach (LocalizationComponent localization in localizations)
            {
                localization.Translate(false);
            }
        }

        #endregion Translation
        #endregion Methods
    }
}
