/*
 * Shows the item kind for a button type by writing a localization key such as "ItemType.Movie"
 * into a text field, then having the LocalizationComponent on that same text object translate it
 * in place.
 */
using UnityEngine;

namespace Assets.Scripts.Components.Synopsis
{
    /// <summary>
    /// Component used to set a item type
    /// </summary>
    public class ItemTypeComponent : MonoBehaviour
    {
        /// <summary>
        /// The text that display the button type
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Text _value;

        /// <summary>
        /// Set the button type
        /// </summary>
        /// <param name="buttonType">The button type</param>
        public void SetValue(Rvolution.Api.Common.ButtonType buttonType)
        {
            switch (buttonType)
            {
                case Rvolution.Api.Common.ButtonType.Movie:
                    this._value.text = "ItemType.Movie";
                    break;
                case Rvolution.Api.Common.ButtonType.Tvshow:
                    this._value.text = "ItemType.TvShow";
                    break;
                case Rvolution.Api.Common.ButtonType.TvshowSeason:
                    this._value.text = "ItemType.TVShowSeason";
                    break;
                case Rvolution.Api.Common.ButtonType.TvshowEpisode:
                    this._value.text = "ItemType.TVShowEpisode";
                    break;
                case Rvolution.Api.Common.ButtonType.GroupTvShow:
                    this._value.text = "ItemType.CustomGroup";
                    break;
                case Rvolution.Api.Common.ButtonType.Custom:
                    this._value.text = "ItemType.Custom";
                    break;
                // Any other button type clears the text to null, and the translate call below
                // still runs.
                default:
                    this._value.text = null;
                    break;
            }

            // Runs after every branch, so it always works from the key just stored; the text
            // object needs a LocalizationComponent, or GetComponent returns null and this call
            // throws.
            this._value.GetComponent<LocalizationComponent>().Translate(true);
        }
    }
}
