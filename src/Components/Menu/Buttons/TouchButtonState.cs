/*
 * Declares three touch button states: neutral, short press and long press.
 */
namespace Assets.Scripts.Components.Menu.Buttons
{
    public enum TouchButtonState
    {
        Neutral,
        ShortPressed,
        LongPressed
    }
}
