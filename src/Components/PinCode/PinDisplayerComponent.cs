/*
 * Shows the state of one pin indicator. Init stores the active and inactive sprites, and SetState
 * puts one or the other on the toggle image, so Init has to come before SetState.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.PinCode
{
    public class PinDisplayerComponent : MonoBehaviour
    {
        [SerializeField]
        private Image _toggleLogo;
        private Sprite _onActiveSprite;
        private Sprite _onInactiveSprite;

        public void Init(Sprite onActiveSprite, Sprite onInactiveSprite)
        {
            _onActiveSprite = onActiveSprite;
            _onInactiveSprite = onInactiveSprite;
        }

        public void SetState(bool isActive)
        {
            if (isActive)
            {
                _toggleLogo.sprite = _onActiveSprite;
            }
            else
            {
                _toggleLogo.sprite = _onInactiveSprite;
            }
        }
    }
}
