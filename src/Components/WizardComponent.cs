/*
 * Shows a sequence of localized help images, one step per requested enum value, as a coroutine.
 * Each step loads its sprite from a bundle and then waits until Update sees one of that step's
 * buttons pressed while this view is the active view. It then unloads the sprite and moves on. A
 * shared AutoResetEvent carries the press from Update to the coroutine. ForceEnd stops the
 * sequence early, and the object always hides and destroys itself at the end.
 */
using System.Collections;
using System.Threading;

using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class WizardComponent : MonoBehaviour
    {
        public Image Image;
        public Image Background;
        public GameObject MenuButtonPrefab;
        public GameObject LeftRightButtonsPrefab;
        [SerializeField]
        private GameObject _okText;

        /// <summary>
        /// Extra prefab instance used only by the MenuButton step, destroyed when the next step
        /// begins.
        /// </summary>
        private GameObject _subContent;
        private string _enSprite;
        private string _frSprite;
        /// <summary>
        /// Set by Update and consumed by the coroutine's non-blocking check; the auto-reset means
        /// one press advances exactly one step.
        /// </summary>
        private AutoResetEvent _moveNext;
        private string[] _moveNextOn;
        private ViewComponent _viewComponent;

        private bool _forceExit;

        void Start()
        {
            _viewComponent = GetComponent<ViewComponent>();
        }

        public void HideOk()
        {
            _okText.SetActive(false);
        }

        /// <summary>
        /// Listens only while this object's view is the navigation controller's current view and
        /// Show has created the event.
        /// </summary>
        void Update()
        {
            if (_viewComponent == null)
                return;

            if (_viewComponent != NavigationController.Instance.CurrentActiveView)
                return;

            if (_moveNext == null)
                return;

            foreach (string mn in _moveNextOn)
            {
                if (Input.GetButtonDown(mn))
                {
                    _moveNext.Set();
                    break;
                }
            }
        }

        public IEnumerator Show(params WizardEnum[] wizardEnums)
        {
            Configuration configuration = RvolutionBusiness.Instance.Configuration;
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 1f;
            _moveNext = new AutoResetEvent(false);

            Color backgroundColor = new Color(0f, 0f, 0f, 0.6f);
            Color transparentColor = new Color(0f, 0f, 0f, 0f);

            foreach (WizardEnum w in wizardEnums)
            {
                if (_subContent != null)
                {
                    Destroy(_subContent);
                }

                // The default advance buttons are restored on every step because the MenuButton
                // step narrows them to "Options" alone.
                _moveNextOn = new string[] { 
                    "Cancel", 
                    "Submit",
                    "Left", 
                    "Right", 
                    "Up", 
                    "Down" };
                // Each step starts with a 60% black backdrop; the MenuButton step replaces it with
                // full transparency.
                Background.color = backgroundColor;

                // An enum value with no case keeps the sprite paths from the previous step.
                switch (w)
                {
                    case WizardEnum.FavoriteScenes:
                        _enSprite = "ContextualViews/Helpers/scenes-favorites-info-telecommande-en";
                        _frSprite = "ContextualViews/Helpers/scenes-favorites-info-telecommande-fr";
                        break;
                    case WizardEnum.RemoteHDR1:
                    case WizardEnum.RemoteDolbyVision1:
                        _enSprite = "ContextualViews/Helpers/wizzard-telecommande-r_video-touches-FLECHES-en";
                        _frSprite = "ContextualViews/Helpers/wizzard-telecommande-r_video-touches-FLECHES-fr";
                        break;
                    case WizardEnum.RemoteHDR2:
                    case WizardEnum.RemoteDolbyVision2:
                        _enSprite = "ContextualViews/Helpers/wizzard-telecommande-r_video-touches-1-9-et-autres-en";
                        _frSprite = "ContextualViews/Helpers/wizzard-telecommande-r_video-touches-1-9-et-autres-fr";
                        break;
                    case WizardEnum.TokenV4:
                        _enSprite = "ContextualViews/Helpers/token-page-en";
                        _frSprite = "ContextualViews/Helpers/token-page-fr";
                        break;
                    case WizardEnum.MenuButton:
                        Background.color = transparentColor;
                        _enSprite = "ContextualViews/Helpers/wizzard-telecommande-rvolution-menu";
                        _frSprite = "ContextualViews/Helpers/wizzard-telecommande-rvolution-menu";
                        _moveNextOn = new string[] { "Options" };
                        _subContent = Instantiate(MenuButtonPrefab, transform, false);
                        break;
                }

                // Only "fr-FR" selects the French path; the MenuButton step uses the same image
                // for both languages.
                yield return RvolutionBusiness.Instance.GetSpriteFromBundle(configuration.LastCultureUsed == "fr-FR" ? _frSprite : _enSprite, s => Image.sprite = s);

                // WaitOne(0) tests and clears the signal without blocking, so a press made while
                // the sprite was loading still advances this step as soon as it appears.
                while ((_moveNext == null || !_moveNext.WaitOne(0)) && !_forceExit)
                {
                    yield return null;
                }
                // Unloads the step's sprite before the next one is loaded, including when the
                // sequence is being forced to end.
                Resources.UnloadAsset(Image.sprite);

                // ForceEnd skips the remaining steps but still reaches the hide-and-destroy code
                // below.
                if (_forceExit)
                    break;
            }

            canvasGroup.alpha = 0f;
            // Any MenuButton instance was created as a child of this transform, so it is destroyed
            // along with this object.
            Destroy(gameObject);
        }

        /// <summary>
        /// Takes effect at the waiting loop's next frame; if called before Show, the first step's
        /// sprite still loads before the sequence exits.
        /// </summary>
        public void ForceEnd()
        {
            _forceExit = true;
        }
    }
}
