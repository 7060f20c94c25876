/*
 * Two conversions: a byte count to a whole-number size label using 1024 steps, and an eight-digit
 * year-month-day string to a DateTime.
 */
using System;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// https://stackoverflow.com/questions/281640/how-do-i-get-a-human-readable-file-size-in-bytes-abbreviation-using-net.
    /// </summary>
    public static class StringConvertHelper
    {
        /// <summary>
        /// Sizes suffixes.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <returns></returns>
        public static string BytesToHumanReadablestring(long bytes)
        {
            // Each step uses integer division, so fractions are dropped, and the limits are
            // inclusive: 1024 gives "1024 B", 1500 gives "1 KB", and 1048576 gives "1024 KB".
            const long ratio = 1024;
            long tb = 0, gb = 0, mb = 0, kb = 0;

            if (bytes <= ratio)
            {
                return bytes + " B";
            }

            kb = bytes / ratio;

            if (kb <= ratio)
            {
                return kb + " KB";
            }

            mb = kb / ratio;

            if (mb <= ratio)
            {
                return mb + " MB";
            }

            gb = mb / ratio;

            if (gb <= ratio)
            {
                return gb + " GB";
            }

            // Anything over 1024 GB is reported in TB, the largest unit, however big the number.
            tb = gb / ratio;
            return tb + " TB";
        }

        /// <summary>
        /// To the datetime, datetime yyyyMMdd
        /// </summary>
        public static DateTime ToDatetime(this string s)
        {
            // Only the length is checked. Characters after the eighth are ignored, non-digits make
            // Convert throw, and an impossible month or day makes the DateTime constructor throw.
            if (s.Length < 8)
                throw new Exception("Can't parse to datetime, fomratshould be YYYYMMDD");

            int year = Convert.ToInt32(s.Substring(0, 4));
            int month = Convert.ToInt32(s.Substring(4, 2));
            int day = Convert.ToInt32(s.Substring(6, 2));
            return new DateTime(year, month, day);
        }
    }
}
