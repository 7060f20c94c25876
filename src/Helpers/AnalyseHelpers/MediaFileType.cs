namespace Assets.Scripts.Helpers.AnalyseHelpers
{
    /// <summary>
    /// What a media path holds: a disc image, a disc folder structure or a single file.
    /// </summary>
    public enum MediaFileType
    {
        Unknown,
        StandardSingleFile,
        IsoBluray,
        IsoDvd,
        StructureBluray,
        StructureDvd
    }
}
