/*
 * Each frame, copies the size of the object's first child onto its own RectTransform, along
 * whichever axes the two public flags enable.
 */
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class SizeWrapperComponent : MonoBehaviour
    {
        public bool SetWidth = false;
        public bool SetHeight = false;

        // Use this for initialization
        private void Start()
        {

        }

        // Update is called once per frame
        private void Update()
        {
            // Needs at least one child, and both this object and that child must be
            // RectTransforms; for example, a child 120 units wide makes this rect 120 wide,
            // keeping the current anchors.
            if (this.SetWidth)
            {
                (this.gameObject.transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (this.gameObject.transform.GetChild(0) as RectTransform).rect.width);
            }

            if (this.SetHeight)
            {
                (this.gameObject.transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (this.gameObject.transform.GetChild(0) as RectTransform).rect.height);
            }
        }
    }
}
