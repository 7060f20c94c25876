/*
 * Binds the generic scroll list to picture results, each shown through a set-picture component.
 */
using Assets.Scripts.Components.ScrollList;
using Rvolution.Api.Common.Results;

namespace Assets.Scripts.Components.SetPicture
{
    public class ScrollListSetPictureComponent : ScrollListComponent<PictureResult, SetPictureComponent>
    {
    }
}
