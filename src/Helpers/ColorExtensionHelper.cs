/*
 * Converts Color32 values to and from an eight-digit hex string, two uppercase hex digits per
 * channel in RGBA order.
 */
using System.Globalization;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class ColorExtensionHelper
    {
        public static string ColorToHex(this Color32 color)
        {
            return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2") + color.a.ToString("X2");
        }

        /// <summary>
        /// Needs at least eight hex characters, read in pairs, e.g. "FF000080" gives red with alpha
        /// 128; extra characters are ignored.
        /// </summary>
        public static Color32 HexToColor(string hex)
        {
            byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
            byte a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
            return new Color32(r, g, b, a);
        }
    }
}
