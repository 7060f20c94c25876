/*
 * Turns a duration given in seconds into display text in three different layouts.
 */
using System;
namespace Assets.Scripts.Business
{
    public static class RuntimeToString
    {
        /// <summary>
        /// Produces mm:ss, prefixed with hh: only when the hours part is non-zero: 125 gives 02:05,
        /// and 3725 gives 01:02:05.
        /// </summary>
        public static string Format(int runtime)
        {
            TimeSpan t = TimeSpan.FromSeconds(runtime);
            string answer = t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");

            if (t.Hours > 0)
                answer = t.Hours.ToString("00") + ":" + answer;

            return answer;
        }


        /// <summary>
        /// Hours include whole days and are not padded, and seconds are dropped: 5400 gives 1:30,
        /// and 93600 (one day and two hours) gives 26:00.
        /// </summary>
        public static string FormatForMovie(int runtime)
        {
            TimeSpan t = TimeSpan.FromSeconds(runtime);
            string answer = t.Minutes.ToString("00");

            answer = (t.Hours + (t.Days * 24)).ToString("0") + ":" + answer;
            return answer;
        }

        /// <summary>
        /// Minutes are unpadded and seconds padded; only these two parts are used, so 245 gives
        /// 4:05 and any hours are not shown in the text.
        /// </summary>
        public static string FormatForTracks(int runtime)
        {
            TimeSpan t = TimeSpan.FromSeconds(runtime);
            string answer = t.Seconds.ToString("00");
            answer = t.Minutes.ToString("0") + ":" + answer;
            return answer;
        }

    }
}
