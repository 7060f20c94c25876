namespace Assets.Scripts.Components.Popups
{
    /// <summary>
    /// Whether the image picker takes one image or several.
    /// </summary>
    public enum ImagePickerBehaviour
    {
        NormalSelectionMode,
        MultipleSelectionMode
    }
}
