/*
 * Scroll list that binds FolderSelectorInfo items to OutlinedFolderSelectorPopupComponent and
 * inherits all its behaviour.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.ScrollList;
using UnityEngine;

namespace Assets.Scripts.Components.FoldersManager
{
    public class ScrollListFolderSelector : ScrollListComponent<FolderSelectorInfo, OutlinedFolderSelectorPopupComponent>
    {
    }
}
