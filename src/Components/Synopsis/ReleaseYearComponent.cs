using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Synopsis
{
    /// <summary>
    /// Shows the year of a release date; hidden when the date is unknown.
    /// </summary>
    public class ReleaseYearComponent : MonoBehaviour
    {
        [SerializeField]
        private Text _year;

        /// <summary>
        /// The date is read as ticks; null or 0 means unknown.
        /// </summary>
        public void SetValue(long? releaseDate)
        {
            var isKnown = releaseDate.HasValue && releaseDate.Value != 0;
            gameObject.SetActive(isKnown);
            if (isKnown && _year != null)
            {
                _year.text = new DateTime(releaseDate.Value).Year.ToString();
            }
        }
    }
}
