/*
 * Declares four tooltip placements around a target: up, down, left, right.
 */
namespace Assets.Scripts.Components.Tooltip
{
    public enum TooltipPosition
    {
        UP,
        DOWN,
        LEFT,
        RIGHT
    }
}
