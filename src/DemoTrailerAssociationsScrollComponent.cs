/*
 * A scroll list of demo trailer rows that can swap two entries and then redraw each pooled row for
 * the current moving mode.
 */
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.ScrollList;

public class DemoTrailerAssociationsScrollComponent : ScrollListComponent<DemoTrailerAssociationLineModel, DemoTrailerAssociationsComponent>
{
    public DemoTrailerAssociationsComponent Controller;

    public void Swap(int firstIndex, int secondIndex)
    {
        try
        {
            SwitchModels(firstIndex, secondIndex);
        }
        finally
        {
            // Placed in finally so the rows are redrawn even if the swap throws.
            UpdateMovingMode();
        }
    }

    public void UpdateMovingMode()
    {
        GetPool().ForEach(k => ((DemoTrailerAssociationLineComponent)k).UpdateMovingMode());
        OnEntrance();
    }
}
