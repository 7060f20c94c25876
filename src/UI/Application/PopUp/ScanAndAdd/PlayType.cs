namespace Assets.Scripts.UI.Application.PopUp.ScanAndAdd
{
    /// <summary>
    /// Which player plays the media; Natif is the device's own.
    /// </summary>
    public enum PlayType
    {
        Natif
    }
}
