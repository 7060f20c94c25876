/*
 * Binds the TV show layout's widgets to the shared synopsis component each time the layout is
 * enabled. Only the menu reference is set, with all seven slots filled in positional order: title,
 * rating, classification age, seen state, release year, season count and summary.
 * ShowcaseMenuComponent enables this layout for the TVShow code and also skips selection-driven
 * synopsis refreshes for that code.
 */
using Assets.Scripts.Components.Synopsis;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Menu.Showcase
{
    public class TvShowSynopsisLayoutComponent : MonoBehaviour
    {
        [SerializeField]
        private Text _tvShowTitle = null;

        [SerializeField]
        private ClassificationAgeComponent _tvShowClassificationAge = null;

        [SerializeField]
        private RatingComponent _tvShowRating = null;

        [SerializeField]
        private SeenStateComponent _tvShowSeenStatus = null;

        [SerializeField]
        private ReleaseYearComponent _tvShowReleaseYear = null;

        [SerializeField]
        private ItemCountComponent _seasonCount = null;

        [SerializeField]
        private Text _tvShowSummary = null;

        [SerializeField]
        private GlobalSynopsisComponent _synopsisComponent = null;


        public void OnEnable()
        {
            _synopsisComponent.SetMenuReference(
                _tvShowTitle, 
                _tvShowRating, 
                _tvShowClassificationAge,
                _tvShowSeenStatus, 
                _tvShowReleaseYear,
                _seasonCount,
                _tvShowSummary
                );
        }
    }
}
