using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Synopsis
{
    /// <summary>
    /// Component used to display count of items of a type
    /// </summary>
    public class ItemCountComponent : MonoBehaviour
    {
        /// <summary>
        /// The count message
        /// </summary>
        [SerializeField]
        private Text _countMessage;

        /// <summary>
        /// Set count message
        /// </summary>
        /// <param name="itemType">The item type</param>
        /// <param name="count">The count</param>
        public void SetValue(ItemType itemType, int count)
        {
            // Counts below 2 (0, 1 and negatives) use the singular key "ItemType.X". Any other
            // count appends "s", so 3 movies look up "ItemType.Movies".
            if (count < 2)
            {
                _countMessage.text = string.Format("{0} {1}", count, LocalizationComponent.TranslateText("ItemType." + itemType));
            }
            else
            {
                _countMessage.text = string.Format("{0} {1}", count, LocalizationComponent.TranslateText("ItemType." + itemType + "s"));
            }
        }
    }
}
