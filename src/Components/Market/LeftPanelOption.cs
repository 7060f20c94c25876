/*
 * Menu button for one market category. Submitting it highlights its background and text and raises
 * OnChooseCategory with its category. Selecting and deselecting only switch the text color, while
 * the background stays highlighted until Deselect is called from outside. Until SetColor runs, the
 * four stored colors hold the default Color value.
 */
using System;
using Assets.Scripts.Business.Market;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Market
{
    public class LeftPanelOption : Button
    {
        [SerializeField] private MarketCategoryMenuEnum _marketMenuCategory;
        [SerializeField] private Image _back;
        [SerializeField] private Text _text;

        private Color _textOverColor;
        private Color _textNotOverColor;
        private Color _backSelectedColor;
        private Color _backNotSelectedColor;

        #region Events

        public event Action<MarketCategoryMenuEnum> OnChooseCategory;

        #endregion

        public void SetColor(Color textOverColor, Color textNotOverColor, Color backSelectedColor, Color backNotSelectedColor)
        {
            _textOverColor = textOverColor;
            _textNotOverColor = textNotOverColor;
            _backSelectedColor = backSelectedColor;
            _backNotSelectedColor = backNotSelectedColor;
        }
        
        public void SetCategory(MarketCategoryMenuEnum category)
        {
            _marketMenuCategory = category;
        }

        /// <summary>
        /// Submit is what picks a category; mere selection by navigation only changes the text
        /// color.
        /// </summary>
        public override void OnSubmit(BaseEventData eventData)
        {
            base.OnSubmit(eventData);

            _back.color = _backSelectedColor;
            _text.color = _textOverColor;

            // With no listener the null-conditional call is skipped, so submitting then only
            // updates the colors.
            OnChooseCategory?.Invoke(_marketMenuCategory);
        }

        /// <summary>
        /// Only the background is reset here; the text color is left to OnDeselect.
        /// </summary>
        public void Deselect()
        {
            _back.color = _backNotSelectedColor;
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);

            _text.color = _textOverColor;
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);

            _text.color = _textNotOverColor;
        }
        
        #region Setters/Getters

        /// <summary>
        /// Sets in code the three fields the inspector would otherwise supply.
        /// </summary>
        public void SetInspectorData(MarketCategoryMenuEnum category, Image back, Text text)
        {
            _marketMenuCategory = category;
            _back = back;
            _text = text;
        }

        public Image GetBack()
        {
            return _back;
        }

        public Text GetText()
        {
            return _text;
        }

        public MarketCategoryMenuEnum GetCategory()
        {
            return _marketMenuCategory;
        }

        #endregion
    }
}
