/*
 * Detects text containing Hebrew or Arabic characters and rewrites it for left-to-right display by
 * shaping each word with ArabicFixer and reversing the word order. ComputeRTLConversionForFileName
 * applies this to file names, converting only the part before a given extension and appending the
 * extension unchanged.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;

namespace Assets.Scripts.Helpers {
    class RightToLeftLanguageHelper
    {
        public bool IsRightToLeftLanguage(Text text)
        {
            return text != null && IsRightToLeftLanguage(text.text);
        }
        
        /// <summary>
        /// True when any character lies in the Hebrew, Arabic or Arabic presentation-form ranges,
        /// because the pattern only matches strings with none of them; blank input gives false. A
        /// new compiled regex is built on each call.
        /// </summary>
        public bool IsRightToLeftLanguage(string data)
        {
            if (string.IsNullOrWhiteSpace(data)) return false;
            return !new Regex(@"^[^\u0590-\u05FE\u0600-\u06FF\uFE70-\uFEFF]*$",
                RegexOptions.IgnoreCase | RegexOptions.Compiled).IsMatch(data);
        }

        public string ConvertLineRightToLeft(string line)
        {
            if (string.IsNullOrWhiteSpace(line)) return line;
            
            string finalTitle = "";
            // Splits on single spaces only, so repeated spaces give empty words that stay in
            // place; word order "a b c" becomes "c b a" after each word is shaped.
            string[] words = line.Split(' ');
            for (int i = 0; i < words.Length; i++)
            {
                words[i] = ArabicFixer.Fix(words[i], false, false);
            }
            
            System.Array.Reverse(words);
            finalTitle += string.Join(" ", words).Trim();

            return finalTitle.TrimEnd('\n');
        }
        
        /// <summary>
        /// Cuts extension.Length characters off the end of fileName, so "name.mkv" with ".mkv"
        /// converts "name" and appends ".mkv" again.
        /// </summary>
        private string ConvertFileName(string fileName, string extension = null)
        {
            if (string.IsNullOrEmpty(fileName)) return null;
            
            var originalFileName = fileName;
            if (!string.IsNullOrEmpty(extension))
            {
                originalFileName = fileName.Substring(0, fileName.Length - extension.Length);
            }

            originalFileName = ConvertLineRightToLeft(originalFileName) + extension;

            return originalFileName;
        }

        /// <summary>
        /// Returns null for blank input, the line unchanged when it has no right-to-left
        /// characters, and otherwise the converted file name.
        /// </summary>
        public string ComputeRTLConversionForFileName(string line, string extension = null)
        {
            if(string.IsNullOrWhiteSpace(line)) return null;
            if (IsRightToLeftLanguage(line)) {
                return ConvertFileName(line, extension);
            }
            return line;
        }
    }
}
