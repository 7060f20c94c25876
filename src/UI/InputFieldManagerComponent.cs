using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Wraps a SmartInputField. The wrapper is selected while the user navigates, and the field
    /// itself is selected only when entered by submit or click.
    /// </summary>
    public class InputFieldManagerComponent : MonoBehaviour, ISubmitHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        private SmartInputField _smartInputField;
        private ViewComponent _parentView;

        /// <summary>
        /// On awake get reference of components
        /// </summary>
        void Awake()
        {
            _smartInputField = GetComponentInChildren<SmartInputField>();
            _parentView = GetComponentInParent<ViewComponent>();
        }

        /// <summary>
        /// Select the provided object
        /// </summary>
        /// <param name="gameObject"></param>
        private void SelectGameObject(GameObject gameObject)
        {
            _parentView.SelectedElement = gameObject;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// Handle submit event
        /// </summary>
        /// <param name="eventData"></param>
        public void OnSubmit(BaseEventData eventData)
        {
            SelectGameObject(_smartInputField.gameObject);
        }

        /// <summary>
        /// Deselect inputfield to return to navigate the view
        /// </summary>
        public void DeselectInputField()
        {
            // Only keyboard or remote users are moved back to the wrapper. Mouse users keep their
            // current selection.
            if (!NavigationController.Instance.IsMouseEnabled)
            {
                SelectGameObject(gameObject);
            }
        }

        /// <summary>
        /// Select object on pointer enter
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            SelectGameObject(gameObject);
        }

        /// <summary>
        /// Deselect object on pointer exit
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerExit(PointerEventData eventData)
        {
            // With the mouse in use, leaving the control clears the selection.
            if (NavigationController.Instance.IsMouseEnabled)
            {
                SelectGameObject(null);
            }
        }

        /// <summary>
        /// Select object on pointer click
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerClick(PointerEventData eventData)
        {
           SelectGameObject(_smartInputField.gameObject);
        }
    }
}
