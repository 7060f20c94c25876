/*
 * Shows a current/total page counter in a UI Text and switches its visibility. The counter's
 * markup depends on the active theme's assets package name.
 */
using Assets.Scripts.Business;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.PageDisplayer
{
    public class PageDisplayerComponent : MonoBehaviour
    {
        public Text PageDisplayer;

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// For page 3 of 10, the "Silver" theme gets "3/10". Any other theme gets
        /// "3&lt;color=grey&gt;/10&lt;/color&gt;", which rich text renders with the slash and total
        /// in grey.
        /// </summary>
        public void SetTexts(int curr, int total)
        {
            if (RvolutionBusiness.Instance.ThemeSettings.AssetsPackageName == "Silver")
            {
                this.PageDisplayer.text = string.Format("{0}/{1}", curr, total);
            }
            else
            {
                this.PageDisplayer.text = string.Format("{0}<color=grey>/{1}</color>", curr, total);
            }
        }

        public void SetActive(bool active)
        {
            this.PageDisplayer.gameObject.SetActive(active);
        }
    }
}
