// Stands in for Unity's UI package (com.unity.ugui, UnityEngine.UI): ScrollRect. Its normalized
// positions move the content for real; no dragging or inertia runs.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A scrolling view. The content is taken as anchored at the top left of the viewport, as the
    /// scroll lists lay it out.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IEndDragHandler, IScrollHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content { get; set; }

        public bool horizontal { get; set; } = true;

        public bool vertical { get; set; } = true;

        public float scrollSensitivity { get; set; } = 1f;

        public Scrollbar verticalScrollbar { get; set; }

        public Vector2 velocity { get; set; }

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        private RectTransform ViewRect
        {
            get { return transform as RectTransform; }
        }

        private float HiddenLength(int axis)
        {
            return content.rect.size[axis] - ViewRect.rect.size[axis];
        }

        public float horizontalNormalizedPosition
        {
            get
            {
                if (content == null)
                {
                    return 0f;
                }
                float hidden = HiddenLength(0);
                return hidden <= 0f ? (content.anchoredPosition.x < 0f ? 1f : 0f) : -content.anchoredPosition.x / hidden;
            }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get
            {
                if (content == null)
                {
                    return 0f;
                }
                float hidden = HiddenLength(1);
                return hidden <= 0f ? (content.anchoredPosition.y < hidden ? 1f : 0f) : 1f - content.anchoredPosition.y / hidden;
            }
            set { SetNormalizedPosition(value, 1); }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (content == null)
            {
                return;
            }
            float hidden = HiddenLength(axis);
            Vector2 position = content.anchoredPosition;
            float newPosition = axis == 0 ? -value * hidden : (1f - value) * hidden;
            if (Mathf.Abs(position[axis] - newPosition) > 0.01f)
            {
                position[axis] = newPosition;
                content.anchoredPosition = position;
                // Both velocity axes are zeroed and onValueChanged fires at once, whereas Unity
                // zeroes only this axis and raises the event from LateUpdate.
                velocity = Vector2.zero;
                onValueChanged.Invoke(normalizedPosition);
            }
            if (axis == 1 && verticalScrollbar != null)
            {
                verticalScrollbar.value = value;
            }
        }

        protected virtual void LateUpdate()
        {
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        /// <summary>Moves the content by the scroll delta times the sensitivity.</summary>
        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || content == null)
            {
                return;
            }
            Vector2 delta = data.scrollDelta;
            delta.y *= -1f;
            // A disabled axis's delta is just dropped, whereas Unity moves the larger delta onto
            // the one enabled axis, so a vertical wheel still scrolls a horizontal-only view.
            if (!horizontal)
            {
                delta.x = 0f;
            }
            if (!vertical)
            {
                delta.y = 0f;
            }
            // The content is never clamped or pulled back here, so it can pass its edges, whereas
            // Unity clamps or springs it back by movement type.
            content.anchoredPosition = content.anchoredPosition - new Vector2(delta.x, delta.y) * scrollSensitivity * -1f;
            onValueChanged.Invoke(normalizedPosition);
        }
    }
}
