// Stands in for Unity's UI package (com.unity.ugui, UnityEngine.UI): layout groups, LayoutElement,
// AspectRatioFitter, LayoutUtility, CanvasScaler and GraphicRaycaster. No layout pass runs by itself;
// the groups compute when called.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>What LayoutUtility reads from a component.</summary>
    public interface ILayoutElement
    {
        float minWidth { get; }
        float minHeight { get; }
        float preferredWidth { get; }
        float preferredHeight { get; }
        int layoutPriority { get; }
    }

    /// <summary>Overrides the sizes the layout gives an element; -1 means not set.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour, ILayoutElement
    {
        public virtual bool ignoreLayout { get; set; }
        /// <summary>
        /// Setting any of these lays nothing out again here, whereas Unity's setters mark the
        /// layout for a rebuild.
        /// </summary>
        public virtual float minWidth { get; set; } = -1f;
        public virtual float minHeight { get; set; } = -1f;
        public virtual float preferredWidth { get; set; } = -1f;
        public virtual float preferredHeight { get; set; } = -1f;
        public virtual float flexibleWidth { get; set; } = -1f;
        public virtual float flexibleHeight { get; set; } = -1f;

        int ILayoutElement.layoutPriority
        {
            get { return 1; }
        }
    }

    /// <summary>Base of the layout groups: padding, the children to lay out and the totals they need.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement
    {
        private RectOffset _padding = new RectOffset();
        private readonly List<RectTransform> _rectChildren = new List<RectTransform>();
        private Vector2 _totalMinSize;
        private Vector2 _totalPreferredSize;

        public RectOffset padding
        {
            get { return _padding; }
            set { SetProperty(ref _padding, value); }
        }

        protected RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        protected List<RectTransform> rectChildren
        {
            get { return _rectChildren; }
        }

        public virtual float minWidth { get { return _totalMinSize.x; } }
        public virtual float preferredWidth { get { return _totalPreferredSize.x; } }
        public virtual float minHeight { get { return _totalMinSize.y; } }
        public virtual float preferredHeight { get { return _totalPreferredSize.y; } }
        int ILayoutElement.layoutPriority { get { return 0; } }

        /// <summary>Collects the active children that take part in the layout.</summary>
        public virtual void CalculateLayoutInputHorizontal()
        {
            _rectChildren.Clear();
            foreach (Transform child in transform)
            {
                var rect = child as RectTransform;
                if (rect == null || !rect.gameObject.activeInHierarchy)
                {
                    continue;
                }
                LayoutElement element = rect.GetComponent<LayoutElement>();
                if (element == null || !element.enabled || !element.ignoreLayout)
                {
                    _rectChildren.Add(rect);
                }
            }
        }

        public abstract void CalculateLayoutInputVertical();

        public abstract void SetLayoutHorizontal();

        public abstract void SetLayoutVertical();

        /// <summary>
        /// totalFlexible is ignored, so the group reports no flexible size, whereas Unity stores it
        /// as the group's flexible width or height.
        /// </summary>
        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            _totalMinSize[axis] = totalMin;
            _totalPreferredSize[axis] = totalPreferred;
        }

        /// <summary>Where the children start along the axis: children are aligned to the upper left.</summary>
        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            // requiredSpaceWithoutPadding is ignored, whereas Unity weighs it against the group's
            // size and its childAlignment, so children there can be centred or pushed right or
            // down.
            return axis == 0 ? padding.left : padding.top;
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            if (rect == null)
            {
                return;
            }
            rect.anchorMin = rect.anchorMax = new Vector2(0f, 1f);
            Vector2 anchored = rect.anchoredPosition;
            anchored[axis] = axis == 0 ? pos + rect.sizeDelta[axis] * rect.pivot[axis] : -pos - rect.sizeDelta[axis] * (1f - rect.pivot[axis]);
            rect.anchoredPosition = anchored;
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null)
            {
                return;
            }
            Vector2 sizeDelta = rect.sizeDelta;
            sizeDelta[axis] = size;
            rect.sizeDelta = sizeDelta;
            SetChildAlongAxis(rect, axis, pos);
        }

        protected void SetProperty<T>(ref T currentValue, T newValue)
        {
            if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
            {
                return;
            }
            currentValue = newValue;
            SetDirty();
        }

        /// <summary>Lays the children out again now.</summary>
        protected void SetDirty()
        {
            if (!IsActive() || rectTransform == null)
            {
                return;
            }
            // Unity only marks the group for a rebuild later in the frame; here all four passes
            // run at once, each axis's input before its placement.
            CalculateLayoutInputHorizontal();
            SetLayoutHorizontal();
            CalculateLayoutInputVertical();
            SetLayoutVertical();
        }
    }

    /// <summary>Base of the row and column layout groups: the space between children.</summary>
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// This is a plain property, so changing spacing lays nothing out again, whereas Unity's
        /// setter goes through SetProperty and marks the layout dirty.
        /// </summary>
        public float spacing { get; set; }
    }

    /// <summary>Lays its children in a grid of equal cells, a given number per row.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

        public Vector2 spacing { get; set; }

        /// <summary>
        /// This is always taken as the number of columns, whereas in Unity it counts only when the
        /// constraint is FixedColumnCount, and the default there is Flexible. As with cellSize and
        /// spacing, setting it does not relayout, unlike in Unity.
        /// </summary>
        public int constraintCount { get; set; } = 2;

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            float width = padding.horizontal + (cellSize.x + spacing.x) * constraintCount - spacing.x;
            SetLayoutInputForAxis(width, width, -1f, 0);
        }

        public override void CalculateLayoutInputVertical()
        {
            int rows = Mathf.CeilToInt(rectChildren.Count / (float)Mathf.Max(1, constraintCount));
            float height = padding.vertical + (cellSize.y + spacing.y) * rows - spacing.y;
            SetLayoutInputForAxis(height, height, -1f, 1);
        }

        public override void SetLayoutHorizontal()
        {
            for (int i = 0; i < rectChildren.Count; i++)
            {
                SetChildAlongAxis(rectChildren[i], 0, padding.left + (cellSize.x + spacing.x) * (i % Mathf.Max(1, constraintCount)), cellSize.x);
            }
        }

        public override void SetLayoutVertical()
        {
            for (int i = 0; i < rectChildren.Count; i++)
            {
                SetChildAlongAxis(rectChildren[i], 1, padding.top + (cellSize.y + spacing.y) * (i / Mathf.Max(1, constraintCount)), cellSize.y);
            }
        }
    }

    /// <summary>Keeps an aspect ratio setting; no layout pass applies it.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode
        {
            None = 0,
            WidthControlsHeight = 1,
            HeightControlsWidth = 2,
            FitInParent = 3,
            EnvelopeParent = 4
        }

        public AspectMode aspectMode { get; set; }

        public float aspectRatio { get; set; } = 1f;
    }

    /// <summary>Reads the layout sizes of an element from its layout components, the highest priority winning.</summary>
    public static class LayoutUtility
    {
        public static float GetMinWidth(RectTransform rect)
        {
            return GetLayoutProperty(rect, e => e.minWidth, 0f);
        }

        public static float GetMinHeight(RectTransform rect)
        {
            return GetLayoutProperty(rect, e => e.minHeight, 0f);
        }

        public static float GetPreferredWidth(RectTransform rect)
        {
            return Mathf.Max(GetMinWidth(rect), GetLayoutProperty(rect, e => e.preferredWidth, 0f));
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            return Mathf.Max(GetMinHeight(rect), GetLayoutProperty(rect, e => e.preferredHeight, 0f));
        }

        public static float GetLayoutProperty(RectTransform rect, System.Func<ILayoutElement, float> property, float defaultValue)
        {
            if (rect == null)
            {
                // A null rect gives defaultValue here, whereas Unity's returns 0 whatever default
                // is passed.
                return defaultValue;
            }
            float result = defaultValue;
            int priority = int.MinValue;
            foreach (ILayoutElement element in rect.GetComponents<ILayoutElement>())
            {
                if (element is Behaviour behaviour && !behaviour.isActiveAndEnabled)
                {
                    continue;
                }
                float value = property(element);
                if (value < 0f)
                {
                    continue;
                }
                if (element.layoutPriority > priority)
                {
                    priority = element.layoutPriority;
                    result = value;
                }
                else if (element.layoutPriority == priority && value > result)
                {
                    result = value;
                }
            }
            return result;
        }
    }

    /// <summary>Keeps the scaling settings of a canvas.</summary>
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize = 0,
            ScaleWithScreenSize = 1
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0
        }

        public ScaleMode uiScaleMode { get; set; }
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public float referencePixelsPerUnit { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;
    }

    /// <summary>Finds nothing: there is no renderer.</summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
