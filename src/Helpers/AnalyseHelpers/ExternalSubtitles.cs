/*
 * Guesses the language of subtitle files that sit beside a video and share its base name, and
 * strips markup from SRT and SUB files in place. Each format scanner (SRT, TTXT, SSA/ASS, SUB)
 * splits its text into words on a shared delimiter set. GetLanguage then scores those words
 * against per-language frequent-word lists loaded once from LanguageManager. The cleaning path
 * rewrites a subtitle only when its text changes, and first moves the original to a numbered
 * backup name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.Language;

namespace Assets.Scripts.Helpers.AnalyseHelpers
{
    static class ExternalSubtitles
    {
        /// <summary>
        /// A new array is built on every read, including once per line inside ScanSub's loop.
        /// </summary>
        static char[] Delimiters
        {
            get
            {
                return new[] { ' ', ',', ';', ':', '.', '?', '!', '/', '\\', '�', '-', '+', '*', '(', ')', '[', ']', '|', '`', '#', '&', '\'', '{','}' };
            }
        }

        private static Dictionary<CultureInfo, string[]> _frequentWords;

        /// <summary>
        /// Built on first use and cached for the rest of the process. Each language's list is
        /// lower-cased and split on semicolons, with empty entries dropped.
        /// </summary>
        static Dictionary<CultureInfo, string[]> FrequentWords
        {
            get
            {
                if (_frequentWords == null)
                {
                    _frequentWords = new Dictionary<CultureInfo, string[]>();
                    foreach (var lang in LanguageManager.Instance.GetLanguages())
                    {
                        string dict = LanguageManager.Instance.GetDictionary(lang).Translate("FrequentWords", "Words");
                        _frequentWords.Add(lang, dict.ToLower().Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries));
                    }
                }

                return _frequentWords;
            }
        }

        /// <summary>
        /// Sidecar files are probed in the order srt, ttxt, ssa, ass, sub, and each can add at most
        /// one two-letter code. A code already found is not added twice, so the result keeps
        /// first-found order. A file that fails to parse is logged and skipped. A path whose
        /// directory name is null gives an empty result.
        /// </summary>
        public static IEnumerable<string> GetExternalSubtitles(string mediaName)
        {
            var res = new List<string>();
            var mediaNameWithoutExtension = PathHelper.GetFileNameWithoutExtension(mediaName);
            var directoryName = Path.GetDirectoryName(mediaName);

            if (directoryName == null)
                return res;

            var subtitlePath = Path.Combine(directoryName, mediaNameWithoutExtension + ".srt");
            if (File.Exists(subtitlePath))
            {
                try
                {
                    var lang = ScanSRT(subtitlePath);
                    if (!string.IsNullOrEmpty(lang) && !res.Any(k => k == lang))
                        res.Add(lang);
                }
                catch
                {
                    Debug.LogError("Unable to parse .SRT");
                }
            }

            subtitlePath = Path.Combine(directoryName, mediaNameWithoutExtension + ".ttxt");
            if (File.Exists(subtitlePath))
            {
                try
                {
                    var lang = ScanTTXT(subtitlePath);
                    if (!string.IsNullOrEmpty(lang) && !res.Any(k => k == lang))
                        res.Add(lang);
                }
                catch
                {
                    Debug.LogError("Unable to parse .TTXT");
                }
            }

            subtitlePath = Path.Combine(directoryName, mediaNameWithoutExtension + ".ssa");
            if (File.Exists(subtitlePath))
            {
                try
                {
                    var lang = ScanAssSsa(subtitlePath);
                    if (!string.IsNullOrEmpty(lang) && !res.Any(k => k == lang))
                        res.Add(lang);
                }
                catch
                {
                    Debug.LogError("Unable to parse .SSA");
                }
            }

            subtitlePath = Path.Combine(directoryName, mediaNameWithoutExtension + ".ass");
            if (File.Exists(subtitlePath))
            {
                try
                {
                    var lang = ScanAssSsa(subtitlePath);
                    if (!string.IsNullOrEmpty(lang) && !res.Any(k => k == lang))
                        res.Add(lang);
                }
                catch
                {
                    Debug.LogError("Unable to parse .ASS");
                }
            }

            subtitlePath = Path.Combine(directoryName, mediaNameWithoutExtension + ".sub");
            if (File.Exists(subtitlePath))
            {
                try
                {
                    var lang = ScanSub(subtitlePath);
                    if (!string.IsNullOrEmpty(lang) && !res.Any(k => k == lang))
                        res.Add(lang);
                }
                catch
                {
                    Debug.LogError("Unable to parse .SUB");
                }
            }



            return res.ToArray();
        }

        static string ScanSub(string subtitlePath)
        {
            var lines = File.ReadAllLines(subtitlePath);
            var words = new List<string>();
            foreach (var line in lines)
            {
                if (string.IsNullOrEmpty(line.Trim())) continue;

                // Only lines starting with a letter or with '{' contribute words; lines starting
                // with anything else are ignored.
                if (char.IsLetter(line[0]))
                {
                    words.AddRange(line.Split(Delimiters, StringSplitOptions.RemoveEmptyEntries));
                }
                else if (line[0] == '{') // comment
                {
                    // Keeps the text after the last '{', e.g. "{1}{25}Hello there" gives "25}Hello
                    // there". Because '}' is a delimiter, that splits into "25", "Hello" and
                    // "there".
                    var subline = line.LastIndexOf('{');
                    var content = line.Substring(subline + 1);
                    words.AddRange(content.Split(Delimiters, StringSplitOptions.RemoveEmptyEntries));
                }
            }

            return GetLanguage(words);
        }

        static string ScanAssSsa(string subtitlePath)
        {
            var lines = File.ReadAllLines(subtitlePath);
            var words = new List<string>();
            foreach (var line in lines)
            {
                // Only Dialogue lines are read, and only the text after their last comma counts.
                // E.g. "Dialogue: 0,0:00:01.00,0:00:03.00,Default,,0,0,0,,Hello there" yields
                // "Hello there".
                if (line.StartsWith("Dialogue:", StringComparison.InvariantCultureIgnoreCase))
                {
                    var sentence = line.Split(new[] { ',' }).LastOrDefault();
                    if (sentence != null)
                        words.AddRange(sentence.Split(Delimiters, StringSplitOptions.RemoveEmptyEntries));
                }
            }

            return GetLanguage(words);
        }

        static string ScanTTXT(string subtitlePath)
        {
            // The whole document is lower-cased before parsing, so names match in lower case. The
            // XPath then collects every attribute named text at any depth.
            var sentences = ((System.Collections.IEnumerable)XElement.Parse(File.ReadAllText(subtitlePath).ToLower()).XPathEvaluate("//@text")).Cast<XAttribute>();

            var words = new List<string>();
            foreach (var sentence in sentences)
            {
                words.AddRange(sentence.Value.Split(Delimiters, StringSplitOptions.RemoveEmptyEntries));
            }
            return GetLanguage(words);
        }

        static string ScanSRT(string subtitlePath)
        {
            // Cue numbers and timestamps also become tokens; they only score when they appear in a
            // frequent-word list.
            var words = File.ReadAllText(subtitlePath).ToLower().Split(Delimiters, StringSplitOptions.RemoveEmptyEntries);
            return GetLanguage(words);
        }

        static string GetLanguage(IEnumerable<string> words)
        {
            var max = 0;
            CultureInfo res = null;
            // Each language's score is the total count of its frequent words, compared with == so
            // case must match. A language replaces the current best only with a strictly higher
            // score, so ties keep the earlier language and all-zero scores return null. E.g. words
            // {"the","cat","the"} against a list holding "the" and "a" score 2.
            foreach (var lang in FrequentWords.Keys.ToArray())
            {
                var count = FrequentWords[lang].Sum(word => words.Count(k => k == word));
                if (count > max)
                {
                    res = lang;
                    max = count;
                }
            }

            return res == null ? null : res.TwoLetterISOLanguageName;
        }

        #region fix srt/sub

        /// <summary>
        /// Derives the .srt and .sub names from the video path and cleans whichever exists, keeping
        /// backups.
        /// </summary>
        public static void CleanVideoSubtitle(string videoContextualPath)
        {
            if (string.IsNullOrEmpty(videoContextualPath))
                return;

            CleanSubtitle(Path.ChangeExtension(videoContextualPath, ".srt"), true);
            CleanSubtitle(Path.ChangeExtension(videoContextualPath, ".sub"), true);
        }

        public static void CleanSubtitle(string filepath, bool makeBackup)
        {
            try
            {
                if (!File.Exists(filepath))
                    return;

                // Reading and writing use the same detected encoding, with UTF-8 passed as the
                // fallback. The first replacement below removes every <...> tag and every {...}
                // block except those holding only digits. E.g. "<b>" and "{\i1}" go, while the
                // frame numbers in "{1}{25}" stay.
                var encoding = FileEncoding.DetectFileEncoding(filepath, Encoding.UTF8);
                string source = File.ReadAllText(filepath, encoding);

                // Helped by http://www.regexlib.com/REDetails.aspx?regexp_id=96
                var regexClean = Regex.Replace(source, @"(\<.*?\>)|(\{(?!\d*\}).*?\})", "", RegexOptions.Multiline);

                //Contruct regex for cleaning the first Liner subtitle
                const string FIRST_SUBTITLE_LINERLE_PATTERN = @"00:00:06,000 --> 00:00:12,074[\r\n]+(.*?[\r\n]*)*?(2[ ]*?[\r\n]+)";
                const string FIRST_SUBTITLE_LINERLE_FIXED = "00:00:06,000 --> 00:00:12,074\r\n\r\n2\r\n";

                // Blanks the text of a cue timed 00:00:06,000 --> 00:00:12,074, up to the line
                // holding cue number 2. What remains is the timing line, an empty line and "2",
                // with CRLF breaks.
                regexClean = Regex.Replace(regexClean, FIRST_SUBTITLE_LINERLE_PATTERN, FIRST_SUBTITLE_LINERLE_FIXED, RegexOptions.Multiline);

                // An unchanged file is neither backed up nor rewritten.
                if (source == regexClean)
                    return; // unchanged.

                if (makeBackup)
                {
                    // Make sure you dont overwrite backups
                    string backupFilename = GetNextFileName(filepath + ".backup");
                    // The original is moved aside before writing, so the backup holds the
                    // untouched bytes.
                    File.Move(filepath, backupFilename);
                }

                File.WriteAllText(filepath, regexClean, encoding);
            }
            catch (Exception ex)
            {
                // Any failure, including a failed move or write, is logged and not rethrown.
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Inserts a counter before the extension until the name is free. E.g. when "a.srt.backup"
        /// exists it gives "a.srt (1).backup", then "a.srt (2).backup".
        /// </summary>
        static string GetNextFileName(string fileName)
        {
            string ext = Path.GetExtension(fileName) ?? "";
            int v = 0;

            while (File.Exists(fileName))
            {
                if (v == 0)
                    fileName = fileName.Replace(ext, " (" + (++v) + ")" + ext);
                else
                    fileName = fileName.Replace(" (" + v + ")" + ext, " (" + (++v) + ")" + ext);
            }
            return fileName;
        }

        #endregion
    }
}
