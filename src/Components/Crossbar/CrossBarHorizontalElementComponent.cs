/*
 * Drives one horizontally laid out cross bar button. Init stores a panel index, an icon and a
 * translated label, and a click raises OnClick with that index. SetTransform and SetActive each
 * keep one coroutine at a time that moves and resizes the element or fades it, either over a short
 * duration or at once. Selection shows the label and shrinks the icon, and hovering shows a
 * selector and the label.
 */
using System;
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Crossbar
{
    public class CrossBarHorizontalElementComponent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        #region Fields

        public const float MovementAnimationDuration = 0.2f;
        public const float FadeAnimationDuration = 0.1f;

        /// <summary>
        /// Raised on click with the panel index given to Init.
        /// </summary>
        public event Action<int> OnClick;

        [SerializeField] private GameObject _selector;
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _text;

        private bool _active;
        private int _indexPanel;
        private bool _selected;
        /// <summary>
        /// Handles of the running move and fade coroutines, kept so that a new call can stop the
        /// old one.
        /// </summary>
        private Coroutine _transformCoroutine;
        private Coroutine _activeCoroutine;

        #endregion

        #region Unity methods

        private void Start()
        {
            CheckReferences();
            _canvasGroup.alpha = 0;
            // The button starts hidden and ignores input until SetActive(true) finishes.
            _canvasGroup.interactable = _canvasGroup.blocksRaycasts = false;
            SetSelected(false);
            _selector.SetActive(false);
        }

        #endregion

        #region Init methodes

        private void CheckReferences()
        {
            ComponentHelper.CheckReferences(gameObject, _icon, _text);
        }

        public void Init(int indexPanel, string spriteResource, string text)
        {
            _indexPanel = indexPanel;

            if (!string.IsNullOrEmpty(spriteResource))
            {
                StartCoroutine(SetSprite(spriteResource));
            }

            if (!string.IsNullOrEmpty(text))
            {
                _text.text = LocalizationComponent.TranslateText(text);
            }
        }

        #endregion 

        #region Public methods

        /// <summary>
        /// Set Resl transform
        /// </summary>
        /// <param name="position"> Relative position </param>
        /// <param name="scale"> Relative scale </param>
        public void SetTransform(Vector2 position, Vector2 scale, bool animate = false)
        {
            var rectTransform = GetComponent<RectTransform>();
            if (rectTransform == null)
            {
                return;
            }

            // A new call stops any running transform coroutine, so the latest call decides the
            // final position.
            if (_transformCoroutine != null)
            {
                StopCoroutine(_transformCoroutine);
            }
            _transformCoroutine = StartCoroutine(SetTransformCoroutine(rectTransform, position, scale, animate));
        }

        private IEnumerator SetTransformCoroutine(RectTransform rectTransform, Vector2 position, Vector2 scale, bool animate)
        {
            float timer = 0;
            // An infinite timer skips the loop, so non-animated calls and inactive elements jump
            // straight to the target.
            if (!animate || !_active)
            {
                timer = float.PositiveInfinity;
            }
            // Moves use the world position and treat sizeDelta as the scale; e.g. 0.1 s into a 0.2
            // s move, the element is halfway.
            Vector2 oriPos = transform.position;
            Vector2 oriScale = rectTransform.sizeDelta;

            while (timer < MovementAnimationDuration)
            {
                transform.position = Vector2.Lerp(oriPos, position, timer / MovementAnimationDuration);
                rectTransform.sizeDelta = Vector2.Lerp(oriScale, scale, timer / MovementAnimationDuration);
                timer += Time.deltaTime;
                yield return null;
            }

            // Final values are set after the loop because the last lerp step stops short of the
            // target.
            transform.position = position;
            rectTransform.sizeDelta = scale;
        }

        public void SetSelected(bool value)
        {
            _selected = value;

            // Only selected buttons show their label; the icon is at 0.7 scale when selected and
            // 0.8 otherwise.
            _text.enabled = value;

            _icon.transform.localScale = Vector3.one * (value ? 0.7f : 0.8f);
        }

        #endregion

        #region Active methodes

        public bool IsActive()
        {
            return _active;
        }

        public void SetActive(bool active, bool animate)
        {
            if (active == _active)
            {
                return;
            }

            _active = active;
            // _active is updated before the fade runs, so IsActive reports the new state at once.
            if (_activeCoroutine != null)
            {
                StopCoroutine(_activeCoroutine);
            }
            _activeCoroutine = StartCoroutine(SetActiveCoroutine(active, animate));
        }

        private IEnumerator SetActiveCoroutine(bool active, bool animate)
        {
            float timer = 0;

            if (!animate)
            {
                timer = float.PositiveInfinity;
            }

            while (timer < FadeAnimationDuration)
            {
                // The fade always starts from the opposite full alpha, not from the alpha an
                // interrupted fade left behind.
                _canvasGroup.alpha = Mathf.Lerp(active ? 0 : 1, active ? 1 : 0, timer / FadeAnimationDuration);
                timer += Time.deltaTime;
                yield return null;
            }

            _canvasGroup.alpha = active ? 1 : 0;
            // Input is enabled only when a fade-in finishes and disabled only when a fade-out
            // finishes.
            _canvasGroup.interactable = _canvasGroup.blocksRaycasts = active;
        }

        #endregion

        #region Private methods

        protected IEnumerator SetSprite(string iconName)
        {
            if (string.IsNullOrEmpty(iconName))
            {
                yield break;
            }

            // The icon stays transparent unless the bundle returns a sprite.
            _icon.color = new Color(1, 1, 1, 0);

            Sprite s = null;
            yield return RvolutionBusiness.Instance.GetSpriteFromBundle(iconName, sprite =>
            {
                s = sprite;
            });

            if (s != null)
            {
                _icon.sprite = s;
                _icon.color = new Color(1, 1, 1, 1);
            }

            _icon.preserveAspect = true;
        }

        #endregion

        #region IEventSystemHandler

        public void OnPointerExit(PointerEventData eventData)
        {
            _selector.SetActive(false);
            // Leaving restores label visibility to match the selection state.
            _text.enabled = _selected;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _selector.SetActive(true);
            _text.enabled = true;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick?.Invoke(_indexPanel);
        }

        #endregion
    }
}
