/*
 * Scroll list of Scas media error entries backed by the error popup.
 */
using Assets.Scripts.Components.ScasError;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListScasMediaError : ScrollListComponent<Rvolution.Api.Common.MediaScas, ScasErrorPopupComponent>
    { }
}
