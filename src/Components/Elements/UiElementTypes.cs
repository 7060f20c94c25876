namespace Assets.Scripts.Components.Elements
{
    /// <summary>
    /// Kind of a UiElement, which decides the control built for it.
    /// </summary>
    public enum UiElementTypes
    {
        Header,
        Label,
        Button,
        Toggle,
        Dropdown,
        Slider
    }
}
