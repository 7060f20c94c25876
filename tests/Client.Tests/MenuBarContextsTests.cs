using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Controllers;
using Assets.Scripts.Components.ScrollList;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The menu bar model for a context: its panels in on-screen order, each item built by the
    /// option class found by name, and one panel focused.
    /// </summary>
    public class MenuBarContextsTests
    {
        [Fact]
        public void Get_MovieButton_BuildsEveryPanelWithFoundOptionsAndFocusesPlayback()
        {
            // What the options read as the bar opens on a menu: settings, the crossbar, the
            // modules row, the open menu and the root controller (inactive: no start).
            RvolutionBusiness.Instance.Settings = new Rvolution.Api.Common.Settings { SaveMenusSortAndFilters = "Never" };
            new GameObject("crossbar").AddComponent<CrossBarComponent>();
            var modulesObject = new GameObject("modules");
            modulesObject.AddComponent<ScrollRect>();
            var modules = modulesObject.AddComponent<ModulesComponent>();
            modules.ScrollModules = modulesObject.AddComponent<ScrollListModules>();
            var inactive = new GameObject("root");
            inactive.SetActive(false);
            var menu = inactive.AddComponent<ScrollMenuComponent>();
            menu.ScrollRectComponent = inactive.AddComponent<ScrollRectComponent>();
            menu.MenuModel = new Rvolution.Api.Common.Menu();
            modulesObject.AddComponent<MenuManagerComponent>().Menus.Add(menu);
            typeof(RootController).GetProperty("Instance").SetValue(null, inactive.AddComponent<RootController>());

            var context = MenuBarContexts.Get(MenuBarContextsEnum.MovieButton);

            Assert.Equal(new[]
            {
                "CrossBar.Collection", "CrossBar.Identify", "CrossBar.PlayBack", "CrossBar.FavouriteScenes",
                "CrossBar.Edit", "CrossBar.Group", "CrossBar.Modules", "CrossBar.SeenStates",
                "CrossBar.Filters", "CrossBar.MultipleOperations", "CrossBar.Info"
            }, context.Panels.Select(p => p.Title));
            // A missing option class gives an empty item: no label, no visibility rule.
            var empty = context.Panels.SelectMany(p => p.Items).Where(i => i.Label == null || i.IsVisible == null);
            Assert.Empty(empty);
            Assert.Equal("CrossBar.PlayBack", Assert.Single(context.Panels, p => p.HasFocusOnStart).Title);
            RvolutionBusiness.Reset();
            EngineLoop.Reset();
        }
    }
}
