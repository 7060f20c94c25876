/*
 * Drives one entry of the cross bar menu. InitItem reads a MenuBarItem, stores its sprite path,
 * label key and type, and wires a click action for that type: toggle, task counter, popup or plain
 * callback. It then shows the icon and the translated text. Each frame, Update advances the fade
 * and grid-movement animations and, for task and scrap-error entries, refreshes a counter label
 * about once a second. SetActive and SetGridData start those animations, and pointer events, also
 * forwarded from a child MouseInteraction, show the selection circle and fire the stored click
 * action.
 */
using System;
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.Models.MenuBar;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Helpers = Assets.Scripts.Helpers;

namespace Assets.Scripts.Components.Crossbar
{
    public class CrossBarElementComponent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        #region Fields

        /// <summary>
        /// Seconds for a grid move and for a fade; UpdateAnimations divides the elapsed time by
        /// these to get the lerp fraction.
        /// </summary>
        public const float MovementAnimationDuration = 0.2f;
        public const float FadeAnimationDuration = 0.1f;

        [SerializeField] private MouseInteraction _interactFromText;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _text;
        [SerializeField] private GameObject _loading;
        [SerializeField] private Image[] _imagesLoading;
        [SerializeField] private Image _backgroundSelectorCircle;
        [SerializeField] private Font _selectedFont;
        [SerializeField] private Font _unselectedFont;

        private string _spriteResource;
        private string _textData;
        private MenuBarItemTypes _elementType;
        /// <summary>
        /// Seconds since the last counter refresh, shared by the task and scrap-error updates; only
        /// the update matching _elementType uses it.
        /// </summary>
        private float _timerUpdateCheck;
        private Popup _popup;
        /// <summary>
        /// Target visibility; _animateActive and _timerActive drive the fade toward it.
        /// </summary>
        private bool _active;
        private bool _animateActive;
        private float _timerActive;
        private bool _animateMovement;
        /// <summary>
        /// Start and end of the current grid move, captured by SetGridData.
        /// </summary>
        private Vector2 _oriPos;
        private Vector2 _oriScale;
        private Vector2 _desPos;
        private Vector2 _desScale;
        private float _timerMovement;
        /// <summary>
        /// Set after the loading images get their own material copies, so the copies are made only
        /// on the first SetLoadingAnimation call.
        /// </summary>
        private bool _loadingMaterialsCopied;
        /// <summary>
        /// Click actions added by the type-specific init methods; OnClick invokes all of them.
        /// </summary>
        private event Action _onClick;

        #endregion
        #region Unity methods

        private void Start()
        {
            CheckReferences();

            // The entry starts hidden, and SetActive makes it visible.
            GetComponent<CanvasGroup>().alpha = 0;
            // Pointer events on the text child are forwarded to this component's handlers with
            // null, since those handlers ignore the event data.
            _interactFromText.OnMouseOver += () => { OnPointerEnter(null); };
            _interactFromText.OnMouseNotOver += () => { OnPointerExit(null); };
            _interactFromText.OnMouseClick += OnClick;
        }

        private void CheckReferences()
        {
            Helpers.ComponentHelper.CheckReferences(gameObject, _icon, _text, _loading, _imagesLoading);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Init item with data
        /// </summary>
        /// <param name="item">Item</param>
        public void InitItem(MenuBarItem item)
        {
            // A null item gets no click action and shows a red warning label in place of the icon
            // and text.
            if (item == null)
            {
                ElementInvalid();
                return;
            }

            _spriteResource = item.LogoResources;
            _textData = item.Label;
            _elementType = item.ItemType;

            // Type-specific wiring runs before Refresh because the toggle init replaces
            // _spriteResource and the sort-button init replaces _textData, both of which Refresh
            // then displays.
            InitElementBasedOnElementType(item);
            Refresh();
        }

        private void ElementInvalid()
        {
            _icon.enabled = false;
            _loading.SetActive(false);
            _text.text = "/!\\ Invalid Element /!\\";
            _text.color = Color.red;
        }

        private void InitElementBasedOnElementType(MenuBarItem item)
        {
            switch (_elementType)
            {
                case MenuBarItemTypes.Toggle:
                    InitElementAsToggle(item);
                    break;
                case MenuBarItemTypes.Tasks:
                    InitElementAsTasks(item);
                    break;
                case MenuBarItemTypes.Popup:
                case MenuBarItemTypes.SortButton:
                case MenuBarItemTypes.ChooseUpdateSourceButton:
                    InitElementAsPopup(item);
                    break;
                // Scrap-error entries and unlisted types only invoke the item's callback;
                // UpdateAsScasErrorButton keeps the scrap-error label current.
                case MenuBarItemTypes.ScrapErrors:
                default:
                    _onClick += item.OnClick;
                    break;
            }
        }

        private void InitElementAsTasks(MenuBarItem item)
        {
            // Task entries show the loading images instead of an icon, stopped until
            // UpdateAsTasksButton finds tasks.
            _icon.enabled = false;
            SetLoadingAnimation(false);
            _loading.SetActive(true);
            _onClick += item.OnClick;
        }

        private void InitElementAsPopup(MenuBarItem item)
        {
            // A Popup component is added for every popup-like type.
            _popup = gameObject.AddComponent<Popup>();

            switch (_elementType)
            {
                case MenuBarItemTypes.SortButton:
                    _popup.LookforTextInChildren = false;
                    // _popup is then pointed at the popup held by the sort component, so GetPopup
                    // and the label follow that shared popup.
                    _popup = RvolutionController.Instance.SortComponent.Popup;
                    // On a new sort choice, applies it, shows the chosen value as the label, and
                    // asks the last opened menu to refresh.
                    _popup.SelectedValueChanged += (key) =>
                    {
                        RvolutionController.Instance.OnSortMethodChanged(key);
                        _textData = _popup.SelectedValue.ToString();
                        Refresh();

                        StartCoroutine(MenuManagerComponent.Instance.LastMenuComponent?.AskToRefreshMenuCoroutine());
                    };

                    _textData = _popup.SelectedValue.ToString();
                    break;

                case MenuBarItemTypes.ChooseUpdateSourceButton:
                    _popup.SelectedValueChanged += (key) =>
                    {
                        UpdateHelper.Instance.SetVersionChannel(key);
                    };

                    // The handler is subscribed before the helper fills the popup.
                    UpdateHelper.Instance.InitChooseChannelSourcePopUp(_popup);
                    break;
            }
        }

        private void InitElementAsToggle(MenuBarItem item)
        {
            // The icon reflects the current toggle state: check when on, check-empty when off.
            _spriteResource = item.IsOn() ? "ContextualViews/icons/128x128/check" : "ContextualViews/icons/128x128/check-empty";

            _onClick += () =>
            {
                // Flips the value, then reads IsOn again so the icon follows the state the item
                // actually holds.
                item.OnToggleValueChange(!item.IsOn());

                _spriteResource = item.IsOn() ? "ContextualViews/icons/128x128/check" : "ContextualViews/icons/128x128/check-empty";
                Refresh();
            };
        }

        private void Update()
        {
            UpdateAnimations();
            UpdateAsTasksButton();
            UpdateAsScasErrorButton();
        }

        #endregion
        #region PrivateMethodes

        private void UpdateAnimations()
        {
            // Mathf.Lerp clamps its fraction, so alpha reaches its target after
            // FadeAnimationDuration (0.1 s) and stays there while the timer keeps counting to 1.
            // For example, 0.05 s into a fade-in gives alpha 0.5.
            if (_animateActive && _timerActive < 1)
            {
                _timerActive += Time.deltaTime;
                if (_active)
                {
                    GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, _timerActive / FadeAnimationDuration);
                }
                else
                {
                    GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1, 0, _timerActive / FadeAnimationDuration);
                }
            }

            // The same clamping holds for grid moves: 0.1 s into a move, position and scale are
            // halfway between origin and destination, and Recalculate applies them to the layout.
            if (_animateMovement && _timerMovement < 1)
            {
                _timerMovement += Time.deltaTime;
                GetComponent<LayoutGridElement>().RelativePosition = Vector2.Lerp(_oriPos, _desPos, _timerMovement / MovementAnimationDuration);
                GetComponent<LayoutGridElement>().RelativeScale = Vector2.Lerp(_oriScale, _desScale, _timerMovement / MovementAnimationDuration);
                GetComponent<LayoutGridElement>().Recalculate();
            }
        }

        private void UpdateAsTasksButton()
        {
            if (_elementType != MenuBarItemTypes.Tasks)
            {
                return;
            }

            // Counts refresh only once more than a second has passed, after which the timer
            // resets.
            _timerUpdateCheck += Time.deltaTime;

            if (_timerUpdateCheck <= 1)
            {
                return;
            }

            // The total is the controller's task count, plus one while an internal scan runs, plus
            // the client tasks. For example, 2 + 1 + 3 = 6 shows the CurrentTasks text with 6 and
            // runs the loading images.
            int total = 0;
            total += RvolutionController.Instance.CurrentState.TaskCount;

            if (RvolutionBusiness.Instance.InternalScan)
            {
                total++;
            }
            total += ClientTasksController.Instance.Count;

            if (total > 0)
            {
                SetLoadingAnimation(true);
                _text.text = string.Format(LocalizationComponent.TranslateText("CrossBar.CurrentTasks"), total);
            }
            else
            {
                SetLoadingAnimation(false);
                _text.text = string.Format(LocalizationComponent.TranslateText("CrossBar.NoTasks"));
            }

            _timerUpdateCheck = 0;
        }

        private void SetLoadingAnimation(bool value)
        {
            foreach (var img in _imagesLoading)
            {
                // Each image gets its own material copy, made once, so setting _Run does not
                // change every image that shares the asset material.
                if (!_loadingMaterialsCopied)
                {
                    img.material = Instantiate(img.material);
                }
                img.material.SetFloat("_Run", value ? 1 : 0);
            }
            _loadingMaterialsCopied = true;
        }

        private void UpdateAsScasErrorButton()
        {
            if (_elementType != MenuBarItemTypes.ScrapErrors)
            {
                return;
            }

            _timerUpdateCheck += Time.deltaTime;

            if (_timerUpdateCheck <= 1)
            {
                return;
            }

            // A positive count fills the MainToScrap.Text format with the number; zero shows
            // MainToScrap.Empty.
            var scasErrors = RvolutionController.Instance.MediaScasErrorManagerComponent.MediaScasErrorCount;

            if (scasErrors > 0)
            {
                _text.text = string.Format(LocalizationComponent.TranslateText("MainToScrap.Text"), scasErrors);
            }
            else
            {
                _text.text = LocalizationComponent.TranslateText("MainToScrap.Empty");
            }

            _timerUpdateCheck = 0;
        }
        #endregion
        #region Public methods

        /// <summary>
        /// Returns the stored label key or value, not the translated text.
        /// </summary>
        public string GetData()
        {
            return _textData;
        }

        public Popup GetPopup()
        {
            return _popup;
        }

        public void OnClick()
        {
            _onClick?.Invoke();
        }

        public bool IsActive()
        {
            return _active;
        }

        public void SetActive(bool active, bool animate)
        {
            // A repeated call with the current state does nothing, so a running fade is not
            // restarted.
            if (_active == active)
            {
                return;
            }

            _active = active;
            _animateActive = animate;

            if (_animateActive)
            {
                _timerActive = 0;
            }
            else
            {
                // Without animation, alpha jumps at once and _animateActive stays false, so
                // UpdateAnimations leaves it alone.
                GetComponent<CanvasGroup>().alpha = active ? 1 : 0;
            }
        }

        /// <summary>
        /// Update Icon and Item text
        /// </summary>
        private void Refresh()
        {
            if (!string.IsNullOrEmpty(_spriteResource))
            {
                // The sprite coroutine runs on the controller rather than on this object, so it
                // keeps running if this object is disabled. That is why SetSprite checks _icon
                // after loading.
                RvolutionController.Instance.StartCoroutine(SetSprite(_spriteResource));
            }

            // _textData is used as a localization key.
            _text.text = LocalizationComponent.TranslateText(_textData);
        }

        /// <summary>
        /// Set Handler
        /// </summary>
        /// <param name="handler"> Handler to use</param>
        public void SetGridHandler(LayoutGridHandler handler)
        {
            LayoutGridElement layoutGridElement = GetComponent<LayoutGridElement>();
            if (layoutGridElement == null)
            {
                return;
            }

            layoutGridElement.Handler = handler;
        }

        /// <summary>
        /// Set Data
        /// </summary>
        /// <param name="position"> Relative position </param>
        /// <param name="scale"> Relative scale </param>
        public void SetGridData(Vector2 position, Vector2 scale, bool animate = false)
        {
            LayoutGridElement layoutGridElement = GetComponent<LayoutGridElement>();
            if (layoutGridElement == null)
            {
                return;
            }

            // Movement is animated only for a visible entry; otherwise the element jumps straight
            // to the destination.
            _animateMovement = animate && _active;
            // The origin is the current layout position, so a new call made mid-move starts from
            // wherever the element is now.
            _oriPos = layoutGridElement.RelativePosition;
            _oriScale = layoutGridElement.RelativeScale;
            _desPos = position;
            _desScale = scale;

            if (_animateMovement)
            {
                _timerMovement = 0;
            }
            else
            {
                layoutGridElement.RelativePosition = _desPos;
                layoutGridElement.RelativeScale = _desScale;
                layoutGridElement.Recalculate();
            }
        }

        public void SetSelected(bool value)
        {
            _backgroundSelectorCircle.enabled = value;

            _text.font = value ? _selectedFont : _unselectedFont;
            // The text layout element is recalculated so it accounts for the new font.
            _text.GetComponent<LayoutGridTextElement>().Recalculate();
        }

        #endregion

        #region Private methods

        protected IEnumerator SetSprite(string iconName)
        {
            // The icon stays transparent while loading and turns opaque only if a sprite is found,
            // so a missing sprite leaves it invisible.
            _icon.color = new Color(1, 1, 1, 0);

            Sprite s = null;
            // GetSpriteFromBundle is yielded on and reports the sprite through the callback.
            yield return RvolutionBusiness.Instance.GetSpriteFromBundle(iconName, sprite =>
            {
                s = sprite;
            });

            if (_icon == null)
            {
                yield break;
            }

            if (s != null)
            {
                _icon.sprite = s;
                _icon.color = new Color(1, 1, 1, 1);
            }

            _icon.preserveAspect = true;
        }

        #endregion

        #region IEventSystemHandler

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hover shows the same selection circle that SetSelected uses.
            _backgroundSelectorCircle.enabled = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _backgroundSelectorCircle.enabled = false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick();
        }

        #endregion
    }
}
