/*
 * Selectable card displaying one market item: Show fills its texts and enables the canvas, preview
 * and buy button, and Hide disables those three again without clearing the texts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Market
{
    public class MarketResult : Selectable
    {
        [SerializeField] private Canvas _canvas;
        [SerializeField] private Selectable _preview;
        [SerializeField] private Selectable _buyButton;
        [SerializeField] private Text _title;
        [SerializeField] private Text _description;
        [SerializeField] private Text _rating;
        [SerializeField] private Text _category;
        [SerializeField] private Text _price;
        [SerializeField] private Text _date;
        
        /// <summary>
        /// Affiche le rendu.
        /// </summary>
        public void Show(string title, string description, int rating, string category, int price, string date)
        {
            _title.text = title;
            _description.text = description;
            // The rating is shown out of 100, for example 85 becomes "85/100".
            _rating.text = $"{rating}/100";
            _category.text = category;
            // The price uses rich-text tags for bold, color and size, so the Text component needs
            // rich text enabled for them to render as formatting.
            _price.text = $"<b>Prix : <color=#F7972E><size=50>{price}</size></color></b>";
            _date.text = date;
            
            _canvas.enabled = true;
            _preview.enabled = true;
            _buyButton.enabled = true;
        }

        /// <summary>
        /// Cache le rendu.
        /// </summary>
        public void Hide()
        {
            // Disabling the canvas hides the card, and the texts keep their last values until the
            // next Show.
            _canvas.enabled = false;
            _preview.enabled = false;
            _buyButton.enabled = false;
        }

        /// <summary>
        /// Click sur le bouton acheter.
        /// </summary>
        public void ClickBuyButton()
        {
            
        }

        /// <summary>
        /// Click sur le bouton écouter.
        /// </summary>
        public void ClickPreviewButton()
        {
            
        }
    }
}
