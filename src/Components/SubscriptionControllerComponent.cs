/*
 * Runs a subscription check popup and reports its outcome to whoever waits on it. The check button
 * starts a coroutine that locks the canvas group, shows a wait message and waits for the cloud
 * client's callback. A valid subscription destroys the popup with a true result, and any other
 * result code leaves it open with localized disclaimers. The close button destroys it with a false
 * result. WaitForClose polls the flag that OnDestroy sets, then hands the stored result to its
 * callback.
 */
using System.Collections;

using Assets.Scripts.Business;
using Assets.Scripts.UI;

using Rvolution.Api.Common;
using Button = UnityEngine.UI.Button;
using Rvolution.Api.Common.Results;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class SubscriptionControllerComponent : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup _mainCanvasGroup;
        [SerializeField]
        private CustomButton _checkSubscriptionButton;
        [SerializeField]
        private CustomButton _closeButton;
        [SerializeField]
        private Text _errorDisclaimer;
        [SerializeField]
        private Text _waitDisclaimer;
        [SerializeField]
        private Text _contactDisclaimer;
        [SerializeField]
        private GameObject _contactContainer;
        [SerializeField]
        private Image _qrCodeImage;
        [SerializeField]
        private Sprite _qrCodeEnglish;
        [SerializeField]
        private Sprite _qrCodeFrench;

        /// <summary>
        /// Set only in OnDestroy and polled by WaitForClose, while _result holds the value
        /// WaitForClose reports once that happens.
        /// </summary>
        private bool _isDisposed;
        private bool _result;

        private void Start()
        {
            _isDisposed = false;
            if (_checkSubscriptionButton.onClick == null)
            {
                _checkSubscriptionButton.onClick = new Button.ButtonClickedEvent();
            }
            if (_closeButton.onClick == null)
            {
                _closeButton.onClick = new Button.ButtonClickedEvent();
            }

            _checkSubscriptionButton.OnClick += CheckSubscription;
            _closeButton.OnClick += Close;
            // Only the exact culture "fr-FR" selects the French QR code, and any other value, null
            // included, falls back to English.
            _qrCodeImage.sprite = RvolutionBusiness.Instance.Configuration.LastCultureUsed == "fr-FR" ? _qrCodeFrench : _qrCodeEnglish;
        }

        IEnumerator GetSubscriptionStatus()
        {
            _mainCanvasGroup.interactable = false;
            _errorDisclaimer.text = "";
            _waitDisclaimer.text = Components.LocalizationComponent.TranslateText("Messages.PleaseWait");
            _contactDisclaimer.text = "";

            // Stays null if the callback is never invoked, in which case only interactability is
            // restored and the wait message remains.
            GetSubscriptionStatusResult result = null;
            yield return RvolutionCloudClient.GetSubscriptionStatus(k =>
            {
                result = k;
            });

            if (result != null)
            {
                switch (result.ErrorCode)
                {
                    // Destroy is deferred to the end of the frame, so the line that restores
                    // interactability below still runs, and OnDestroy then lets WaitForClose
                    // report true.
                    case ErrorCode.Valid_Subscription:
                        _result = true;
                        Destroy(gameObject);
                        break;
                    case ErrorCode.No_Token:
                    case ErrorCode.No_Valid_Subscription:
                    case ErrorCode.Valid_NoSubscription:
                    case ErrorCode.Received_ExpiredSubscription:
                    // Every non-valid code, named or not, records false and delegates the message
                    // choice to InitDisclaimers.
                    default:
                        _result = false;
                        InitDisclaimers(result.ErrorCode);
                        break;
                }
            }
            _mainCanvasGroup.interactable = true;
        }

        /// <summary>
        /// Builds localization keys by appending the enum name to a prefix, e.g.
        /// No_Valid_Subscription gives "SubscriptionPopup.ErrorDisclaimerNo_Valid_Subscription",
        /// then translates them in place; codes with no case here, such as Valid_NoSubscription,
        /// leave the texts as the caller set them.
        /// </summary>
        public void InitDisclaimers(ErrorCode errorCode)
        {
            switch (errorCode)
            {
                case ErrorCode.Success:
                case ErrorCode.No_Valid_Subscription:
                case ErrorCode.Received_ExpiredSubscription:
                    _errorDisclaimer.text = "SubscriptionPopup.ErrorDisclaimer" + errorCode.ToString();
                    _errorDisclaimer.GetComponent<LocalizationComponent>().Translate(true);

                    _waitDisclaimer.text = "SubscriptionPopup.WaitDisclaimer" + errorCode.ToString();
                    _waitDisclaimer.GetComponent<LocalizationComponent>().Translate(true);

                    // Success has no contact text, so the whole contact block is hidden instead.
                    if (errorCode == ErrorCode.Success)
                    {
                        _contactContainer.SetActive(false);
                    }
                    else
                    {
                        _contactDisclaimer.text = "SubscriptionPopup.ContactDisclaimer" + errorCode.ToString();
                        _contactDisclaimer.GetComponent<LocalizationComponent>().Translate(true);
                    }
                    break;
                // A missing token reuses the expired-subscription messages, including the contact
                // text.
                case ErrorCode.No_Token:
                    _errorDisclaimer.text = "SubscriptionPopup.ErrorDisclaimer" + ErrorCode.Received_ExpiredSubscription.ToString();
                    _errorDisclaimer.GetComponent<LocalizationComponent>().Translate(true);

                    _waitDisclaimer.text = "SubscriptionPopup.WaitDisclaimer" + ErrorCode.Received_ExpiredSubscription.ToString();
                    _waitDisclaimer.GetComponent<LocalizationComponent>().Translate(true);

                    _contactDisclaimer.text = "SubscriptionPopup.ContactDisclaimer" + ErrorCode.Received_ExpiredSubscription.ToString();
                    _contactDisclaimer.GetComponent<LocalizationComponent>().Translate(true);
                    break;
            }
        }

        public void SetVisibility(bool visibility)
        {
            // Changes only opacity, so interactability and raycast blocking are untouched.
            _mainCanvasGroup.alpha = visibility ? 1 : 0;
        }

        private void Close(int position)
        {
            _result = false;
            Destroy(gameObject);
        }

        private void CheckSubscription(int position)
        {
            StartCoroutine(GetSubscriptionStatus());
        }

        private void OnDestroy()
        {
            // Detaches both handlers before marking the popup disposed, so a waiting WaitForClose
            // resumes only after cleanup.
            _checkSubscriptionButton.OnClick -= CheckSubscription;
            _closeButton.OnClick -= Close;
            _isDisposed = true;
        }

        /// <summary>
        /// Yields one frame at a time until destruction, then invokes the callback once with the
        /// stored result; a null callback is allowed.
        /// </summary>
        public IEnumerator WaitForClose(System.Action<bool> result)
        {
            while (!_isDisposed)
            {
                yield return null;
            }

            result?.Invoke(_result);
        }
    }
}
