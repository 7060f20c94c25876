/*
 * Scroll list of showcase module elements with ShowcaseMenuComponent as context, the same type
 * pair ScrollListElementShowcaseModule uses.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.Showcase;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListShowcaseModule : ScrollListComponent<ShowcaseModuleElement, ShowcaseMenuComponent>
    { }
}
