namespace Assets.Scripts.Components.Subtitles
{
    /// <summary>
    /// Icon shown beside a detail of a downloadable subtitle; None shows the text alone.
    /// </summary>
    public enum SubtitleDetailIconEnum
    {
        None,
        Votes,
        Rating,
        Downloads,
        IsHearingImpairedCompliant,
        AI,
        Safe
    }
}
