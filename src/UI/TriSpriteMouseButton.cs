/*
 * A Button that also swaps the sprite of a chosen Image on pointer events: the over sprite on
 * enter and release, normal on exit, and selected while pressed. Each override runs Button's own
 * handling first and then sets the sprite, so _imageTarget must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI
{
    public class TriSpriteMouseButton : Button
    {

        [SerializeField]
        private Image _imageTarget;

        [SerializeField]
        private Sprite _normalSprite;

        [SerializeField]
        private Sprite _overSprite;

        [SerializeField]
        private Sprite _selectedSprite;

        protected override void Start()
        {
            base.Start();
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            _imageTarget.sprite = _overSprite;
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            _imageTarget.sprite = _normalSprite;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            _imageTarget.sprite = _selectedSprite;
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            _imageTarget.sprite = _overSprite;
        }
    }
}
