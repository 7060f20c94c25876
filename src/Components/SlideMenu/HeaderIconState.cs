/*
 * Declares three header icon states: none, found and not found.
 */
namespace Assets.Scripts.Components.SlideMenu
{
    public enum HeaderIconState
    {
        None,
        Found,
        NotFound
    }
}
