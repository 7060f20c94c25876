/*
 * Highlight selector for picture results in the picture-setting component's background list.
 */
using Assets.Scripts.Components.SetPicture;
using UnityEngine;
using Rvolution.Api.Common.Results;

namespace Assets.Scripts.Components.Menu.ScrollListSelector
{
    public class SetPictureBackgroundScrollListSelectorComponent : AbstractScrollListSelectorComponent<PictureResult, SetPictureComponent>
    {

    }
}
