using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.SetPicture;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.MenuBar;
using Assets.Scripts.UI;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Containers;
using Rvolution.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Button = Rvolution.Api.Common.Button;

namespace Client.Tests
{
    /// <summary>
    /// Jobs on one item, chosen from the menu bar on the start's scene, signed in behind the
    /// licence step against the server stand-in: the stand-in's state shows the change.
    /// </summary>
    [Collection("Frame loop")]
    public class EditJobTests
    {
        internal static readonly Guid Movie = new Guid("00000000-0000-4000-8000-000000000101");
        internal static readonly Guid Movie2 = new Guid("00000000-0000-4000-8000-000000000102");
        internal static readonly Guid Saga = new Guid("00000000-0000-4000-8000-000000000601");
        internal static readonly Guid Show = new Guid("00000000-0000-4000-8000-000000000201");
        internal static readonly Guid Episode = new Guid("00000000-0000-4000-8000-000000000212");

        [Fact]
        public void Job41_EditedTitleAndDemoTrailerLinks_AreSaved()
        {
            using var server = SignedIn();
            // The edit entry runs against the bar first; the view it would fill is then built by
            // hand below.
            Choose(MenuBarContextsEnum.MovieButton, new Button { Id = Movie, Type = ButtonType.Movie }, "ContextMenu.Edit");
            // What EditSelected reads and hands the edit view (a view: on a plain object here).
            Media media = null;
            DemoTrailerModel[] trailers = null;
            // Run drives each request's coroutine, and its callback keeps the result for the
            // hand-built view.
            StandIn.Run(VelmeLin.GetMedia(Movie, result => media = result.MediaInfo));
            StandIn.Run(VelmeLin.GetAllDemoTrailers(result => trailers = result.DemoTrailers));
            // The object stays inactive while the component is added and disabled. On activation
            // its Awake then runs, but Start does not, since Unity only starts enabled components.
            var view = new GameObject("EditMediaView");
            view.SetActive(false);
            var edit = view.AddComponent<EditMediaComponent>();
            // Its Start builds the rows from a view's row asset, not written.
            edit.enabled = false;
            view.SetActive(true);
            // The title row's popup and the demo trailer window write these (views, not written).
            media.Title = "Arrival of the Tide (extended)";
            edit.SetMedia(media);
            var link = new DemoTrailerAssociation { Id = trailers[0].Id, Hash = trailers[0].Hash, Path = trailers[0].Path, Position = 0 };
            edit.SetDemoTrailersAllAndAssociated(trailers, new[] { link });

            // The save goes out as requests, so the result is polled for below rather than
            // asserted at once.
            edit.SaveAndExit();

            // Waits until the trailer ids are exactly the one link; the title is only checked
            // after that.
            StandIn.Until(() => Item(server, Movie).DemoTrailerIds.SequenceEqual(new[] { link.Id }));
            Assert.Equal("Arrival of the Tide (extended)", Item(server, Movie).Title);
        }

        [Fact]
        public void Job41_HeaderPickedAfterACategorySwitch_IsSentOnce()
        {
            // The edit view's header popup (a view: on a plain object here), with its panels and button asset.
            var root = new GameObject("TopBannerPopup");
            // Kept inactive so that every serialized field is filled before the popup's own Awake
            // runs.
            root.SetActive(false);
            var popup = root.AddComponent<TopBannerPopupComponent>();
            Fields.Set(popup, "_previewImage", Fields.Child<Image>(root, "preview"));
            // Each panel also gets the grid element field named after it, e.g. "_categoryPanel"
            // gets "_categoryPanelGridElement".
            var panels = new[] { "_categoryPanel", "_headersPanel" }.Select(name =>
            {
                var panel = Fields.Child<RectTransform>(root, name);
                Fields.Set(popup, name, panel);
                Fields.Set(popup, name + "GridElement", panel.gameObject.AddComponent<GridElement>());
                return panel;
            }).ToArray();
            // The popup is given this as its button template; it stays inactive so the template
            // never runs itself.
            var template = Fields.Child<CustomButton>(root, "button");
            template.gameObject.SetActive(false);
            template.gameObject.AddComponent<RectTransform>();
            template.gameObject.AddComponent<GridElement>();
            Fields.Set(template, "_text", Fields.Child<Text>(template.gameObject, "text"));
            var banner = template.gameObject.AddComponent<TopBannerButtonComponent>();
            Fields.Set(banner, "_selector", Fields.Child<Image>(template.gameObject, "selector"));
            Fields.Set(banner, "_background", Fields.Child<Image>(template.gameObject, "background"));
            Fields.Set(banner, "_customButton", template);
            Fields.Set(popup, "_buttonTemplate", template.gameObject);
            var sent = new List<string>();
            popup.OnSelect += sent.Add;
            root.SetActive(true);
            // One frame lets the popup fill both panels; the clicks below index the buttons it
            // made.
            EngineLoop.RunFrame();

            // Blu-ray, then its first header.
            panels[0].GetChild(1).GetComponent<CustomButton>().Click();
            panels[1].GetChild(0).GetComponent<CustomButton>().Click();

            // Equal on the list checks the count too, so a header sent twice after the category
            // switch fails the test.
            Assert.Equal(new[] { AdditionalItemType.BlurayDisc2_Disc1.ToString() }, sent);
        }

        [Fact]
        public void Job42_ChangePoster_FromTheBar_TakesAPictureItsSearchOffered()
        {
            using var server = SignedIn();
            // Both views the job opens must be registered before Choose, or the job has nothing to
            // load.
            HostViews.LoadingOverlay();
            SetPictureView();
            // The current poster's file name, used to skip the tile that would leave the poster
            // unchanged.
            var before = Item(server, Movie).Poster;

            Choose(MenuBarContextsEnum.MovieButton, new Button { Id = Movie, Type = ButtonType.Movie }, "ContextMenu.ChangePicture");
            SetPictureEntryComponent offered = null;
            // Waits for a poster tile whose uri does not end with "/" plus the current poster, so
            // the chosen picture is a different one.
            StandIn.Until(() => (offered = RvolutionController.Instance.PopupSection.GetComponentsInChildren<SetPictureEntryComponent>()
                .FirstOrDefault(k => k.Model?.PictureType == PictureType.Poster && !k.Model.Uri.EndsWith("/" + before))) != null);
            var chosen = offered.Model.Uri;
            offered.OnClick();

            // The view removes itself from the popup section once the choice is handled.
            StandIn.Until(() => RvolutionController.Instance.PopupSection.GetComponentInChildren<SetPictureComponent>() == null);
            Assert.Equal(chosen, server.State.BaseUrl + "/pictures/" + Item(server, Movie).Poster);
        }

        [Fact]
        public void Job42_ChangePoster_OpensAfterAViewThatCouldNotBeLoaded()
        {
            using var server = SignedIn();
            HostViews.LoadingOverlay();
            SetPictureView();
            // The subtitles view is not given, so its load finds nothing.
            StandIn.Run(RvolutionController.Instance.DownloadSelectedSubtitlesCoroutine(new Button { Id = Movie, Type = ButtonType.Movie }));

            Choose(MenuBarContextsEnum.MovieButton, new Button { Id = Movie, Type = ButtonType.Movie }, "ContextMenu.ChangePicture");

            // The second argument bounds the wait beyond its default.
            StandIn.Until(() => RvolutionController.Instance.PopupSection.GetComponentInChildren<SetPictureComponent>() != null, 10);
        }

        [Fact]
        public void Job43_Delete_AMovieFromTheCollection_AndAnEpisodeWithItsFile()
        {
            using var server = SignedIn();
            // A real folder on disk, so the delete-with-file step can be checked against the file
            // system.
            using var disk = new IdentificationJobTests.LocalDisk();
            var shows = disk.Folder("Shows", FolderType.TvShows, ("S01E01.mkv", new byte[1]));
            RvolutionBusiness.Instance.Settings.Folders = new[] { shows };
            // The episode's path names the folder by its storage id in angle brackets, then the
            // file, so the client can resolve it to the one-byte file on disk.
            Item(server, Episode).Path = "<" + shows.StorageId + ">\\S01E01.mkv";
            // A menu the server has (the movies module's), which a delete reloads.
            ShowMenu(new Rvolution.Api.Common.Menu { Id = new Guid("00000000-0000-4000-8000-000000000702"), Buttons = new Button[0] });
            HostViews.QuestionPopup();
            HostViews.LoadingOverlay();

            Choose(MenuBarContextsEnum.MovieButton, new Button { Id = Movie, Type = ButtonType.Movie }, "ContextMenu.Delete");
            // Removes only the entry; the movie has no file here to remove.
            HostViews.Answer("DeleteMedia.JustMedia");
            StandIn.Until(() => Read(server, k => k.Items.All(i => i.Id != Movie)));
            Choose(MenuBarContextsEnum.TVShowEpisodeButton, new Button { Id = Episode, Type = ButtonType.TvshowEpisode }, "ContextMenu.Delete");
            // Deleting the file as well asks a second, confirming question.
            HostViews.Answer("DeleteMedia.MediaAndFile");
            HostViews.Answer("DeleteMedia.ImSureToDelete");

            StandIn.Until(() => Read(server, k => k.Items.All(i => i.Id != Episode)));
            // The file itself must be gone, not only the item.
            Assert.False(System.IO.File.Exists(System.IO.Path.Combine(disk.Root, "Shows", "S01E01.mkv")));
        }

        [Fact]
        public void Job44_SeenFromTheBar_MarksTheMovieSeen()
        {
            using var server = SignedIn();

            Choose(MenuBarContextsEnum.MovieButton, new Button { Id = Movie, Type = ButtonType.Movie }, "ContextMenu.Seen");

            StandIn.Until(() => Item(server, Movie).SeenState == SeenState.Seen);
        }

        [Fact]
        public void Job44_SeenOnAShowAfterAnUnseenOne_MarksItsEpisodesWhenSetToAlways()
        {
            using var server = SignedIn();
            // The setting is read from the settings object as the enum's name.
            RvolutionBusiness.Instance.Settings.MarkPreviousEpisodes = UpdatePreviousEpisodeEnum.Always.ToString();
            var show = new Button { Id = Show, Type = ButtonType.Tvshow };
            // An unseen button placed before the show in the open menu, as the test name requires.
            ShowMenu(new Rvolution.Api.Common.Menu { Id = Guid.NewGuid(), Buttons = new[] { new Button { Id = Guid.NewGuid(), SeenState = SeenState.NotSeen }, show } });

            Choose(MenuBarContextsEnum.TvShowButton, show, "ContextMenu.Seen");

            // The episode is waited for first; the show's own state is asserted once that has
            // landed.
            StandIn.Until(() => Item(server, Episode).SeenState == SeenState.Seen);
            Assert.Equal(SeenState.Seen, Item(server, Show).SeenState);
        }

        [Fact]
        public void Job45_AllowForChildren_AllowsTheMovie()
        {
            using var server = SignedIn();
            // A parental PIN set in the settings (else the code asks for one first).
            RvolutionBusiness.Instance.Settings.ParentalControlCode = "1234";

            Choose(MenuBarContextsEnum.MovieButton, new Button { Id = Movie2, Type = ButtonType.Movie }, "CrossBar.AllowMovieForChildren");

            StandIn.Until(() => Item(server, Movie2).AllowedForChildren);
        }

        [Fact]
        public void Job47_Groups_AMovieAddedToOne_AnotherRemovedFromIt_ThenTheGroupDeleted()
        {
            using var server = SignedIn();
            HostViews.ChoicesPopup();
            HostViews.LoadingOverlay();
            var cedarStreet = new Guid("00000000-0000-4000-8000-000000000104");

            // Opens the choices popup listing the groups; the next line picks one by its label.
            Choose(MenuBarContextsEnum.MovieButton, new Button { Id = cedarStreet, Type = ButtonType.Movie }, "Groups.GroupItem");
            HostViews.Choose("Blue Orbit Saga");
            StandIn.Until(() => Read(server, k => k.Groups.Single(g => g.Id == Saga).Items.Contains(cedarStreet)));
            var movie = new Button { Id = Movie2, Type = ButtonType.Movie };
            // The open menu is the group itself (Code Group, Id Saga), which the remove-from-group
            // entry acts on.
            ShowMenu(new Rvolution.Api.Common.Menu { Id = Saga, Code = MenuCode.Group, Buttons = new[] { movie } });
            Choose(MenuBarContextsEnum.MovieButton, movie, "Groups.DeleteFromGroup");
            StandIn.Until(() => Read(server, k => !k.Groups.Single(g => g.Id == Saga).Items.Contains(Movie2)));
            Choose(MenuBarContextsEnum.CustomGroupButton, new Button { Id = Saga, Type = ButtonType.CustomGroup }, "Groups.DeleteGroup");

            // The group must be gone entirely, not only emptied.
            StandIn.Until(() => Read(server, k => k.Groups.All(g => g.Id != Saga)));
        }

        [Fact]
        public void Job50_RemoveFromNext_TakesTheMovieOutOfTheNextModule()
        {
            using var server = SignedIn();
            var movie = new Button { Id = Movie, Type = ButtonType.Movie };
            // The entry acts on the menu shown; this one carries the next showcase's name.
            ShowMenu(new Rvolution.Api.Common.Menu { Id = Guid.NewGuid(), Name = MenuName.MainMenuNextShowcase, Buttons = new[] { movie } });

            Choose(MenuBarContextsEnum.MovieButton, movie, "Modules.DeleteFromNext");

            // The module is found by its text key, and Single requires exactly one such module.
            StandIn.Until(() => Read(server, k => !k.Modules.Single(m => m.Text == "Module.Next").Items.Contains(Movie)));
        }

        [Fact]
        public void Job52_PersonalSoundtrack_IsAddedFromTheChosenFileThenDeleted()
        {
            using var server = SignedIn();
            HostViews.QuestionPopup();
            Fields.Prefab<SoundtrackComponent>("ContextualViews/PopupWindows/SoundtrackView");
            // The file dialog's stand-in picks the file this setting names, as the user would.
            var file = Path.Combine(Directory.CreateDirectory(Application.persistentDataPath).FullName, "theme.wav");
            File.WriteAllBytes(file, IdentificationJobTests.Wave());
            Environment.SetEnvironmentVariable("FILE_DIALOG_FILES", file);
            try
            {
                Choose(MenuBarContextsEnum.MovieButton, new Button { Id = Movie, Type = ButtonType.Movie }, "ContextMenu.AddSoundtrackToItem");
                // The soundtrack terms, then the window that asks for the file.
                HostViews.Answer("Button.Accept");
                StandIn.Until(() => Item(server, Movie).PersonalSoundtrackId != null);
            }
            finally
            {
                // Cleared in finally, so a failed wait does not leave later tests picking this
                // file.
                Environment.SetEnvironmentVariable("FILE_DIALOG_FILES", null);
            }
            var added = Item(server, Movie).PersonalSoundtrackId;
            Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(file)), Read(server, k => k.Blobs[added]));

            // The button carries the soundtrack's id, as a menu button would, so the delete entry
            // knows what to remove.
            Choose(MenuBarContextsEnum.MovieButton, new Button { Id = Movie, Type = ButtonType.Movie, PersonalSoundtrackId = added }, "ContextMenu.DeletePersonalSoundtrack");

            // Item calls Read inside this Read; the nested lock is on the same object and thread,
            // and C# locks are reentrant, so it does not block.
            StandIn.Until(() => Read(server, k => Item(server, Movie).PersonalSoundtrackId == null && !k.Blobs.ContainsKey(added)));
        }

        /// <summary>
        /// The set-picture view, given as its prefab: the poster and background lists with their
        /// tile, the upload buttons and the no-picture notes.
        /// </summary>
        private static void SetPictureView()
        {
            var view = Fields.Prefab<SetPictureComponent>("ContextualViews/NeoSetPictures/OutlinedSetPicture");
            // The tile sits beside the view under the same inactive parent, so it stays a template
            // that never wakes.
            var tile = Fields.Child<SetPictureEntryComponent>(view.transform.parent.gameObject, "tile");
            tile.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(186, 286);
            Fields.Set(tile, "_image", Fields.Child<Image>(tile.gameObject, "image"));
            Fields.Set(tile, "_imageContainerGridElement", tile.gameObject.AddComponent<GridElement>());
            Fields.Set(tile, "_customButton", tile.gameObject.AddComponent<CustomButton>());
            Fields.Set(tile, "RvideoDbOverlay", Fields.Child<Image>(tile.gameObject, "overlay"));
            // The same tile and field set serve both lists. For "Poster" the names become
            // "_setPicturePosterEntryPrefab", "_scrollListSetPicturePosterComponent",
            // "_posterUploadButton" and "_posterNoImageDiclaimer".
            foreach (var kind in new[] { "Poster", "Background" })
            {
                Fields.Set(view, "_setPicture" + kind + "EntryPrefab", tile);
                Fields.Set(view, "_scrollListSetPicture" + kind + "Component", IdentificationJobTests.ScrollList<ScrollListSetPictureComponent, Rvolution.Api.Common.Results.PictureResult, SetPictureComponent>(view.gameObject));
                Fields.Set(view, "_" + kind.ToLowerInvariant() + "UploadButton", Fields.Child<CustomButton>(view.gameObject, kind + "Upload"));
                Fields.Set(view, "_" + kind.ToLowerInvariant() + "NoImageDiclaimer", Fields.Child<Transform>(view.gameObject, kind + "None").gameObject);
            }
        }

        /// <summary>The menu the item is chosen in.</summary>
        internal static void ShowMenu(Rvolution.Api.Common.Menu model)
        {
            // Replaces the model of the menu manager's last menu, which the bar's entries look at
            // when they run.
            MenuManagerComponent.Instance.LastMenuComponent.MenuModel = model;
        }

        /// <summary>
        /// The stand-in, and the start's scene with its controller made, signed in as the steps
        /// before and after the licence leave it: the collection's settings read.
        /// </summary>
        internal static StandIn SignedIn()
        {
            var server = StandIn.Start();
            // The culture is saved to the configuration before the scene loads.
            RvolutionBusiness.Instance.Configuration.LastCultureUsed = "en-US";
            RvolutionBusiness.Instance.SaveConfiguration();
            StandIn.LoadScene();
            // Waits until the scene's controller is enabled and the bar exists, since Choose uses
            // CrossBarComponent.Instance.
            StandIn.Until(() => RvolutionController.Instance != null && RvolutionController.Instance.enabled && CrossBarComponent.Instance != null);
            // The home screen's modules row, which a view holds and the bar asks where the focus is.
            var modules = new GameObject("Modules");
            // Inactive while its components are added, each then disabled so Start never runs;
            // only the objects the bar queries exist.
            modules.SetActive(false);
            modules.AddComponent<ScrollRect>();
            modules.AddComponent<ModulesComponent>().enabled = false;
            modules.GetComponent<ModulesComponent>().ScrollModules = modules.AddComponent<ScrollListModules>();
            modules.GetComponent<ScrollListModules>().enabled = false;
            modules.SetActive(true);
            // The menu the item is chosen in (inactive: it loads nothing).
            var open = new GameObject("Menu");
            open.SetActive(false);
            var menu = open.AddComponent<ScrollMenuComponent>();
            menu.ScrollRectComponent = open.AddComponent<ScrollRectComponent>();
            // An empty menu model, so the bar has a current menu even before a test calls
            // ShowMenu.
            menu.MenuModel = new Rvolution.Api.Common.Menu { Id = Guid.NewGuid(), Buttons = new Button[0] };
            MenuManagerComponent.Instance.Menus.Add(menu);
            StandIn.Run(VelmeLin.GetSettings(result => RvolutionBusiness.Instance.Settings = result.Settings));
            // A fresh, empty map, so sort and filter choices left by another test are not read.
            FilteringAndSortingHelper.MenuSortAndFiltersByMenuName = new Dictionary<string, MenuSortAndFilters>();
            return server;
        }

        /// <summary>Opens the bar on the item as its holder gives it and runs the entry with this label.</summary>
        internal static void Choose(MenuBarContextsEnum context, object source, string label)
        {
            // Each call makes a new holder, so each job opens the bar from a fresh selection.
            var holder = new GameObject("selected").AddComponent<MenuBarContextHolder>();
            holder.ContextType = context;
            holder.Source = source;
            var bar = CrossBarComponent.Instance;
            bar.Toogle(holder);
            // Single across every panel: the label must name exactly one entry for this context,
            // or Choose throws.
            var item = bar.Context.Panels.SelectMany(k => k.Items).Single(k => k.Label == label);
            // An entry with no visibility check counts as shown; a hidden one fails the test
            // instead of being run.
            Assert.True(item.IsVisible == null || item.IsVisible());
            // A toggle is set to the opposite of its current state, which runs it as a user would;
            // any other entry is clicked.
            if (item.ItemType == MenuBarItemTypes.Toggle)
            {
                item.OnToggleValueChange(!item.IsOn());
            }
            else
            {
                item.OnClick();
            }
        }


        /// <summary>Reads the stand-in's state between two of its requests.</summary>
        internal static T Read<T>(StandIn server, Func<State, T> read)
        {
            // Locks the state object, so a check never sees it halfway through a request.
            lock (server.State)
            {
                return read(server.State);
            }
        }

        internal static Item Item(StandIn server, Guid id)
        {
            // Single throws if the item is missing, so tests that wait for a delete use Read with
            // All instead.
            return Read(server, k => k.Items.Single(i => i.Id == id));
        }
    }
}
