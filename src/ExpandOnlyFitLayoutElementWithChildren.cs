/*
 * Grows a sibling LayoutElement's enabled min and preferred sizes to the largest value among its
 * direct RectTransform children. It runs every frame, in edit mode too, and the values only rise,
 * never shrink.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ExpandOnlyFitLayoutElementWithChildren : UIBehaviour
{
    private LayoutElement _layoutElement;

    public bool SetMinWidth;
    public bool SetMinHeight;
    public bool SetPreferedWidth;
    public bool SetPreferedHeight;

    private void Update()
    {
        // Max on an empty child array throws InvalidOperationException, so an object with no children is skipped.
        var children = transform.OfType<RectTransform>().ToArray();
        // The LayoutElement is looked up once and cached; without one, nothing changes this frame
        // and the lookup is retried on the next frame.
        if (_layoutElement == null)
        {
            _layoutElement = GetComponent<LayoutElement>();
            if (_layoutElement == null)
            {
                return;
            }
        }

        if (children.Length == 0)
        {
            return;
        }

        if (SetMinWidth)
        {
            // Keeps the larger of the two values: a current minWidth of 100 and a widest child min
            // of 80 stays 100, while a child at 120 raises it to 120.
            _layoutElement.minWidth = Mathf.Max(children.Max(k => LayoutUtility.GetMinWidth(k)), _layoutElement.minWidth);
        }
        
        if (SetMinHeight)
        {
            _layoutElement.minHeight = Mathf.Max(children.Max(k => LayoutUtility.GetMinHeight(k)), _layoutElement.minHeight);
        }

        if (SetPreferedWidth)
        {
            _layoutElement.preferredWidth = Mathf.Max(children.Max(k => LayoutUtility.GetPreferredWidth(k)), _layoutElement.preferredWidth);
        }

        if (SetPreferedHeight)
        {
            _layoutElement.preferredHeight = Mathf.Max(children.Max(k => LayoutUtility.GetPreferredHeight(k)), _layoutElement.preferredHeight);
        }
    }
}
