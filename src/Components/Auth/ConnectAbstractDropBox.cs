/*
 * Base class for login dropdowns that wrap a DropdownElementComponent on the same GameObject and a
 * MultiActionPopup among its children. Subclasses supply the options through the Fill coroutine.
 * Init checks that the dropdown component exists. When the popup's selection changes,
 * SelectionChanged receives the popup's selected value. BaseUpdate stores the instance whose
 * button animator reports Highlighted in the static LastFocused, which all instances share.
 */
using System;
using System.Collections;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.TaskList;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Auth
{
    public abstract class ConnectAbstractDropBox : MonoBehaviour {
        #region Fields

        public Action<object> SelectionChanged;

        private MultiActionPopup _popup;
        protected DropdownElementComponent _dropDown;

        #endregion

        #region Properties

        /// <summary>
        /// Shared by every dropdown. It holds the one most recently seen highlighted by BaseUpdate
        /// and is never cleared here.
        /// </summary>
        public static ConnectAbstractDropBox LastFocused { get; set; }

        public ConnectComponent ConnectComponent { get; set; }

        public DropdownElementComponent DropDown
        {
            get{
                if(_dropDown == null) {
                    _dropDown =  GetComponent<DropdownElementComponent>();
                }
                return _dropDown;
            }
        }

        public MultiActionPopup Popup
        {
            get
            {
                // The popup is looked up once and cached, so the selection handler is attached
                // only on this first access.
                if (_popup == null)
                {
                    _popup = GetComponentInChildren<MultiActionPopup>();
                    _popup.SelectedValueChanged += _popup_SelectedValueChanged;
                }

                return _popup;
            }
        }

        #endregion

        #region Methods

        public virtual void Init()
        {
            // A DropdownElementComponent is required on the current GameObject
            if (DropDown == null)
            {
               throw new Exception("There is no DropdownElementComponent, cannot proceed");
            }
        }

        /// <summary>
        /// The key argument is ignored. Listeners get the popup's SelectedValue, not its key.
        /// </summary>
        private void _popup_SelectedValueChanged(object key)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(_popup.SelectedValue);
            }

        }

        public abstract IEnumerator Fill();

        protected virtual void ReloadPopup()
        {
            // Rebuilds the popup's options while keeping the current key selected.
            Popup.Reload(Popup.SelectedKey);
        }

        void OnDestroy()
        {
            // Drops all listeners so a destroyed dropdown no longer calls back into its owner.
            SelectionChanged = null;
        }
        #endregion

        public string GetCurrentlySelectedKey()
        {
            return Popup.SelectedKey;
        }

        #region Utilities

        protected void BaseUpdate()
        {
            // Hilite dropdowns
            bool hilited = DropDown.Button.animator != null && DropDown.Button.animator.GetBool("Highlighted");
            // A button without an animator never counts as highlighted.
            if (hilited)
            {
                LastFocused = this;
            }

        }

        public bool IsEmpty()
        {
            // Reads the cached field, not the Popup property, so Popup must already have been
            // accessed once (for example by ReloadPopup or GetCurrentlySelectedKey).
            return _popup.IsEmpty();
        }

        public GameObject SelectableGameObject()
        {
            return Popup.gameObject;
        }

        #endregion
    }
}
