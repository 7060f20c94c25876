/*
 * Declares six slide menu states, including in-motion and manipulated-from-open/closed states.
 */
namespace Assets.Scripts.Components.SlideMenu
{
    public enum SlideMenuState
    {
        Closed,
        Closing,
        Open,
        Opening,
        ManipulatedFromClosed,
        ManipulatedFromOpen
    }
}
