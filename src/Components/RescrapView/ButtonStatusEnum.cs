/*
 * Whether a button of the rescrap view is selected.
 */
namespace Assets.Scripts.Components.RescrapView
{
    public enum ButtonStatusEnum
    {
        Unselected,
        Selected
    }
}
