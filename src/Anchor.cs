/*
 * Each late frame, pins this element's anchors to the top-left corner and sizes it to its layout
 * preferred size. It then places the element beside a target RectTransform on the chosen side,
 * offset by Margin.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Anchor : MonoBehaviour
{
    public AnchorType AnchorType;

    public RectTransform Target;
    private RectTransform _rectTransform;
    private LayoutElement _layoutElement;

    public Vector2 Margin;

    private void Start()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    private void Update()
    {
        
    }

    private void LateUpdate()
    {
        _rectTransform.anchorMin = new Vector2(0, 1);
        _rectTransform.anchorMax = new Vector2(0, 1);

        // The size is set before the target check, so it is refreshed even when there is no
        // target; the Left case reads this new width.
        _rectTransform.sizeDelta = new Vector2(LayoutUtility.GetPreferredWidth(_rectTransform), LayoutUtility.GetPreferredHeight(_rectTransform));

        if (Target == null)
        {
            return;
        }

        switch (AnchorType)
        {
            case AnchorType.Left:
                // Subtracts this element's own width: a target x of 100 and a width of 40 give x
                // 60, plus Margin.
                _rectTransform.anchoredPosition = Margin + new Vector2(
                    Target.anchoredPosition.x - _rectTransform.sizeDelta.x, Target.anchoredPosition.y);
                break;
            case AnchorType.Right:
                _rectTransform.anchoredPosition = Margin + new Vector2(
                    Target.anchoredPosition.x + Target.sizeDelta.x, Target.anchoredPosition.y);
                break;
            case AnchorType.Top:
                // Top and Bottom shift by the target's height and Right by its width, never by
                // this element's own size.
                _rectTransform.anchoredPosition = Margin + new Vector2(
                    Target.anchoredPosition.x, Target.anchoredPosition.y + Target.sizeDelta.y);
                break;
            case AnchorType.Bottom:
                _rectTransform.anchoredPosition = Margin + new Vector2(
                    Target.anchoredPosition.x,
                    Target.anchoredPosition.y - Target.sizeDelta.y);
                break;
            default:
                // Reached only for an AnchorType value outside the four handled cases.
                throw new ArgumentOutOfRangeException();
        }
    }
}
