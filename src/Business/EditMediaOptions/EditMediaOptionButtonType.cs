namespace Assets.Scripts.Business.EditMediaOptions
{
    /// <summary>
    /// Which editor a media option opens in the edit-media view.
    /// </summary>
    public enum EditMediaOptionButtonType
    {
        None,
        InputFieldSingleLine,
        InputFieldMultiLine,
        SynopsisField,
        DateField,
        DurationField,
        NoteField,
        HDRField,
        Choices,
        AdditionnalItems,
        EditableList,
        EditableListWithLanguagePicker,
        EditableListAudioTrackPicker,
        EditableListWithDemoTrailerPicker
    }
}
