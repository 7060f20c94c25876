/*
 * Slider that shows edge fills at its ends and reports drag start and end through a public flag
 * and two C# events. UpdateBorders runs once in Start and then on every value change.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class ExtendedSliderComponent : Slider, IBeginDragHandler, IEndDragHandler
    {
        [SerializeField]
        private Image _borderBackgroundLeft;
        [SerializeField]
        private Image _borderBackgroundRight;
        [SerializeField]
        private Image _borderFillLeft;
        [SerializeField]
        private Image _borderFillRight;

        public event Action OnBeginDrag;
        public event Action OnEndDrag;

        public bool IsDragged;

        protected override void Start()
        {
            base.onValueChanged.AddListener(UpdateBorders);
            this.UpdateBorders(this.value);
        }

        /// <summary>
        /// The right fill shows only when the value is exactly 1, and the left fill whenever it is
        /// not 0. With a 0 to 1 range, a value of 0.5 shows only the left fill.
        /// </summary>
        private void UpdateBorders(float newValue)
        {
            this._borderFillRight?.gameObject.SetActive(newValue == 1f);
            this._borderFillLeft?.gameObject.SetActive(newValue != 0f);
        }

        /// <summary>
        /// Implemented explicitly because the public events use the same names, OnBeginDrag and
        /// OnEndDrag.
        /// </summary>
        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
        {
            this.IsDragged = true;
            this.OnBeginDrag?.Invoke();
        }

        void IEndDragHandler.OnEndDrag(PointerEventData eventData)
        {
            this.IsDragged = false;
            this.OnEndDrag?.Invoke();
        }
    }
}
