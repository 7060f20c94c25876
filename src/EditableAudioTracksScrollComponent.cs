/*
 * A scroll list of audio track rows. Swap exchanges two models and then, in a finally block so it
 * happens even if the swap throws, redraws each pooled row for the current moving mode.
 */
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.ScrollList;

public class EditableAudioTracksScrollComponent : ScrollListComponent<EditableAudioTrackModel, EditableAudioTracksComponent>
{
    public EditableAudioTracksComponent Controller;

    public void Swap(int firstIndex, int secondIndex)
    {
        try
        {
            SwitchModels(firstIndex, secondIndex);
        }
        finally
        {
            UpdateMovingMode();
        }
    }

    public void UpdateMovingMode()
    {
        GetPool().ForEach(k => ((EditableAudioTrackComponent)k).UpdateMovingMode());
        OnEntrance();
    }
}
