/*
 * Scroll list of search entities whose data context is the rescrap view, matching the rescrap
 * result rows.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.RescrapView;
using Rvolution.Api.Common;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListRescrapResult : ScrollListComponent<SearchEntity, RescrapViewComponent> { }
}
