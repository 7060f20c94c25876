using System.Globalization;

namespace Assets.Scripts.Framework
{
    /// <summary>
    /// Reads the numbers of the theme layout files the same way whatever the user's culture.
    /// </summary>
    public static class ParseFloat
    {
        /// <summary>
        /// "0.5" and "0,5" both give 0.5; text that is no number throws, as float.Parse does.
        /// </summary>
        public static float Compute(string value)
        {
            return float.Parse(value.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
