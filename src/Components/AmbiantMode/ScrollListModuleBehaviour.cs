namespace Assets.Scripts.Components.AmbiantMode
{
    /// <summary>
    /// What a view does to the modules list while it is shown.
    /// </summary>
    public enum ScrollListModuleBehaviour
    {
        Unmodified,
        SetVisible,
        SetInvisible
    }
}
