/*
 * Swaps the outlined dropdown button's sprite to follow its state: selecting or clicking shows the
 * selected sprite, and deselecting shows the unselected one. The handlers are attached in Start,
 * so selection changes before then are not shown.
 */
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Elements
{
    public class OutlinedDropdownButtonComponent : MonoBehaviour
    {
        public CustomButton Button;
        public Text ButtonText;
        public Image ButtonImage;

        public void Start()
        {
            if (Button.onClick == null)
            {
                Button.onClick = new Button.ButtonClickedEvent();
            }

            Button.OnSelected += SelectButton();
            Button.OnDeselected += DeselectButton();
            Button.OnClick += OnClickButton();
        }

        private System.Action<int> OnClickButton()
        {
            return (index) => {
                // Clicking shows the same sprite as selecting, and the text colour is never
                // changed here.
                ButtonImage.sprite = Resources.Load<Sprite>("ContextualViews/PopupWindows/Buttons/Outline/outline-dropdown-button-selected");
            };
        }

        private System.Action SelectButton()
        {
            return () => {
                ButtonImage.sprite = Resources.Load<Sprite>("ContextualViews/PopupWindows/Buttons/Outline/outline-dropdown-button-selected");
            };
        }

        private System.Action DeselectButton()
        {
            return () => {
                ButtonImage.sprite = Resources.Load<Sprite>("ContextualViews/PopupWindows/Buttons/Outline/outline-dropdown-button-unselected");
            };
        }
    }
}
