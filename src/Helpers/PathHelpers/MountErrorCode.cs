namespace Assets.Scripts.Helpers.PathHelpers
{
    /// <summary>
    /// Outcome of mounting a shared folder; the name also makes the "MountErrorCode.X" text key.
    /// </summary>
    public enum MountErrorCode
    {
        Mounted,
        Failed,
        BadCredentials,
        BadHostName,
        BadSharedFolder,
        DriveNotFound,
        UnknownError
    }
}
