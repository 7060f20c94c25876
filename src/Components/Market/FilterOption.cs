/*
 * A letter-filter button whose label changes colour as the event system selects and deselects it.
 * When submitted, it marks itself as the chosen filter: the text turns bold, grows and takes the
 * selected colour, and OnMarketLetterFilterApplied is raised with its letter. _text must be
 * assigned, in the inspector or through SetInspectorData, and SetColor must be called before any
 * selection event, because every handler writes to the label using the stored colours. The chosen
 * state lasts until OnDeselectFilter is called; nothing in this class clears it when another
 * option is chosen.
 */
using System;
using Assets.Scripts.Business.Market;
using Assets.Scripts.Components.Layout;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Market
{
    public class FilterOption : Button
    {
        #region Private Inspector property

        [SerializeField]
        private Text _text;

        #endregion

        #region Private property

        /// <summary>
        /// These colours stay at default(Color) until SetColor fills them, so a label recoloured
        /// before that call would be set to that default.
        /// </summary>
        private Color _textOverColor;
        private Color _textNotOverColor;
        private Color _textSelectedColor;

        /// <summary>
        /// Set only by OnSelectFilter and cleared only by OnDeselectFilter; hover colours consult
        /// it so a chosen option keeps its selected colour when focus leaves.
        /// </summary>
        private bool _selected;
        private MarketFilterLetterEnum _filter;

        #endregion

        #region public properties

        public event Action<MarketFilterLetterEnum> OnMarketLetterFilterApplied;

        public void SetInspectorData(Text text)
        {
            _text = text;
        }

        public void SetText(string textData)
        {
            _text.text = textData;
        }

        public void SetColor(Color unfocusedColor, Color focusedColor, Color selectedColor)
        {
            _textNotOverColor = unfocusedColor;
            _textOverColor = focusedColor;
            _textSelectedColor = selectedColor;
        }

        public Text GetText()
        {
            return _text;
        }

        public void SetFilter(MarketFilterLetterEnum filter)
        {
            _filter = filter;
        }

        public MarketFilterLetterEnum GetFilter()
        {
            return _filter;
        }

        #endregion

        #region unity events

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            OnOver();
        }

        private void OnOver()
        {
            _text.color = _textOverColor;
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            OnNotOver();
        }

        /// <summary>
        /// When focus leaves a chosen option, it returns to the selected colour rather than the
        /// plain one.
        /// </summary>
        private void OnNotOver()
        {
            if (_selected)
            {
                _text.color = _textSelectedColor;
            }
            else
            {
                _text.color = _textNotOverColor;
            }
        }

        #endregion

        #region EventSystem

        public override void OnSubmit(BaseEventData eventData)
        {
            base.OnSubmit(eventData);
            OnSelectFilter();
        }

        /// <summary>
        /// Pass invokeEvent false to show an option as chosen without notifying listeners, for
        /// example when restoring a filter from state.
        /// </summary>
        public void OnSelectFilter(bool invokeEvent = true)
        {
            _selected = true;
            _text.fontStyle = FontStyle.Bold;
            _text.color = _textSelectedColor;
            // The chosen option's text takes 0.5 of the cell height against 0.3 when not chosen;
            // Recalculate is needed for the layout element to apply the new value.
            _text.GetComponent<LayoutGridTextElement>().RelativeHeight = 0.5f;
            _text.GetComponent<LayoutGridTextElement>().Recalculate();

            if (invokeEvent)
            {
                OnMarketLetterFilterApplied?.Invoke(_filter);
            }
        }

        /// <summary>
        /// Reverses every visual change of OnSelectFilter but raises no event.
        /// </summary>
        public void OnDeselectFilter()
        {
            _selected = false;
            _text.color = _textNotOverColor;
            _text.fontStyle = FontStyle.Normal;
            _text.GetComponent<LayoutGridTextElement>().RelativeHeight = 0.3f;
            _text.GetComponent<LayoutGridTextElement>().Recalculate();
        }

        public bool IsSelected()
        {
            return _selected;
        }

        #endregion
    }
}
