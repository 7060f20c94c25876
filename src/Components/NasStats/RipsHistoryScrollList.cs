/*
 * Binds the generic scroll list to rip history models for serialized use.
 */
using Assets.Scripts.Components.ScrollList;
namespace Assets.Scripts.Components.NasStats
{
    public class RipsHistoryScrollList : ScrollListComponent<RipsHistoryModel, RipsHistoryComponent>
    {
    }
}
