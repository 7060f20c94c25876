namespace Assets.Scripts.Components.Synopsis
{
    /// <summary>
    /// Kind of a technical information logo.
    /// </summary>
    public enum LogoType
    {
    }
}
