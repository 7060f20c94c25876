/*
 * Binds the group or saga layout's widgets to the shared synopsis component each time the layout
 * is enabled. The selected item's title, classification age, rating, seen state, release year and
 * duration are passed by position; every other slot is left null. The menu reference receives only
 * the saga title. ShowcaseMenuComponent enables this layout for the GroupSaga menu code, so the
 * bindings are in place before the synopsis refreshes.
 */
using Assets.Scripts.Components.Synopsis;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Menu.Showcase
{
    public class GroupSynopsisLayoutComponent : MonoBehaviour
    {
        [SerializeField]
        private Text _sagaTitle = null;

        [SerializeField]
        private Text _movieTitle = null;

        [SerializeField]
        private RatingComponent _movieRating = null;

        [SerializeField]
        private SeenStateComponent _movieSeenStatus = null;

        [SerializeField]
        private ClassificationAgeComponent _movieClassificationAge = null;

        [SerializeField]
        private ReleaseYearComponent _movieReleaseYear = null;

        [SerializeField]
        private DurationComponent _movieDuration = null;

        [SerializeField]
        private GlobalSynopsisComponent _synopsisComponent = null;

        public void OnEnable()
        {
            // Arguments are positional, so their order must match the parameter list of
            // SetSelectedItemReference.
            _synopsisComponent.SetSelectedItemReference(
                null,
                _movieTitle,
                null,
                _movieClassificationAge,
                _movieRating,
                _movieSeenStatus,
                _movieReleaseYear,
                _movieDuration,
                null,
                null,
                null,
                null,
                null,
                null,
                null
                );

            _synopsisComponent.SetMenuReference(
                _sagaTitle, 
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
