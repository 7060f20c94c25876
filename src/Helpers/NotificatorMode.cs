namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// Whether NotificatorComponent shows notifications (Normal, the default) or drops them.
    /// </summary>
    public enum NotificatorMode
    {
        Normal,
        Silent
    }
}
