/*
 * One filter tab of the notifications center. It shows or hides its selection marker when the
 * center tells it to, and a click or touch asks the center to switch to this tab's index. The
 * center's PrepareTabs sets both the index and the parent.
 */
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class NotificationsCenterTabComponent : MonoBehaviour, IPointerClickHandler
    {

        private TouchReceiverButton _touchReceiverButton;
		public Text TabText;
		public GameObject TabSelection;
        /// <summary>
        /// The center's CheckFilter reads this to choose which notifications to list.
        /// </summary>
        public TabFilterType TabFilter;
        public NotificationsCenterComponent NotificationsCenterParent;
        private int _index;

        public void Prepare(int index)
        {
            this._index = index;
        }

        public void Select()
        {
            this.TabSelection.SetActive(true);
        }

        public void Deselect()
        {
            this.TabSelection.SetActive(false);
        }

        /// <summary>
        /// Touch path that does the same as OnPointerClick; the center ignores a request for the
        /// tab already selected.
        /// </summary>
        public void SelectFromTouch()
        {
            this.NotificationsCenterParent.TabSelect(this._index);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            this.NotificationsCenterParent.TabSelect(this._index);
        }
    }
}
