/*
 * Highlight selector for picture results in the picture-setting component's poster list.
 */
using Assets.Scripts.Components.SetPicture;

using Rvolution.Api.Common.Results;

namespace Assets.Scripts.Components.Menu.ScrollListSelector
{
    public class SetPicturePosterScrollListSelectorComponent : AbstractScrollListSelectorComponent<PictureResult, SetPictureComponent>
    {
	}
}
