/*
 * Builds a short subtitle-language line from a delimited string. SetValue shows the logo and joins
 * up to five language codes, picked by SelectSubtitlesToDisplay, with " · " in upper case, or
 * hides the logo and empties the text when there is no string. Unless the string starts with
 * "CUSTOM:", the code matching the interface language's two-letter ISO name is moved to the front.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Business;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Synopsis
{
    /// <summary>
    /// Component used to determine what language to display as subtitles
    /// </summary>
    public class SubtitleLanguageComponent : MonoBehaviour
    {
        /// <summary>
        /// Texto of the button
        /// </summary>
        [SerializeField]
        private Text SubtitleText;

        /// <summary>
        /// Logo of the button
        /// </summary>
        [SerializeField]
        private Image SubtitleLogo;

        /// <summary>
        /// Must contains 5 items only
        /// </summary>
        private int _subtitlesCountNeeded = 5;

        /// <summary>
        /// Determine what language to display as subtitles
        /// </summary>
        /// <param name="subtitles">All subtitles</param>
        public void SetValue(string subtitles)
        {
            if (!string.IsNullOrEmpty(subtitles))
            {
                SubtitleLogo.enabled = true;
                // Example: "fr,en,de" with an English interface gives en first, then fr and de,
                // shown as "EN · FR · DE".
                SubtitleText.text = string.Join(" · ", SelectSubtitlesToDisplay(subtitles)).ToUpperInvariant();
            }
            else
            {
                SubtitleLogo.enabled = false;
                SubtitleText.text = "";
            }
        }

        /// <summary>
        /// Return subtitles language to display 
        /// </summary>
        /// <param name="subtitlesValue">All subtitles</param>
        /// <returns>List of subtitles to display</returns>
        private string[] SelectSubtitlesToDisplay(string subtitlesValue)
        {
            // This runs before the null check, and the CultureInfo constructor throws if
            // InterfaceLanguage is not a culture name it accepts.
            string userInterfaceLanguage =
                new CultureInfo(RvolutionBusiness.Instance.Settings.InterfaceLanguage).TwoLetterISOLanguageName
                    .ToLowerInvariant();

            List<string> listSubtitles = new List<string>();

            if (subtitlesValue == null)
            {
                return listSubtitles.ToArray();
            }

            var isCustomSubtitlesList = subtitlesValue.StartsWith("CUSTOM:");
            // The prefix test is case-sensitive and runs before lowercasing; after lowercasing,
            // Distinct merges entries such as "en" and "EN" into one code.
            var allSubtitleLanguages = subtitlesValue.Replace("CUSTOM:", "").ToLowerInvariant().Split(new[]{',', ' ', '/', '\\'}, StringSplitOptions.RemoveEmptyEntries).Distinct().ToArray(); 

            if (isCustomSubtitlesList)
            {
                // Custom lists keep their given order and are only cut to five entries; the
                // interface language is not moved forward.
                listSubtitles.AddRange(allSubtitleLanguages.Distinct().Take(this._subtitlesCountNeeded).ToArray());
            }
            else
            {
                var subtitleInUILanguage = allSubtitleLanguages
                    .FirstOrDefault(k => k == userInterfaceLanguage);
                if (!string.IsNullOrWhiteSpace(subtitleInUILanguage))
                {
                    listSubtitles.Add(subtitleInUILanguage);
                }
                // Take fills only the slots left, four when the interface language was found, so
                // the total never exceeds five.
                listSubtitles.AddRange(allSubtitleLanguages
                    .Where(k => k != userInterfaceLanguage)
                    .Distinct()
                    .Take(this._subtitlesCountNeeded - listSubtitles.Count)
                    .ToArray());
            }
            
            return listSubtitles.ToArray();
        }
    }
}
