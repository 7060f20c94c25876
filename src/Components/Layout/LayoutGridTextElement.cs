/*
 * Sets the font size of a legacy Text and a TextMeshPro component on the same object, whichever
 * are present, to a fraction of one row of the handler's grid, and registers with that handler
 * when enabled so that its layout changes can resize the text.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Layout
{
    public class LayoutGridTextElement : LayoutGridBaseElement
    {
        /// <summary>
        /// Taille relative en fonction de la hauteur disponible.
        /// Boite à concilier avec le CminBox.
        /// </summary>
        public float RelativeHeight;

        /// <summary>
        /// Legacy Text Field.
        /// Don't use anymore. Will be deleted.
        /// Replaced by TMPText.
        /// </summary>
        [Obsolete]
        private Text _text;

        private TextMeshProUGUI _textPro;

        public override void Recalculate()
        {
            if (Handler == null)
            {
                return;
            }

            RectTransform handlerRectTransform =
                Handler.GetComponent<RectTransform>();

            if (handlerRectTransform == null)
            {
                return;
            }

            // Example: a handler 1000 units tall with 20 vertical cells gives rows of 50; a
            // RelativeHeight of 0.5 yields a font size of 25, truncated to an integer.
            float cellSizeY = handlerRectTransform.rect.size.y / Handler.VerticalCells;
            _text = GetComponent<Text>();
            _textPro = GetComponent<TextMeshProUGUI>();

            if (_text != null)
            {
                _text.fontSize = (int) (cellSizeY * RelativeHeight);
            }

            if (_textPro != null)
            {
                _textPro.fontSize = (int) (cellSizeY * RelativeHeight);
            }
        }

        public override void RegisterToHandler()
        {
            if (Handler == null || Handler.RegisteredElements.Contains(this))
            {
                return;
            }
            
            Handler.RegisteredElements.Add(this);
            // Unsubscribing first keeps Recalculate from being attached twice to the event.
            Handler.LayoutChanged -= Recalculate;
            Handler.LayoutChanged += Recalculate;
        }

        public void OnEnable()
        {
            RegisterToHandler();
        }
    }
}
