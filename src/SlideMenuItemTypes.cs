/// <summary>
/// Button is member zero, so it is the default value.
/// </summary>
public enum SlideMenuItemTypes
{
    Button,
    Text
}
