/*
 * Scroll list of rescrap episode entities for the TV-show rescrap component.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.RescrapView;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListRescrapTvShow : ScrollListComponent<RescrapEpisodeEntity, RescrapTvShowComponent> { }
}
