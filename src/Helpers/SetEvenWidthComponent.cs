/*
 * Keeps a rect's minimum width at an even whole number. Start finds or adds a LayoutElement. Each
 * frame, Update takes the larger of the rect's minimum width and its preferred width, rounds it,
 * and writes it, bumped up to the next even value, into that element's minWidth.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Helpers
{
    public class SetEvenWidthComponent : UIBehaviour
    {
        LayoutElement _layoutElement;
        RectTransform _rectTransform;

        protected override void Start()
        {
            _layoutElement = gameObject.GetComponent<LayoutElement>() ?? gameObject.AddComponent<LayoutElement>(); ;
            _rectTransform = gameObject.GetComponent<RectTransform>();

        }

        void Update()
        {
            if (_rectTransform == null || _layoutElement == null)
                return;

            // The component's own LayoutElement reports −1 in the minimum-width query, which
            // LayoutUtility ignores, so the value written earlier does not feed back into the
            // measurement.
            int width = Mathf.RoundToInt(Mathf.Max(
                LayoutUtility.GetLayoutProperty(_rectTransform, e => ReferenceEquals(e, _layoutElement) ? -1 : e.minWidth, 0),
                LayoutUtility.GetLayoutProperty(_rectTransform, e => e.preferredWidth, 0)));
            // Example: a measured width of 101 gives 102; if minWidth is already 102, nothing is
            // written.
            if (width + width % 2 == Mathf.RoundToInt(_layoutElement.minWidth))
                return;
            if (width % 2 == 1)
            {
                _layoutElement.minWidth = width + 1;
            }
            else
            {
                _layoutElement.minWidth = width;
            }

        }
    }
}
