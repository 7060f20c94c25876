namespace Assets.Scripts.Business.Results
{
    /// <summary>
    /// Whether a server can be joined by this client.
    /// </summary>
    public enum Compatibility
    {
        Ok,
        NotReachable,
        UpdateServerNeeded,
        UpdateUnityNeeded
    }
}
