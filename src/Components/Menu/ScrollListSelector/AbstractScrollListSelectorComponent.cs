/*
 * Moves a highlight over the selected element of a scroll list. Awake caches the rect, hides the
 * highlight through its canvas group alpha and subscribes to the list's OnSelectionChanged;
 * OnDestroy unsubscribes. A null element hides the highlight, otherwise it is placed over the
 * pooled object at that element's index and shown.
 */
using System.Collections;
using Assets.Scripts.Components.ScrollList;
using UnityEngine;

namespace Assets.Scripts.Components.Menu.ScrollListSelector
{
    /// <summary>
    ///     Représente la bordure dorée qui attire l'attetion sur l'élément selectionné.
    /// </summary>
	public abstract class AbstractScrollListSelectorComponent<T, DataContext> : MonoBehaviour
	{
        /// <summary>
        /// Must be assigned before Awake, which subscribes to it without a null check.
        /// </summary>
        public ScrollListComponent<T, DataContext> _scrollList;
		private RectTransform _rectTransform;
        private CanvasGroup _canvasGroup;

        /// <summary>
        /// Fetched on first access and then cached.
        /// </summary>
        public CanvasGroup SelectorCanvasGroup
        {
            get
            {
                if(_canvasGroup == null)
                    _canvasGroup = GetComponent<CanvasGroup>();

                return _canvasGroup;
            }
        }

        #region Unity MonoBehaviour Events

        private void Awake()
        {
        	_rectTransform = GetComponent<RectTransform>();
            SelectorCanvasGroup.alpha = 0;

            _scrollList.OnSelectionChanged += OnSelectionChanged;
        }

        #endregion Unity MonoBehaviour Events

        #region Public Methods
        
        public void OnSelectionChanged(AbstractScrollListElementComponent<T, DataContext> element)
        {
            if(element == null)
            {
                HideSelector();
            }
            else
            {
            		StartCoroutine(SetTargetCoroutine(element.Index));
            }
        }

        public IEnumerator SetTargetCoroutine(int index)
        {
			GameObject target = _scrollList.GetGameObjectFromPoolByIndex(index);
			RectTransform targetRect = target.GetComponent<RectTransform>();
            Transform targetTransform = target.GetComponent<Transform>();
            // Offsets the target's position by half its size: a target at (100, 200) sized (40,
            // 60) gives (120, 170).
            Vector2 topLeftCornerOfTarget = new Vector2(targetTransform.position.x + targetRect.sizeDelta.x / 2, targetTransform.position.y - targetRect.sizeDelta.y / 2);
            // Then offsets back by half the selector size: a selector sized (50, 80) is placed at
            // (95, 210), z set to 0.
            _rectTransform.position = new Vector3(topLeftCornerOfTarget.x - (_rectTransform.sizeDelta.x / 2), topLeftCornerOfTarget.y + (_rectTransform.sizeDelta.y / 2), 0);

            ShowSelector();
			// Placement happens synchronously in the first step; the coroutine ends right away.
			yield break;
        }

        private void ShowSelector()
        {
            // Alpha is only written when it changes.
            if(SelectorCanvasGroup.alpha == 1) return;

            SelectorCanvasGroup.alpha = 1;
        }

        public void HideSelector()
        {
            if(SelectorCanvasGroup.alpha == 0) return;

            SelectorCanvasGroup.alpha = 0;
        }

        #endregion Public Methods

        private void OnDestroy()
        {
            if(_scrollList != null)
                _scrollList.OnSelectionChanged -= OnSelectionChanged;
        }
    }
}
