namespace Assets.Scripts.Business
{
    /// <summary>
    /// Kind of a notification. NotificatorComponent shows each one for (int)type seconds.
    /// </summary>
    public enum NotificationType
    {
        Information = 3,
        Warning = 4,
        Error = 5
    }
}
