/*
 * A trial-limit notice that shows a QR code chosen by the last culture used and closes when its
 * close button is pressed.
 */
using Assets.Scripts.Business;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Popups
{
    public class TrialLimitPopupComponent : MonoBehaviour
    {

        [SerializeField] private CustomButton _closeButton;
        [SerializeField] private Image _qrCodeImage;
        [SerializeField] private Sprite _qrCodeEnglish;
        [SerializeField] private Sprite _qrCodeFrench;
        void Start()
        {
            if (_closeButton.onClick == null)
            {
                _closeButton.onClick = new Button.ButtonClickedEvent();
            }
            _closeButton.OnClick += Close;

            // Only the exact string "fr-FR" picks the French code; any other culture, such as
            // "fr-CA", gets the English one.
            _qrCodeImage.sprite = RvolutionBusiness.Instance.Configuration.LastCultureUsed == "fr-FR" ? _qrCodeFrench : _qrCodeEnglish;
        }
 
        /// <summary>
        /// The position argument from the button event is ignored.
        /// </summary>
        void Close(int position)
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Removes the Close handler so the button no longer points at this destroyed popup.
        /// </summary>
        void OnDestroy()
        {
            _closeButton.OnClick -= Close;
        }

    }
}
