namespace Assets.Scripts.Components.Auth
{
    /// <summary>
    /// Where a collection stands: offered by the server, to be created, or created.
    /// </summary>
    public enum CollectionInitType
    {
        FromServer,
        ToInit,
        Initialized
    }
}
