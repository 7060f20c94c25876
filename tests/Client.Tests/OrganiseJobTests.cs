using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Business;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;
using Rvolution.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Client.Tests.EditJobTests;
using Button = Rvolution.Api.Common.Button;

namespace Client.Tests
{
    /// <summary>
    /// Jobs that sort the collection: batch operations on a selection, favourite scenes,
    /// categories, subtitles; the stand-in's state shows the change.
    /// </summary>
    [Collection("Frame loop")]
    public class OrganiseJobTests
    {
        [Fact]
        public void Job49_BatchSeen_MarksTheSelectedMoviesSeen()
        {
            using var server = SignedIn();
            // The menu LoadMenuForMultipleSelection asks for, the bar's seen operation opening it.
            Rvolution.Api.Common.Menu model = null;
            StandIn.Run(VelmeLin.GetMenuMultipleSelection(Guid.Empty, MenuTypeMultipleSelection.StateAsSeen, ItemType.Movie, false, result => model = result.Menu));
            var holder = new GameObject("MultipleSelectionMenu");
            holder.SetActive(false);
            var menu = holder.AddComponent<MultipleSelectionMenuComponent>();
            menu.enabled = false;
            menu.ScrollList = holder.AddComponent<ScrollListMultipleSelection>();
            menu.ScrollList.enabled = false;
            menu.ScrollList.ScrollRect = holder.GetComponent<ScrollRect>();
            menu.ScrollList.ScrollRect.content = new GameObject("content").AddComponent<RectTransform>();
            menu.ScrollList.Clear();
            menu.MenuModel = model;
            menu.MultipleSelectionContext = MenuTypeMultipleSelection.StateAsSeen;
            holder.SetActive(true);
            // Two movies ticked; the menu saves on the "yes" of a popup view, so its save runs here.
            foreach (var button in model.Buttons.Where(k => k.Id == Movie || k.Id == Movie2))
            {
                menu.ScrollList.GetModels().Add(new MultipleSelectionElementModel { Button = button, IsSelected = true });
            }

            menu.StartCoroutine((IEnumerator)typeof(MultipleSelectionMenuComponent).GetMethod("Save", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, null));

            Until(() => Item(server, Movie).SeenState == SeenState.Seen && Item(server, Movie2).SeenState == SeenState.Seen);
            Assert.Equal(SeenState.NotSeen, Item(server, new Guid("00000000-0000-4000-8000-000000000103")).SeenState);
        }

        [Fact]
        public void Job51_DeleteOwnFavouriteScene_FromTheScenesMenu()
        {
            using var server = SignedIn();
            server.State.FavouriteScenes.Add(new SceneEntry { Id = 2, ItemId = Movie, MovieHash = "hash-101", Name = "The wave", Owner = server.State.Account.AuthKey, StartTimer = 60, EndTimer = 90 });
            var scene = new FavouriteSceneButton { SceneID = 2, Text = "The wave", StartTimerInSeconds = 60, EndTimerInSeconds = 90 };
            ShowScenesMenu(scene);

            Choose(MenuBarContextsEnum.FavouriteSceneButton, scene, "ContextMenu.DeleteFavouriteScene");

            Until(() => server.State.FavouriteScenes.All(k => k.Id != 2));
            Assert.Single(server.State.FavouriteScenes);
        }

        /// <summary>The movie's favourite scenes menu (a view: on a plain object) open with these scenes.</summary>
        private static FavouriteScenesMenuComponent ShowScenesMenu(params FavouriteSceneButton[] scenes)
        {
            var holder = new GameObject("FavouriteScenesMenu");
            holder.SetActive(false);
            var menu = holder.AddComponent<FavouriteScenesMenuComponent>();
            menu.PersonalFavouriteSceneScroll = holder.AddComponent<ScrollListFavouriteScenes>();
            menu.MenuModel = new Rvolution.Api.Common.Menu { Id = Movie, Buttons = scenes };
            MenuManagerComponent.Instance.Menus.Add(menu);
            return menu;
        }
    }
}
