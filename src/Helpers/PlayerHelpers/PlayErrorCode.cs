namespace Assets.Scripts.Helpers.PlayerHelpers
{
    /// <summary>
    /// Outcome of starting a playback.
    /// </summary>
    public enum PlayErrorCode
    {
        None,
        Failed,
        GenericError
    }
}
