/*
 * Declares three folder selection entries: folder, add settings folder, add manual device.
 */
namespace Assets.Scripts.Components
{
    public enum FolderSelectElementType
    {
        Folder,
        AddSettingsFolder,
        AddManualDevice
    }
}
