namespace Assets.Scripts.Helpers.BrowsingHelpers
{
    /// <summary>
    /// Browsing failures with a text of their own ("BrowsingError.X"); other codes get the
    /// generic text.
    /// </summary>
    public enum BrowsingError
    {
        Ip
    }
}
