/*
 * Turns a US film or TV rating into an age label such as "13+" and writes it to a single Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Synopsis
{
    public class ClassificationAgeComponent : MonoBehaviour
    {
        [SerializeField]
        private Text _value;

        public void SetValue(string americanCertification)
        {
            _value.text = ConvertAmericanCertification(americanCertification);
        }

        string ConvertAmericanCertification(string americanCertification)
        {
            if (string.IsNullOrWhiteSpace(americanCertification))
            {
                return "NR";
            }
            // Matching is case-insensitive through ToUpperInvariant, so "pg-13" gives "13+" and
            // "tv-ma" gives "17+". Blank input and any unlisted rating both end at "NR".
            switch (americanCertification.ToUpperInvariant())
            {
                case "G":
                case "TV-Y":
                    return "3+";
                case "TV-Y7":
                    return "7+";
                case "PG":
                case "TV-G":
                    return "10+";
                case "PG-13":
                case "TV-PG":
                    return "13+";
                case "TV-14":
                    return "14+";
                case "R":
                    return "16+";
                case "TV-MA":
                    return "17+";
                case "NC-17":
                    return "18+";
            }
            return "NR";
        }
    }
}
