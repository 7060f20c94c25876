/*
 * Swaps two choice models in a pooled scroll list, then refreshes each pooled row's moving mode
 * and re-runs the entrance step.
 */
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.ScrollList;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EditableChoicesScrollComponent : ScrollListComponent<EditableChoiceModel, EditableChoicesComponent>
{
    public EditableChoicesComponent Controller;

    public void Swap(int firstIndex, int secondIndex)
    {
        try
        {
            // The finally block still refreshes the rows when the swap throws.
            SwitchModels(firstIndex, secondIndex);
        }
        finally
        {
            UpdateMovingMode();
        }
    }

    public void UpdateMovingMode()
    {
        GetPool().ForEach(k => ((EditableChoiceComponent)k).UpdateMovingMode());

        OnEntrance();
    }
}
