/*
 * Picks a random splash entry for a culture. Without internet it passes null at once. Otherwise it
 * downloads a text list on a worker thread and keeps the lines that start with the two-letter
 * language code and a dash, falling back to "en-" lines. One of those lines, chosen at random,
 * goes to onCompleted.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Components.StatusMessage;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.Business
{
    public class SplashScreenManager
    {
        public static IEnumerator GetRandomUrl(CultureInfo culture, Action<string> onCompleted)
        {
            if (!NoInternetWarnerComponent.Instance.IsInternetActive)
            {
                if (onCompleted != null) onCompleted(null);
                yield break;
            }

            string[] entries = null;
            ThreadedMethod resumeComponent = new ThreadedMethod(() =>
            {
                try
                {
                    // A French culture gives "fr-", which matches lines such as "fr-..." in the
                    // list.
                    string prefix = culture.TwoLetterISOLanguageName.ToLowerInvariant() + "-";

                    var url = "http://cloud.example/splash/entries.txt";
                    var helper = new WebRequestHelper();
                    var data = helper.GetStringUtf8(url, timeout:30000);

                    if (data == null) return;
                    

                    // Splitting on both '\r' and '\n' with RemoveEmptyEntries handles either line
                    // ending and drops blank lines.
                    string[] lines = data.Split(new[] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
                    entries = lines.Where(k => k.StartsWith(prefix)).ToArray();

                    if (entries.Length == 0)
                    {
                        entries = lines.Where(k => k.StartsWith("en-")).ToArray();
                    }
                }
                catch (Exception)
                {
                    entries = null;
                }
            });
            yield return resumeComponent.WaitThreadOver();

            // On a failed download or no matching lines, onCompleted is never called, unlike the
            // offline case.
            if (entries == null || entries.Length == 0)
            {
                yield break;
            }
            
            // The upper bound is exclusive, so the index runs from 0 to Length-1.
            var randomIndex = UnityEngine.Random.Range(0, entries.Length);
            if (onCompleted != null) onCompleted(entries[randomIndex]);
        }
    }
}
