/*
 * Places a highlighted segment on a timeline to show where a favourite scene lies within its
 * media, in GridElement cells.
 */
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Menu.FavouriteScenes
{
    public class FavouriteScenesTimelineComponent : MonoBehaviour
    {
        [SerializeField] private Layout.GridElement _extractGridElement;

        public void SetData(FavouriteSceneButton button)
        {
            // With no button or no total duration the segment is left as it was.
            if (button == null)
            {
                return;
            }

            if (!button.Duration.HasValue)
            {
                return;
            }

            _extractGridElement.gameObject.SetActive(true);

            float totalDuration = button.Duration.Value;

            int startTimerInSeconds = button.StartTimerInSeconds;

            // Width and start are fractions of the total mapped onto HorizontalCells; for total
            // 7200, a 360 s scene at 3600 and 20 cells, width is 1 cell and position 10.
            float extractElementWidth = ((float)button.DurationInSeconds / totalDuration) * _extractGridElement.HorizontalCells;

            float extractTimerPosition = ((float)startTimerInSeconds / totalDuration) * _extractGridElement.HorizontalCells;

            _extractGridElement.RelativePosition = new Vector2(extractTimerPosition, _extractGridElement.RelativePosition.y);

            _extractGridElement.RelativeSize = new Vector2(extractElementWidth, _extractGridElement.RelativeSize.y);

            _extractGridElement.Recalculate();
        }
    }
}
