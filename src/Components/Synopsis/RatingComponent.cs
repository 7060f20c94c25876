using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Synopsis
{
    /// <summary>
    /// Component used to display the rating value with the star logo
    /// </summary>
    public class RatingComponent : MonoBehaviour
    {
        /// <summary>
        /// The text that display the synopsis rating
        /// </summary>
        [SerializeField]
        private Text _value;

        /// <summary>
        /// Set the rating value
        /// </summary>
        /// <param name="rating100">The rating</param>
        public void SetValue(int? rating100)
        {
            // rating100 is on a 0-100 scale and is shown out of ten with one decimal. For example,
            // 73 gives "7.3" and 80 gives "8". A null rating converts to 0. Commas from cultures
            // that use a comma as the decimal separator become dots.
            var tempValue = (Math.Round(Convert.ToDouble(rating100) / 10, 1)).ToString().Replace(",",".");
            if (tempValue.Contains("."))
            {
                this._value.text = tempValue;
                return;
            }
            // Whole values get ".0" appended, so 80 becomes "8.0" and null becomes "0.0".
            this._value.text = tempValue + ".0";
        }
    }
}
