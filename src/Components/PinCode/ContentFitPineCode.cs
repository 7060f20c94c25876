using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.PageDisplayer;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Components.PinCode
{
    public class ContentFitPineCode : MonoBehaviour
    {
        public GameObject PinButtonsLayout;
        public GameObject TextPlusButtonsLayout;
        private IEnumerator Start()
        {
            yield return null; // leave one frame to let the layout be initialized

            // List the elements of the popup and add up the needed space
            int width = 440; // title + marge
            // A popup narrower than 639 units uses the smaller text allowance of 360.
            float maxWidth = this.gameObject.GetComponent<RectTransform>().rect.width;
            if (maxWidth < 639) // cas du silver
            {
                width = 360;
            }
            // The keypad gets a 3:4 width-to-height ratio but gives way to the text column: with
            // maxWidth 700, pad height 400 and width 440, 300 becomes 260.
            float padWidth = PinButtonsLayout.GetComponent<RectTransform>().rect.height * 3 / 4;
            if (maxWidth - padWidth < width)
            {
                padWidth = maxWidth - width;
            }
            PinButtonsLayout.GetComponent<UnityEngine.UI.LayoutElement>().preferredWidth = padWidth;
            // Both columns add up to exactly the popup width.
            TextPlusButtonsLayout.GetComponent<UnityEngine.UI.LayoutElement>().preferredWidth = maxWidth - padWidth;

        }
    }
}
