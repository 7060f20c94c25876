/*
 * One editable choice row's text, controller and moving flag.
 */
using Assets.Scripts.Components.EditMedia;

public class EditableChoiceModel
{
    public string Text;
    public EditableChoicesComponent ControllerComponent;
    public bool IsMoving;
}
