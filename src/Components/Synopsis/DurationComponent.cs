using Assets.Scripts.Business;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Synopsis
{
    /// <summary>
    /// Shows a running time as hours and minutes ("1:52"); hidden when it is unknown.
    /// </summary>
    public class DurationComponent : MonoBehaviour
    {
        [SerializeField]
        private Text _duration;

        /// <summary>
        /// The running time is in seconds; null or 0 means unknown.
        /// </summary>
        public void SetValue(int? runtime)
        {
            var isKnown = runtime.HasValue && runtime.Value > 0;
            gameObject.SetActive(isKnown);
            if (isKnown && _duration != null)
            {
                _duration.text = RuntimeToString.FormatForMovie(runtime.Value);
            }
        }
    }
}
