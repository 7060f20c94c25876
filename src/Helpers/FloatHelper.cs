/*
 * Parses a float with ',' or '.' as the decimal mark by turning commas into dots and parsing
 * en-US, so "3,5" gives 3.5 and "1,000.5" fails.
 */
using System;
using System.Globalization;

namespace Assets.Scripts.Helpers
{
    public static class FloatHelper
    {
        public static bool TryParse(string text, out float result)
        {
            result = 0;

            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            return float.TryParse(
                text.Replace(',', '.'),
                NumberStyles.Float,
                CultureInfo.GetCultureInfo("en-US"),
                out result);
        }
    }
}
