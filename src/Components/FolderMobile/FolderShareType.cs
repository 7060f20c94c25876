/*
 * Lists six folder share kinds, covering unknown sources, local storage and SMB shares.
 */
namespace Assets.Scripts.Components.FolderMobile
{
    public enum FolderShareType
    {
        UnknowFromGTK,
        UnknowFromUnity,
        LocalStorage,
        LocalStorageToShareFromUnity,
        SmbShare,
        SmbShareViaUnity,
    }
}
