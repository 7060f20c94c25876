using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Single loading bar that stores progress and applies it as the image fill each frame.
    /// </summary>
    public class LoadingBarComponent : MonoBehaviour
    {
        [SerializeField]
        private Image _loadingBar;
        private long _currentMaxValue;
        private float _loadingFillValue;

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static LoadingBarComponent Instance { get; private set; }

        /// <summary>
        /// On awake
        /// </summary>
        private void Awake()
        {
            // The most recently awoken instance becomes the shared one.
            Instance = this;
            _loadingBar.fillAmount = 0;
        }

        /// <summary>
        /// set loading bar value
        /// </summary>
        /// <param name="currentProgression"></param>
        /// <param name="maxValue"></param>
        public void SetLoadingBarValue(long currentProgression, long maxValue)
        {
            // Calls with a smaller total than the current one are ignored, so a smaller job cannot
            // overwrite the progress of a larger one.
            if(maxValue < _currentMaxValue)
            {
                return;
            }

            _currentMaxValue = maxValue;
            // Fill is the progress fraction, for example 30 of 120 gives 0.25.
            _loadingFillValue = ((float)currentProgression) / maxValue;
            // Once complete, the bar resets to empty and accepts any new total.
            if (_loadingFillValue >= 1)
            {
                _currentMaxValue = 0;
                _loadingFillValue = 0;
            }
        }

        /// <summary>
        /// On each frame refresh the loading bar
        /// </summary>
        private void Update()
        {
            _loadingBar.fillAmount = _loadingFillValue;
        }
    }
}
