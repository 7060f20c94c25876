/*
 * Shows or hides two logos according to a watermark mode and remembers the mode that was active
 * before the last switch, so callers can return to it with Previous. The most recently started
 * instance is exposed statically, and the trial text starts hidden until the trial flag is
 * applied.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;

using Rvolution;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class WatermarkComponent : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Start, so it is null until the first instance has started.
        /// </summary>
        public static WatermarkComponent Instance;
        [SerializeField]
        private GameObject RvolutionLogo;
        [SerializeField]
        private GameObject RvideoLogo;
        [SerializeField]
        private GameObject _trialText;

        private WatermarkMode _previousWatermarkMode;
        private WatermarkMode _currentWatermarkMode;

        void Start()
        {
            Instance = this;
            _previousWatermarkMode = WatermarkMode.Invisible;
            _currentWatermarkMode = WatermarkMode.Invisible;
            _trialText.SetActive(false);
        }

        /// <summary>
        /// Records the outgoing mode as previous only after a real switch; for example, from
        /// current Complete and previous Invisible, Previous switches to Invisible and stores
        /// Complete, so repeated Previous calls toggle between two modes.
        /// </summary>
        public void SwitchToMode(WatermarkMode mode)
        {
            switch (mode)
            {
                case WatermarkMode.Complete:
                    RvolutionLogo.SetActive(true);
                    RvideoLogo.SetActive(true);
                    break;
                case WatermarkMode.Condensed:
                    RvolutionLogo.SetActive(false);
                    RvideoLogo.SetActive(true);
                    break;
                case WatermarkMode.Invisible:
                    RvolutionLogo.SetActive(false);
                    RvideoLogo.SetActive(false);
                    break;
                case WatermarkMode.Previous:
                    SwitchToMode(_previousWatermarkMode);
                    return;
                // An unrecognised mode changes no logo but is still recorded as current.
                default:
                    break;
            }
            _previousWatermarkMode = _currentWatermarkMode;
            _currentWatermarkMode = mode;
        }

        /// <summary>
        /// Shows the trial text exactly when the business layer reports the current user is in
        /// trial mode.
        /// </summary>
        void CheckIfUserStillTrialMode()
        {
            _trialText.SetActive(RvolutionBusiness.Instance.IsCurrentUserInTrialMode);
        }
    }
}
