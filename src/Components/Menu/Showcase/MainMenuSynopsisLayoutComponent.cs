/*
 * Binds the main menu's synopsis widgets to the shared synopsis component whenever this layout is
 * enabled. The item type, title, classification age, rating, seen state, release year and duration
 * of the selected item are passed by position, and the remaining slots are null. Unlike the group
 * layout, no menu reference is set. ShowcaseMenuComponent enables this layout only for the main
 * menu.
 */
using Assets.Scripts.Components.Synopsis;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Menu.Showcase
{
    public class MainMenuSynopsisLayoutComponent : MonoBehaviour
    {
        [SerializeField]
        private ItemTypeComponent _itemType = null;

        [SerializeField]
        private Text _selectedItemTitle = null;

        [SerializeField]
        private RatingComponent _selectedItemRating = null;

        [SerializeField]
        private SeenStateComponent _selectedItemSeenStatus = null;

        [SerializeField]
        private ClassificationAgeComponent _selectedItemClassificationAge = null;

        [SerializeField]
        private ReleaseYearComponent _selectedItemReleaseYear = null;

        [SerializeField]
        private DurationComponent _selectedItemDuration = null;

        [SerializeField]
        private GlobalSynopsisComponent _synopsisComponent = null;


        public void OnEnable()
        {
            _synopsisComponent.SetSelectedItemReference(
                _itemType,
                _selectedItemTitle,
               null,
               _selectedItemClassificationAge,
               _selectedItemRating,
               _selectedItemSeenStatus,
               _selectedItemReleaseYear,
               _selectedItemDuration,
               null,
                null,
                null,
                null,
                null,
                null,
                null
                );
        }
    }
}
