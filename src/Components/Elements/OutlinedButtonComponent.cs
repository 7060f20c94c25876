/*
 * Gives a CustomButton an outlined look by swapping its image sprite and text colour on select,
 * deselect and click, and forwards clicks to a callback set by Init. Awake subscribes the
 * handlers, so the visual states work before Init. A click before Init only changes the look,
 * because OnClick is still null.
 */
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Elements
{
    public class OutlinedButtonComponent : MonoBehaviour
    {
        public CustomButton Button;
        public Text ButtonText;
        public Image ButtonImage;

        private System.Action<int> OnClick;

        public void Awake()
        {
            if (Button.onClick == null)
            {
                Button.onClick = new Button.ButtonClickedEvent();
            }

            Button.OnSelected += SelectButton();
            Button.OnDeselected += DeselectButton();
            Button.OnClick += OnClickButton();
        }

        public void Init(string label, System.Action<int> onClick)
        {
            ButtonText.text = label;
            // The label is set first and then handed to the LocalizationComponent, which must be
            // present on ButtonText.
            ButtonText.GetComponent<LocalizationComponent>().Translate(true);
            OnClick = onClick;
        }

        private System.Action<int> OnClickButton()
        {
            return (index) => {
                // The sprite is loaded from Resources on every event, not cached.
                ButtonImage.sprite = Resources.Load<Sprite>("ContextualViews/PopupWindows/Buttons/Outline/outline-button-clicked");
                ButtonText.color = Color.black;
                // index comes from the CustomButton click event and is passed on unchanged.
                OnClick?.Invoke(index);
            };
        }

        private System.Action SelectButton()
        {
            return () => {
                ButtonImage.sprite = Resources.Load<Sprite>("ContextualViews/PopupWindows/Buttons/Outline/outline-button-selected");
                ButtonText.color = Color.white;
            };
        }

        private System.Action DeselectButton()
        {
            return () => {
                ButtonImage.sprite = Resources.Load<Sprite>("ContextualViews/PopupWindows/Buttons/Outline/outline-button-disabled");
                ButtonText.color = Color.white;
            };
        }
    }
}
