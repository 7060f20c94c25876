/*
 * Displays one disc rip slot: title, progress, an info message and a result message. The result
 * string is used twice. It is the suffix of the localization key "RipError." plus the value for
 * the shown text, and it also chooses the status sprite and the text colour.
 */
using Assets.Scripts.Business;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.NasStats
{
    public class NasStatsDiscRipProgress : MonoBehaviour
    {
        [SerializeField]
        private GameObject _statusImage;
        [SerializeField]
        private Text _titleText;
        [SerializeField]
        private Text _progressText;
        [SerializeField]
        private Text _infoText;
        [SerializeField]
        private Text _ripErrorText;
        [SerializeField]
        private Sprite _ripSuccessSprite;
        [SerializeField]
        private Sprite _ripFailedSprite;

        public void SetRipProgress(string title, string progress, string info, string ripError)
        {
            _titleText.text = title;
            _progressText.text = progress;
            _infoText.text = info;
            _ripErrorText.text = string.IsNullOrWhiteSpace(ripError) ? "" : LocalizationComponent.TranslateText("RipError." + ripError);
            
            SetColors(ripError);
        }

        /// <summary>
        /// A blank result hides the status image and leaves the text colour unchanged. "success" in
        /// any case gets the success sprite and green; any other value gets the failure sprite and
        /// red.
        /// </summary>
        private void SetColors(string ripError)
        {
            if (string.IsNullOrWhiteSpace(ripError))
            {
                _statusImage.SetActive(false);
                return;
            }

            if (ripError.ToLowerInvariant() ==  "success")
            {
                _statusImage.GetComponent<Image>().sprite = _ripSuccessSprite;
                _ripErrorText.color = new Color(0.09f, 0.85f, 0);
            }
            else
            {
                _statusImage.GetComponent<Image>().sprite = _ripFailedSprite;
                _ripErrorText.color = Color.red;
            }

            _statusImage.SetActive(true);
        }
    }
}
