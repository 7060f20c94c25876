/*
 * Switches a logo's background between a selected and an unselected sprite as its CustomButton
 * gains or loses selection. A missing sprite hides the background rather than showing an empty
 * image. Deselect applies the unselected look directly, without a selection event.
 */
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Elements
{
    public class OutlinedSimpleLogoComponent : MonoBehaviour
    {
        [SerializeField] private Image _background;
        [SerializeField] private CustomButton _customButton;
        [SerializeField] private Sprite _onSelectedSprite;
        [SerializeField] private Sprite _onUnselectedSprite;
        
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
                _background.sprite = _onSelectedSprite;         
                // Enabled only when a sprite is assigned.
                _background.enabled = _onSelectedSprite != null;
            };
        }

        private System.Action DeselectButton()
        {
            return () => {
                _background.sprite = _onUnselectedSprite;
                _background.enabled = _onUnselectedSprite != null;
            };
        }

        public void OnDestroy()
        {
            _customButton.OnSelected -= SelectButton();
            _customButton.OnDeselected -= DeselectButton();
        }

        public void Deselect()
        {
            _background.sprite = _onUnselectedSprite;
            _background.enabled = _onUnselectedSprite != null;
        }
    }
}
