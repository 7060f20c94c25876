/*
 * Names eleven tooltip sequences; members take implicit values from 0 upward, so inserting one
 * shifts every later value.
 */
namespace Assets.Scripts.Controllers.ToolTips
{
    public enum TooltipSequences
    {
        RemoteHelpers,
        FirstLogin,
        FolderCreation,
        SettingsToggles,
        AddFolderComplete,
        PageButtonSequence,
        HelpMenuButton,
        HelpLeftRightButton,
        NewHomeMenu,
        NewBluRayMenu,
        FavouriteScenes,
    }
}
