namespace Assets.Scripts.Business
{
    /// <summary>
    /// Setting value (stored by name): whether menu sorts and filters are kept.
    /// </summary>
    public enum SaveMenusSortAndFiltersEnum
    {
        Never,
        UntilClosingApp,
        Always
    }

    /// <summary>
    /// Setting value (stored by name): volume of the soundtracks.
    /// </summary>
    public enum SoundtrackVolumeEnum
    {
        Minimum,
        Low,
        Medium,
        High,
        Maximum
    }

    /// <summary>
    /// Setting value (stored by name): whether the episodes before a seen one are marked seen too.
    /// </summary>
    public enum UpdatePreviousEpisodeEnum
    {
        Ask,
        Always,
        Never
    }

    /// <summary>
    /// Setting value (stored by name): scroll speed.
    /// </summary>
    public enum ScrollSensivityEnum
    {
        Low,
        Medium,
        High
    }

    /// <summary>
    /// Why the server or the cloud did not answer.
    /// </summary>
    public enum TimeoutTypes
    {
        NoInternet,
        ServerDownOrSleeping,
        CloudDown
    }

    /// <summary>
    /// Disc structure of a folder; a structure compares greater than NOT_A_STRUCTURE.
    /// </summary>
    public enum StructureType
    {
        NOT_A_STRUCTURE,
        None,
        DVD,
        BDMV
    }

    /// <summary>
    /// Kind of an entry of the folder selector.
    /// </summary>
    public enum FolderSelectorEntryType
    {
        LocalDrives,
        LocalDisk,
        RvolutionShare,
        Device,
        ManualDevice,
        AddManualDevice,
        SharedFolder,
        NetworkSharedFolder,
        Folder,
        ConfirmFolderToAdd
    }
}
