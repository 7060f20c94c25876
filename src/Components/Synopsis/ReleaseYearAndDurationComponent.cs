using UnityEngine;

namespace Assets.Scripts.Components.Synopsis
{
    /// <summary>
    /// The year and the running time on one line, with a separator shown only when both are
    /// known; the line is hidden when neither is.
    /// </summary>
    public class ReleaseYearAndDurationComponent : MonoBehaviour
    {
        [SerializeField]
        private ReleaseYearComponent _releaseYear;

        [SerializeField]
        private DurationComponent _duration;

        [SerializeField]
        private GameObject _separator;

        public void SetValues(long? releaseDate, int? runtime)
        {
            var hasYear = releaseDate.HasValue && releaseDate.Value != 0;
            var hasDuration = runtime.HasValue && runtime.Value > 0;

            gameObject.SetActive(hasYear || hasDuration);
            if (_releaseYear != null)
            {
                _releaseYear.SetValue(releaseDate);
            }
            if (_duration != null)
            {
                _duration.SetValue(runtime);
            }
            if (_separator != null)
            {
                _separator.SetActive(hasYear && hasDuration);
            }
        }
    }
}
