/*
 * A Selectable that reacts to the global submit and cancel events from InputsController. It calls
 * enter when submitted while inactive, and calls exit when submitted, cancelled or
 * pointer-released while active. All instances share one static stack, and an active instance
 * answers submit or cancel only when it is on top of that stack. The handlers are attached in
 * Start and detached in OnDestroy.
 */
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;

using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Assets.Scripts.UI
{
    public class SelectablePartComponent : Selectable
    {
        /// <summary>
        /// Shared by every instance and created by the first Start; First() on it reads the top of
        /// the stack.
        /// </summary>
        public static Stack<SelectablePartComponent> ActiveSelectablesParts;

        public GameObject Target;
        public GameObject child;
        public bool isActive;

        // Use this for initialization
        void Start()
        {
            if (ActiveSelectablesParts == null)
            {
                ActiveSelectablesParts = new Stack<SelectablePartComponent>();
            }
            if (Target == null) Target = gameObject;
            InputsController.OnSubmit += OnSubmitPerformed;
            InputsController.OnCancel += OnCancelPerformed;
        }
        protected override void OnDestroy()
        {
            InputsController.OnSubmit -= OnSubmitPerformed;
            InputsController.OnCancel -= OnCancelPerformed;
            base.OnDestroy();
        }
        void OnCancelPerformed()
        {
            if (isActive && this == ActiveSelectablesParts.First())
            {
                exit();
            }
        }
        void OnSubmitPerformed(ViewComponent viewComponentSource)
        {
            var currentSelectedGo = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;

            if (!isActive)
            {
                // A submit only counts when the event system's selected object is this one or
                // child.
                if (currentSelectedGo == this.gameObject || currentSelectedGo == child)
                {
                    enter();
                    // Returning here keeps this submit from also reaching the exit check below.
                    return;
                }
            }

            if (isActive && this == ActiveSelectablesParts.First())
            {
                if (currentSelectedGo == this.gameObject || currentSelectedGo == child)
                {
                    exit();
                }
            }
        }

        public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // A pointer release while active calls exit, without the stack check that submit and
            // cancel use.
            if (isActive)
            {
                exit();
            }
        }

        public void exit()
        {
            
        }
        public void enter()
        {

        }
        public void Refresh()
        {
        }
    }
}
