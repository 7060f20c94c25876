/*
 * Shows the option's highlight image only while its CustomButton is selected, by enabling it on
 * select and disabling it on deselect; the subscriptions happen in Awake.
 */
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Elements
{
    public class OutlinedEditMediaChoicePopupOptionComponent : MonoBehaviour
    {
        public CustomButton Button;
        public Image ButtonImage;

        public void Awake()
        {
            // Creates onClick if none was assigned.
            if (Button.onClick == null)
            {
                Button.onClick = new Button.ButtonClickedEvent();
            }
            Button.OnSelected += SelectButton();
            Button.OnDeselected += DeselectButton();
        }

        private System.Action SelectButton()
        {
            return () => {
                ButtonImage.enabled = true;
            };
        }

        private System.Action DeselectButton()
        {
            return () => {
                ButtonImage.enabled = false;
            };
        }
    }
}
