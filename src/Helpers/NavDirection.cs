namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// Side of a selectable that a navigation link leaves from.
    /// </summary>
    public enum NavDirection
    {
        UP,
        DOWN,
        LEFT,
        RIGHT
    }
}
