/*
 * Scroll list that binds Folder items to FoldersManagerComponent and inherits all its behaviour.
 */
using Assets.Scripts.Components.ScrollList;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.FoldersManager
{
    public class ScrollListFoldersManager : ScrollListComponent<Folder, FoldersManagerComponent>
    {
    }
}
