/*
 * Each test signs in, starts an action through the menu bar (Choose with a context, a button and
 * an item key) or by building a component and calling it, then waits with StandIn.Until until the
 * server's state shows the result. Menus and views are built on inactive GameObjects, so their
 * Awake runs only after the test has set their fields. The Frame loop collection keeps xUnit from
 * running these tests in parallel with other classes in that collection.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Business;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.Subtitles;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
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
        public void Job46_VideoTypeBackToCategory_IsSentWithoutAsking()
        {
            using var server = SignedIn();
            var space = Read(server, k => k.Categories.Single(c => c.Name == "Space"));
            space.IsVideoType = true;

            // The test drives no confirmation step: it passes once the flag on the same entry it
            // set turns false.
            Choose(MenuBarContextsEnum.CategoryButton, new Button { Id = space.Id, Type = ButtonType.Category, IsVideoType = true }, "CustomCategory.CategoryToVideoType");

            StandIn.Until(() => !space.IsVideoType);
        }

        [Fact]
        public void Job49_BatchSeen_MarksTheSelectedMoviesSeen()
        {
            using var server = SignedIn();
            // The menu LoadMenuForMultipleSelection asks for, the bar's seen operation opening it.
            Rvolution.Api.Common.Menu model = null;
            // StandIn.Run steps the request until it ends, so model already holds the callback's
            // menu on the next line.
            StandIn.Run(VelmeLin.GetMenuMultipleSelection(Guid.Empty, MenuTypeMultipleSelection.StateAsSeen, ItemType.Movie, false, result => model = result.Menu));
            var holder = new GameObject("MultipleSelectionMenu");
            // Unity defers Awake on an inactive object until it is activated, so the menu and list
            // first see the scroll rect, content and menu model set below.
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

            // Save is private and returns an IEnumerator, so it is found by reflection and started
            // as a coroutine that advances as StandIn.Until runs frames.
            menu.StartCoroutine((IEnumerator)typeof(MultipleSelectionMenuComponent).GetMethod("Save", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, null));

            StandIn.Until(() => Item(server, Movie).SeenState == SeenState.Seen && Item(server, Movie2).SeenState == SeenState.Seen);
            // Item 103 is not ticked, so it must keep the NotSeen state it starts with; only the
            // two selected movies change.
            Assert.Equal(SeenState.NotSeen, Item(server, new Guid("00000000-0000-4000-8000-000000000103")).SeenState);
        }

        [Fact]
        public void Job49_BatchWhileAnotherRuns_IsRefused()
        {
            using var server = SignedIn();
            // A task with the id BatchOperationSeen already listed on the server is the batch that
            // the bar's seen operation must see running.
            server.State.Tasks.Add(new TaskInfo { Id = "BatchOperationSeen", Info = "running" });

            Choose(MenuBarContextsEnum.MenuView, null, "CrossBar.MultipleSetStateAsSeenOperation");

            StandIn.Until(() => Shown() == LocalizationComponent.TranslateText("Messages.AnotherBatchOperationRunning"));
        }

        [Fact]
        public void Job51_DeleteOwnFavouriteScene_FromTheScenesMenu()
        {
            using var server = SignedIn();
            // The scene's Owner is the signed-in account's AuthKey, so it is the user's own scene.
            server.State.FavouriteScenes.Add(new SceneEntry { Id = 2, ItemId = Movie, MovieHash = "hash-101", Name = "The wave", Owner = server.State.Account.AuthKey, StartTimer = 60, EndTimer = 90 });
            var scene = new FavouriteSceneButton { SceneID = 2, Text = "The wave", StartTimerInSeconds = 60, EndTimerInSeconds = 90 };
            ShowScenesMenu(scene);

            Choose(MenuBarContextsEnum.FavouriteSceneButton, scene, "ContextMenu.DeleteFavouriteScene");

            StandIn.Until(() => Read(server, k => k.FavouriteScenes.All(f => f.Id != 2)));
            // Single also checks the count: with n scenes at the start there are n + 1 after the
            // add and n after the delete, so this passes only if the server began with exactly
            // one.
            Assert.Single(server.State.FavouriteScenes);
        }

        [Fact]
        public void Job53_DownloadSubtitle_WritesItBesideTheVideoAndLinksIt()
        {
            using var server = SignedIn();
            // A local disk with the movies folder (its storage id) and the movie's file.
            var disk = "/Volumes/rvolution-test-" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(disk + "/Movies");
            try
            {
                // The .ValvatroInfo.dat JSON gives the Movies folder its storage id, and the .mkv
                // is the movie file whose name the subtitle takes.
                File.WriteAllText(disk + "/Movies/.ValvatroInfo.dat", "{\"StorageId\":\"00000000-0000-4000-8000-000000000901\"}");
                File.WriteAllText(disk + "/Movies/Arrival of the Tide (2016).mkv", "video");
                var movie = new Button { Id = Movie, Type = ButtonType.Movie, Text = "Arrival of the Tide" };
                Choose(MenuBarContextsEnum.MovieButton, movie, "ContextMenu.DownloadSubtitle");
                // The subtitles view (not written) on a plain object, given its source as the
                // controller gives it, and the search its list shows.
                var view = new GameObject("DownloadSubtitleView");
                view.SetActive(false);
                var subtitles = view.AddComponent<DownloadSubtitleComponent>();
                subtitles.enabled = false;
                view.SetActive(true);
                subtitles.SetSourceButton(movie);
                SearchSubtitlesResult found = null;
                StandIn.Run(VelmeLin.SearchSubtitle(Movie, ItemType.Movie, "en", result => found = result));

                subtitles.DownloadSubtitle(found.SearchSubtitleElements.Single());

                StandIn.Until(() => Item(server, Movie).ExternalSubtitle == "en");
                // The subtitle is written beside the video with its base name plus .en-US.srt;
                // both texts are trimmed, so differing trailing line ends do not fail the
                // comparison.
                Assert.Equal(server.State.Files["subtitles/sub-1.srt"].Trim(), File.ReadAllText(disk + "/Movies/Arrival of the Tide (2016).en-US.srt").Trim());
            }
            finally
            {
                Directory.Delete(disk, true);
            }
        }

        /// <summary>The notification on screen (the start scene's notificator).</summary>
        private static string Shown()
        {
            // Find returns null if the Container/Message path is absent, so GetComponent then
            // throws instead of giving an empty text.
            return NotificatorComponent.Instance.transform.Find("Container/Message").GetComponent<Text>().text;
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
