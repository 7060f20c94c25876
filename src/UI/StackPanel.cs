/*
 * Lays children out in a row or column, giving each a share of the panel proportional to its
 * LayoutElement minimum width or height. Both layout input callbacks run the same Refresh, which
 * measures the children, writes the total to the panel's own LayoutElement as a preferred size,
 * and sets each child's anchors. The SetLayout callbacks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    [ExecuteInEditMode]
    public class StackPanel : LayoutGroup
    {
        public enum DirectionEnum { Horizontal, Vertical }

        public DirectionEnum Direction;

        public override void CalculateLayoutInputHorizontal()
        {
            Refresh();
        }

        public override void CalculateLayoutInputVertical()
        {
            Refresh();
        }

        private void Refresh()
        {
            // sizes holds each child's length, and elem holds its running end position along the
            // stack.
            var sizes = new float[transform.childCount];
            var elem = new float[transform.childCount];
            float totalWidth = 0f;

            for (int i = 0; i < transform.childCount; i++)
            {
                var rect = transform.GetChild(i) as RectTransform;
                if (rect != null)
                {
                    var layoutElement = rect.GetComponent<LayoutElement>();
                    if (layoutElement != null && !layoutElement.ignoreLayout)
                    {
                        if (Direction == DirectionEnum.Horizontal)
                        {
                            totalWidth += layoutElement.minWidth;
                            sizes[i] = layoutElement.minWidth;
                        }
                        else
                        {
                            totalWidth += layoutElement.minHeight;
                            sizes[i] = layoutElement.minHeight;
                        }
                        // A child without an active LayoutElement keeps size and end 0, so it is
                        // anchored to a zero-length span at the start edge.
                        elem[i] = totalWidth;
                    }
                }
            }

            Vector3[] corners = new Vector3[4];
            rectTransform.GetLocalCorners(corners);

            if (Direction == DirectionEnum.Horizontal)
            {
                // Requires a LayoutElement on the panel itself; the summed minimums become its
                // preferred length.
                rectTransform.GetComponent<LayoutElement>().preferredWidth = totalWidth;
            }
            else
            {
                rectTransform.GetComponent<LayoutElement>().preferredHeight = totalWidth;
            }

            for (int i = 0; i < transform.childCount; i++)
            {
                var rect = transform.GetChild(i).transform as RectTransform;
                if (rect != null)
                {
                    rect.pivot = new Vector2(0.5f, 0.5f);
                    if (Direction == DirectionEnum.Horizontal)
                    {
                        // Example: widths 50, 30 and 20 give ends 50, 80 and 100, so the second
                        // child spans anchors 0.5 to 0.8.
                        rect.anchorMin = new Vector2((elem[i] - sizes[i]) / totalWidth, 0);
                        rect.anchorMax = new Vector2(elem[i] / totalWidth, 1);
                    }
                    else
                    {
                        // Vertical stacks run from the top, so y fractions are subtracted from 1;
                        // in that example the first child would span 0.5 to 1.
                        rect.anchorMin = new Vector2(0, 1 - elem[i] / totalWidth);
                        rect.anchorMax = new Vector2(1, 1 - (elem[i] - sizes[i]) / totalWidth);
                    }

                    // Zero offsets make each child fill exactly its anchored span.
                    rect.offsetMin = Vector2.zero;
                    rect.offsetMax = Vector2.zero;
                }
            }
        }

        public override void SetLayoutHorizontal()
        {
        }

        public override void SetLayoutVertical()
        {

        }
    }
}
