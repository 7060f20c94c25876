/*
 * Plain data pairing a logo type with its name, sprite and logo component, plus a completion flag
 * that starts false.
 */
using Assets.Scripts.Components.Synopsis;
using UnityEngine;

public class TechnicalInformationLogo
{
    public LogoType Type;
    public TechnicalInformationLogoProperties Properties;
    public bool IsAlreadyDone = false;

    public TechnicalInformationLogo(LogoType type, TechnicalInformationLogoProperties properties)
    {
        Type = type;
        Properties = properties;
    }
}

public class TechnicalInformationLogoProperties
{
    public string Name;
    public Sprite Sprite;
    public LogoComponent LogoComponent;
}
