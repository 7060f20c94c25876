namespace Assets.Scripts.UI
{
    /// <summary>
    /// Where StringBuffer cuts a text that is too long.
    /// </summary>
    public enum CutMode
    {
        Begin,
        Middle,
        End,
        Custom
    }
}
