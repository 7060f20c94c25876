/*
 * Shows a selector image while the tab's CustomButton is selected and lets callers show or hide
 * the tab background. The handlers are attached in Awake.
 */
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Elements
{
    public class OutlinedTabLogoComponent : MonoBehaviour
    {
        [SerializeField] private Image _background;
        [SerializeField] private Image _selector;
        [SerializeField] private Image _logo;
        
        [SerializeField] private CustomButton _customButton;
        
        public void Awake()
        {
            if (_customButton.onClick == null)
            {
                _customButton.onClick = new Button.ButtonClickedEvent();
            }

            _customButton.OnSelected += SelectButton();
            _customButton.OnDeselected += DeselectButton();
        }

        private System.Action SelectButton()
        {
            return () => {
                _selector.enabled = true;
            };
        }

        private System.Action DeselectButton()
        {
            return () => {
                _selector.enabled = false;
            };
        }

        public void ChangeBackgroundStatus(bool status)
        {
            // Needs a CanvasGroup on the background object; true makes it fully opaque and false
            // fully transparent, without disabling the object.
            _background.GetComponent<CanvasGroup>().alpha = status ? 1 : 0;
        }

        public void OnDestroy()
        {
            _customButton.OnSelected -= SelectButton();
            _customButton.OnDeselected -= DeselectButton();
        }
    }
}
