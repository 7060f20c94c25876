namespace Assets.Scripts.Components.EditMedia
{
    /// <summary>
    /// Tabs of the edit-media view; Exiting is set while the view closes.
    /// </summary>
    public enum EditMediaTab
    {
        General,
        Technical,
        Exiting
    }

    /// <summary>
    /// Fills an OutlinedEditMediaChoicesPopupComponent with its choices.
    /// </summary>
    public interface IChoiceListProvider
    {
        void Prepare();
    }
}
