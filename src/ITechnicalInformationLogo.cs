/// <summary>
/// A logo supplies a display value and a sprite path, and reports whether it is available.
/// </summary>
public interface ITechnicalInformationLogo
{
    string GetDisplayValue();
    string GetSpritePath();
    bool IsLogoAvailable();
}
