/*
 * Scroll list whose elements hold MultipleSelectionElementModel with
 * MultipleSelectionMenuComponent as data context, the same type pair
 * ScrollListElementMultipleSelection uses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Search;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListMultipleSelection : ScrollListComponent<MultipleSelectionElementModel, MultipleSelectionMenuComponent>
    { }
}
