/*
 * One button in the choices popup that shows its highlight image while selected and hides it when
 * deselected. Awake makes sure the click event exists and subscribes the two highlight handlers.
 */
using Assets.Scripts.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.FoldersManager
{
    public class OutlinedChoicesPopupEntryComponent : MonoBehaviour
    {
        public CustomButton Button;
        public Image ButtonImage;

        public void Awake()
        {
            // Guarantees a non-null click event before other code adds listeners.
            if (Button.onClick == null)
            {
                Button.onClick = new Button.ButtonClickedEvent();
            }

            Button.OnSelected += SelectButton();

            Button.OnDeselected += DeselectButton();
        }

        /// <summary>
        /// Each call builds a new delegate; the one subscribed in Awake is never removed.
        /// </summary>
        private Action SelectButton()
        {
            return () =>
            {
                ButtonImage.enabled = true;
            };
        }

        private Action DeselectButton()
        {
            return () =>
            {
                ButtonImage.enabled = false;
            };
        }
    }
}
