/*
 * Exposes the text of the search input and whether the user is currently typing in it.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.Components.Search
{
    public class SearchComponent : MonoBehaviour
    {
        public InputField SearchInput;

        #region MonoBehaviour
       
        private void Start()
        {
            // OnSubmit is a static event, so the handler is removed in OnDestroy to stop the event
            // from reaching a destroyed component.
            InputsController.OnSubmit += OnSubmitPerformed;
        }

        private void OnDestroy()
        {
            InputsController.OnSubmit -= OnSubmitPerformed;
        }

		#endregion

		#region Events

		private void OnSubmitPerformed(Components.NavigationHelpers.ViewComponent viewComponentSource)
        {
        }

        #endregion

        /// <summary>
        /// Returns an empty string when no input field is assigned.
        /// </summary>
        public string value
        {
            get
            {
                if (SearchInput != null)
                {
                    return SearchInput.text;
                }
                return "";
            }
        }

        /// <summary>
        /// True only while the input field's GameObject is the EventSystem's current selection; it
        /// needs SearchInput to be assigned.
        /// </summary>
        public bool IsUserTypingOnSearchField()
        {
            return EventSystem.current.currentSelectedGameObject == SearchInput.gameObject;
        }

    }
}
