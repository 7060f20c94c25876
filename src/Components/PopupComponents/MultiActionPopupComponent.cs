/*
 * Holds the scene references for a multi-action popup view and links it to its MultiActionPopup.
 * When the view is destroyed, it forwards the teardown to that popup.
 */
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.PopupComponents
{
    public class MultiActionPopupComponent : MonoBehaviour
    {
        public GameObject MultiActionPopupTabPrefab;
        public GameObject TabContainer;
        public GameObject ButtonContainer;
        public GameObject ActionAndChoiceSeparator;
        public TriggerSelectableComponent OnLeft;
        public TriggerSelectableComponent OnRight;
        public Text Header;
        public RectTransform BodyRect;
        public GameObject PopupValueTemplate;

        public MultiActionPopup Parent;

        /// <summary>
        /// Only the button container is emptied; the tabs under TabContainer are left in place.
        /// </summary>
        public void ClearChilds()
        {
            ButtonContainer.ClearChilds();
        }

        /// <summary>
        /// Unity calls this when the view is destroyed, so Parent must be assigned before then for
        /// the popup to be told.
        /// </summary>
        void OnDestroy()
        {
            Parent.OnDestroy();
        }
    }
}
