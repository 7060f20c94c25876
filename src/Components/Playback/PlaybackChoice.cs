namespace Assets.Scripts.Components.Playback
{
    /// <summary>
    /// Ways offered to start a media.
    /// </summary>
    public enum PlaybackChoice
    {
        ResumePlaying,
        PlayFromStart,
        LaunchBlurayMenu
    }
}
