/*
 * Names eleven individual tooltips; members take implicit values from 0 upward, so inserting one
 * shifts every later value.
 */
namespace Assets.Scripts.Controllers.ToolTips
{
    public enum Tooltips
    {
        ChooseServer,
        ChooseUser,
        ChooseCollection,
        AddMovieFolder,
        AddTvShowFolder,
        AddOtherOrEscape,
        FolderToggle,
        OptionToggle,
        IdentToggle,
        AccountToggle,
        PageButtonHelper,
    }
}
