/*
 * Extends Button with plain C# events for selection, deselection and a click that carries an
 * index, plus options to submit on select and to select on hover. Callers set the index with
 * SetIndex and raise OnClick through Click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Components;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI
{
    public class CustomButton : Button
    {
        /// <summary>
        /// Nothing in this class raises this except Click, which passes the value from SetIndex (0
        /// until set).
        /// </summary>
        public event Action<int> OnClick;
        public event Action OnSelected;
        public event Action OnDeselected;

        [SerializeField]
        private Text _text;
        [SerializeField]
        private bool _submitOnSelect = false;
        [SerializeField]
        private bool _selectOnHover = false;
        private int _index;

        protected override void Start()
        {
            base.Start();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            if (OnSelected != null)
            {
                OnSelected();
            }
            // With this set, selecting also submits, so a hover also submits when _selectOnHover
            // is on.
            if (_submitOnSelect)
            {
                OnSubmit(eventData);
            }
        }

        /// <summary>
        /// Removes every subscriber at once, not just one.
        /// </summary>
        public void ResetOnSelected()
        {
            OnSelected = null;
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            if (OnDeselected != null)
            {
                OnDeselected();
            }
        }

        public void ResetOnDeselected()
        {
            OnDeselected = null;
        }

        public void ResetOnClick()
        {
            OnClick = null;
        }

        public void SetIndex(int index)
        {
            _index = index;
        }

        public void SetText(string msg)
        {
            // Translates msg before showing it. InitText instead stores msg as given and lets the
            // text's own LocalizationComponent translate it.
            _text.text = LocalizationComponent.TranslateText(msg);
        }

        public void SetFont(Font font)
        {
            _text.font = font;
        }
        public void InitText(string msg)
        {
            _text.text = msg;
            _text.GetComponent<LocalizationComponent>().Translate(true);
        }

        public void Click()
        {
            if (OnClick != null)
            {
                OnClick(_index);
            }
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            if (_selectOnHover)
            {
                Select();
            }
        }
    }
}
