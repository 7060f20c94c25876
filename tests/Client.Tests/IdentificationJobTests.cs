/*
 * Each test signs in through EditJobTests.SignedIn, runs one identification job from the menu
 * bar's context entry through EditJobTests.Choose or by calling a view's handlers, and then polls
 * with StandIn.Until until the server state or a component shows the result. The views the scene
 * would hold (folders manager, task list, error popup, rescrap view) are built by the private
 * builders from bare GameObjects. Each builder keeps its object inactive while it wires private
 * fields by name, and activates it last. LocalDisk writes real folders under /Volumes holding a
 * storage id file and the WAVE files made by Wave. The tests share RvolutionBusiness,
 * RvolutionController and NavigationController singletons and belong to the "Frame loop"
 * collection, which keeps xUnit from running them in parallel with each other.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Auth;
using Assets.Scripts.Business.Auth.Steps;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.FoldersManager;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.RescrapView;
using Assets.Scripts.Components.ScasError;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.TaskList;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.MenuBar;
using Assets.Scripts.Theme;
using Assets.Scripts.UI;
using Rvolution.Api.Common;
using Rvolution.Server;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Button = Rvolution.Api.Common.Button;
using Menu = Rvolution.Api.Common.Menu;

namespace Client.Tests
{
    /// <summary>
    /// The collection's identification jobs (folders, scan, tasks, identification errors,
    /// rescrap, MediaInfo, poster preload), run from their entries on the start's scene, signed
    /// in behind the licence step against the server stand-in: the stand-in's state or the
    /// component shows the result.
    /// </summary>
    [Collection("Frame loop")]
    public class IdentificationJobTests
    {
        /// <summary>
        /// Ids of items that the signed-in server state holds. The tests read them back with
        /// EditJobTests.Item and pass them as the menu buttons' Id, so every test names the same
        /// items.
        /// </summary>
        private static readonly Guid Movie = new Guid("00000000-0000-4000-8000-000000000101");
        private static readonly Guid HarbourLights = new Guid("00000000-0000-4000-8000-000000000201");
        private static readonly Guid CedarStreet = new Guid("00000000-0000-4000-8000-000000000104");
        private static readonly Guid Episode = new Guid("00000000-0000-4000-8000-000000000212");

        /// <summary>
        /// The first Choose opens the manager through its context entry. The manager the test then
        /// drives is built by FoldersManager, so the folder goes through the component's own save
        /// path.
        /// </summary>
        [Fact]
        public void Job55_FoldersManagerFromTheBar_SavesALocalFolderOnceAndScansIt()
        {
            // Using declarations are disposed in reverse order, so the disk folder is deleted
            // first and the server is disposed last, at the end of the method.
            using var server = EditJobTests.SignedIn();
            using var disk = new LocalDisk();
            // The folder is made directly rather than through LocalDisk.Folder, so no storage id
            // file is written and the test builds no Folder. The StorageId checked later is the
            // one read back from the saved entry.
            var films = Directory.CreateDirectory(Path.Combine(disk.Root, "Films")).FullName;
            File.WriteAllBytes(Path.Combine(films, "Blue Orbit (2019).mkv"), Wave());

            // The button's Id and Type are what the context menu is opened on. The key names the
            // entry chosen in it.
            EditJobTests.Choose(MenuBarContextsEnum.MovieButton, new Button { Id = Movie, Type = ButtonType.Movie }, "ContextMenu.FoldersManager");
            var manager = FoldersManager();
            // One engine frame runs after the manager is activated and before any folder is handed
            // to it.
            EngineLoop.RunFrame();
            // The folder the selector's popups (not written) hand back, chosen twice: the second
            // time it is refused as the same disk folder.
            var chosen = Chosen(disk, films);
            manager.UpdateFolderInfos(FolderType.Medias, chosen);
            manager.UpdateFolderInfos(FolderType.Medias, chosen);
            // Cancelling closes the manager. The save is not awaited here; the asserts below poll
            // the server state until it shows the folder.
            manager.OnCancel();

            StandIn.Until(() => EditJobTests.Read(server, k => k.Settings.Folders.Any(f => f.Path == "Films")));
            // Single throws if the repeated choice had stored a second "Films" entry. The count of
            // 4 in the next assert also covers every other folder in the settings.
            var saved = EditJobTests.Read(server, k => k.Settings.Folders.Single(f => f.Path == "Films"));
            Assert.Equal((FolderType.Medias, 4), (saved.Type, EditJobTests.Read(server, k => k.Settings.Folders.Length)));
            // Scanned items are stored as "<StorageId>\\name", relative to the folder. The poll
            // waits until the scan that the save set off has added the film under the saved
            // folder's id.
            StandIn.Until(() => EditJobTests.Read(server, k => k.Items.Any(i => i.Path == "<" + saved.StorageId + ">\\Blue Orbit (2019).mkv")));
        }

        [Fact]
        public void Job55_FoldersManager_EditsTheTypeOfAFolder()
        {
            using var server = EditJobTests.SignedIn();
            using var disk = new LocalDisk();
            var films = Directory.CreateDirectory(Path.Combine(disk.Root, "Films")).FullName;
            // The manager is built without opening it from the bar, so here the folder list comes
            // only from the signed-in settings and the folder added below.
            var manager = FoldersManager();
            EngineLoop.RunFrame();
            var chosen = Chosen(disk, films);
            manager.UpdateFolderInfos(FolderType.Medias, chosen);
            // A frame runs so the list can build its row for the new folder before the test looks
            // for that row by path.
            EngineLoop.RunFrame();

            // The row's edit button; the type and selector popups (not written) hand back the
            // same folder as TV shows.
            manager.EditExistingFolder(manager.GetComponentsInChildren<FoldersManagerEntryComponent>().Single(k => k.Model.Path == "Films"));
            manager.UpdateFolderInfos(FolderType.TvShows, chosen);
            manager.OnCancel();

            StandIn.Until(() => EditJobTests.Read(server, k => k.Settings.Folders.Any(f => f.Path == "Films")));
            // Type and count are read in one Read call, so both come from the same state. The
            // count of 4 shows that editing replaced the folder rather than adding one.
            Assert.Equal((FolderType.TvShows, 4), EditJobTests.Read(server, k => (k.Settings.Folders.Single(f => f.Path == "Films").Type, k.Settings.Folders.Length)));
        }

        [Fact]
        public void Job56_IdentifyFromTheBar_AddsTheFilesOfALocalDiskAndRemovesTheGoneOnes()
        {
            using var server = EditJobTests.SignedIn();
            using var disk = new LocalDisk();
            // The two films get 1 s and 2 s of silence, so their sizes and contents differ. The
            // first is identified as a movie; the second ends up among the identification errors.
            var films = disk.Folder("Films", FolderType.Medias, ("Blue Orbit (2019).mkv", Wave(1)), ("Nobody Knows.mkv", Wave(2)));
            // A demo-trailer folder under the name the scan's main loop skips it by.
            var trailers = disk.Folder("Trailers", FolderType.RandomTrailer, ("Coming Soon.mkv", Wave(3)));
            var settings = RvolutionBusiness.Instance.Settings;
            // The new folders are added after the settings' existing ones, so settings.Folders[0]
            // below still names a folder from sign-in, whose disk is not under this LocalDisk.
            settings.Folders = settings.Folders.Concat(new[] { trailers, films }).ToArray();
            // The item's path is pointed at a file that the films folder never received. A scan of
            // that folder has to drop it.
            var gone = EditJobTests.Item(server, Movie);
            gone.Path = "<" + films.StorageId + ">\\Gone.mkv";
            // A film on the movies disk, which is not plugged in: it stays.
            var unplugged = EditJobTests.Item(server, CedarStreet);
            unplugged.Path = "<" + settings.Folders[0].StorageId + ">\\Cedar Street (2011).mkv";

            // The bar entry starts the scan. The asserts wait for the business layer's
            // InternalScan flag to drop back to false.
            EditJobTests.Choose(MenuBarContextsEnum.MovieButton, new Button { Id = Movie, Type = ButtonType.Movie }, "CrossBar.SCRAP");

            StandIn.Until(() => !RvolutionBusiness.Instance.InternalScan);
            // The lock is held across all five asserts, so they read the items, errors and
            // trailers as one state.
            lock (server.State)
            {
                var added = server.State.Items.Single(k => k.Path == "<" + films.StorageId + ">\\Blue Orbit (2019).mkv");
                // The title is the file name without its "(2019)" year and extension. The audio
                // format comes from the WAVE header that Wave writes.
                Assert.Equal((ItemKind.Movie, "Blue Orbit", "PCM"), (added.Kind, added.Title, added.TechnicalInfo.AudioTrackTechnicalInfos.Single().Format));
                Assert.Contains(server.State.ScasErrors, k => k.Path == "<" + films.StorageId + ">\\Nobody Knows.mkv");
                // DoesNotContain and Contains use default equality on the item objects that
                // EditJobTests.Item returned. The test therefore checks for those same entries,
                // not for equal copies.
                Assert.DoesNotContain(gone, server.State.Items);
                Assert.Contains(unplugged, server.State.Items);
                // The trailer folder's file is listed among the demo trailers, under its own
                // folder's StorageId.
                Assert.Contains(server.State.DemoTrailers, k => k.Path == "<" + trailers.StorageId + ">\\Coming Soon.mkv");
            }
        }

        [Fact]
        public void Job57_TaskListFromTheBar_ListsTheServersTasksAndCancelsTheIdentification()
        {
            using var server = EditJobTests.SignedIn();
            lock (server.State)
            {
                // The "SCAS" task is put straight into the server's list. The "Scan" task is
                // started through the controller, so the list has two tasks from two sources.
                server.State.Tasks.Add(new TaskInfo { Id = "SCAS", Info = "Identifying", ValueMax = 100 });
            }
            RvolutionController.Instance.StartTask(TaskType.Scan);
            // The test waits for the controller's task to reach the server before the list is
            // opened, so that the first refresh already sees both tasks.
            StandIn.Until(() => EditJobTests.Read(server, k => k.Tasks.Any(t => t.Id == "Scan")));

            EditJobTests.Choose(MenuBarContextsEnum.MovieButton, new Button { Id = Movie, Type = ButtonType.Movie }, "CrossBar.NoTasks");
            var list = TaskList();

            // Only active rows are counted, because the list can keep rows that it has hidden.
            StandIn.Until(() => list.GetComponentsInChildren<TaskComponent>().Count(k => k.gameObject.activeSelf) == 2);
            var identification = list.GetComponentsInChildren<TaskComponent>().Single(k => k.itemModel.Id == "SCAS");
            Assert.Equal("Identifying", identification.InfoText.text);
            // The row's button has to be visible before its click is invoked, or the poll below
            // would not show the cancel coming from the row.
            Assert.True(identification.TaskButton.gameObject.activeSelf);
            identification.TaskButton.onClick.Invoke();
            // Cancelled, or already gone from the list once shown cancelled.
            StandIn.Until(() => EditJobTests.Read(server, k => k.Tasks.All(t => t.Id != "SCAS" || t.Canceled)));
        }

        [Fact]
        public void Job57_TaskList_ShowsATaskThatStartsAgainAfterTheListShrank()
        {
            using var server = EditJobTests.SignedIn();
            // The same TaskInfo object is removed and added back, so the row shown again is for a
            // task with the same Id as the one that left.
            var rescrap = new TaskInfo { Id = "Rescrap", Info = "Rescrapping", ValueMax = 100 };
            lock (server.State)
            {
                server.State.Tasks.Add(new TaskInfo { Id = "SCAS", Info = "Identifying", ValueMax = 100 });
                server.State.Tasks.Add(rescrap);
            }
            EditJobTests.Choose(MenuBarContextsEnum.MovieButton, new Button { Id = Movie, Type = ButtonType.Movie }, "CrossBar.NoTasks");
            var list = TaskList();
            // The same count of active rows is used for every step: two tasks, then one, then two
            // again.
            int Shown() => list.GetComponentsInChildren<TaskComponent>().Count(k => k.gameObject.activeSelf);
            StandIn.Until(() => Shown() == 2);

            lock (server.State)
            {
                // Removing the task under the lock shrinks the server's list between two of the
                // list's refreshes.
                server.State.Tasks.Remove(rescrap);
            }
            StandIn.Until(() => Shown() == 1);
            lock (server.State)
            {
                server.State.Tasks.Add(rescrap);
            }

            StandIn.Until(() => Shown() == 2, 10);
        }

        [Fact]
        public void Job58_IdentificationErrorsFromTheBar_ListsThem_AnUnknownNasFileBecomesAnEmptyItem_IdentifyRetriesTheRest()
        {
            using var server = EditJobTests.SignedIn();
            // The path follows the "<StorageId>\\name" form of scanned files, with a storage id
            // that no folder in the settings carries.
            var nasFile = "<00000000-0000-4000-8000-000000000901>\\nas file.mkv";
            // The NAS error is added next to the error that sign-in already gives, which is why
            // the pool below holds two rows.
            server.State.ScasErrors.Add(new MediaScas { Id = Guid.NewGuid(), Hash = "hash-nas", Path = nasFile, Size = 1, Title = "nas file", Type = ItemType.NasUnknown });
            HostViews.LoadingOverlay();

            // The entry opens the error list, which ScasErrorPopup then builds in place of the
            // scene's view.
            EditJobTests.Choose(MenuBarContextsEnum.MovieButton, new Button { Id = Movie, Type = ButtonType.Movie }, "MainToScrap.Empty");
            var (popup, rows) = ScasErrorPopup();

            // GetPool is null until the list has built its rows, so the null-conditional keeps the
            // poll from throwing before then.
            StandIn.Until(() => rows.GetPool()?.Count == 2);
            Assert.Contains("unknown film.mkv", rows.GetComponentsInChildren<Text>().Where(k => k.name == "path").Select(k => k.text));
            // The scrap-empty button, which only the unknown NAS file's row shows.
            rows.GetPool().Cast<ScrollListElementScasMediaError>().Single(k => k.Model.Type == ItemType.NasUnknown).OnScrapEmpty();
            // The file becomes an item with its error path, and one error is left: the one that
            // "Identify" retries next.
            StandIn.Until(() => EditJobTests.Read(server, k => k.Items.Any(i => i.Path == nasFile) && k.ScasErrors.Count == 1));
            popup.Identify.onClick.Invoke();
            // Once the retry scan has finished, the last error has to be gone as well.
            StandIn.Until(() => !RvolutionBusiness.Instance.InternalScan);
            lock (server.State)
            {
                Assert.Empty(server.State.ScasErrors);
            }
        }

        [Fact]
        public void Job59_RescrapAShowFromTheBar_FindsTheShowInTheCatalogueAndSavesIt()
        {
            using var server = EditJobTests.SignedIn();
            // The Text travels into the view's media as its Title, which the show's view shows in
            // its path text.
            var show = new Button { Id = HarbourLights, Type = ButtonType.Tvshow, Text = "Harbour Lights" };

            HostViews.LoadingOverlay();

            EditJobTests.Choose(MenuBarContextsEnum.TvShowButton, show, "ContextMenu.Scrap");
            // The view the controller opens (not written), with the media it gives it.
            MediaPathHash file = null;
            // StandIn.Run waits for the call. The callback keeps the path and hash that the view's
            // media needs.
            StandIn.Run(VelmeLin.GetPathMedia(show.Id, show.Type, k => file = k.MediaPathHash));
            var (view, path, search, results) = RescrapView(new MediaScas { Id = show.Id, Path = file.Path, Hash = file.Hash, Title = show.Text, Type = ItemType.Show });
            EngineLoop.RunFrame();
            search.text = "Harbour Lights";
            // Ending the edit runs the search with the field's text.
            view.EndEdit();

            // GetModels is null until results arrive, and a null count never compares greater than
            // 0, so the poll waits.
            StandIn.Until(() => results.GetModels()?.Count > 0);
            // A show's view shows its title where an episode's shows its file.
            Assert.Equal("Harbour Lights", path.text);
            Assert.Equal("tt0000201", results.GetModels().Single().Id);
            // Once the view has the focus, the result row focused, then clicked.
            StandIn.Until(() => NavigationController.Instance.CurrentActiveView == view.GetComponent<ViewComponent>());
            // The row is focused before it is clicked, so the view has a current result when the
            // click saves it.
            var row = (ScrollListElementRescrapResult)results.GetPool().Single();
            row.Focused();
            row.OnClick();

            // The show's seasons take the chosen title's id, and the view closes.
            StandIn.Until(() => view == null);
            // The saved id is checked on another item, read by its own Guid, and not on the show's
            // button Id.
            Assert.Equal("tt0000201", EditJobTests.Item(server, new Guid("00000000-0000-4000-8000-000000000211")).ScraperId);
        }

        [Fact]
        public void Job59_ResultsPickedOneAfterAnother_ReleaseTheLoadingIndicatorAndTheirPosters()
        {
            using var server = EditJobTests.SignedIn();
            // The media has no hash, and no search text is typed. The poll below still waits for
            // two results.
            var (view, _, _, results) = RescrapView(new MediaScas { Id = Movie, Path = "Blue Orbit.mkv", Title = "Blue Orbit", Type = ItemType.Movie });
            var poster = view.transform.Find("poster").GetComponent<Image>();
            // A 1×1 sprite gives the polls below a texture to read before any poster arrives. It
            // can never match the 400-wide check.
            poster.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            // Loading items that earlier tests left undisposed are released by their finalizers first.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // The baseline is taken after finalizers ran, so running loading items from earlier
            // tests do not count against this one.
            var loading = LoadingItem.RunningTaskCount;
            StandIn.Until(() => results.GetModels()?.Count == 2 && NavigationController.Instance.CurrentActiveView == view.GetComponent<ViewComponent>());

            // The second result is picked while the first one's poster still downloads.
            results.GetPool()[0].Focused();
            results.GetPool()[1].Focused();
            StandIn.Until(() => poster.sprite.texture.width == 400);
            var shown = poster.sprite.texture;
            // Going back to the first row has to load a new poster, and the previous texture is
            // then released.
            results.GetPool()[0].Focused();
            StandIn.Until(() => poster.sprite.texture.width == 400 && poster.sprite.texture != shown);
            // Unity destroys objects at the end of the frame, so one more frame runs before the
            // old texture is checked.
            EngineLoop.RunFrame();

            // Destroyed: the engine compares a destroyed object equal to null.
            Assert.True(shown == null);
            // Equal to the baseline, so the loading items that the superseded downloads started
            // have all been released.
            Assert.Equal(loading, LoadingItem.RunningTaskCount);
        }

        [Fact]
        public void Job59_LongResultListScrolledToItsMiddle_HoldsTheRowsInView()
        {
            var root = new GameObject("rescrap");
            // Unity runs Awake and OnEnable only when an object becomes active, so every field is
            // set before the list and row start.
            root.SetActive(false);
            var results = ScrollList<ScrollListRescrapResult, SearchEntity, RescrapViewComponent>(root);
            results.SpacingInPixel = 50;
            results.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 500);
            var row = Fields.Child<ScrollListElementRescrapResult>(root, "result");
            row.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(800, 50);
            Fields.Set(row, "_title", Fields.Child<Text>(row.gameObject, "title"));
            Fields.Set(row, "_background", Fields.Child<Image>(row.gameObject, "background"));
            // The row is kept inactive as the template that Init copies, so it never shows as a
            // row itself.
            row.gameObject.SetActive(false);
            root.SetActive(true);
            // The row is the template and the view context is null; no view is built in this test.
            results.Init(row.gameObject, null);
            // 100 rows of 50 px with 50 px spacing make content 100·50 + 99·50 = 9950 px tall.
            results.Add(Enumerable.Range(0, 100).Select(k => new SearchEntity { Title = "Title " + k }).ToArray());

            // With a 500 px viewport the scroll range is 9450 px. Half of it puts the viewport's
            // top 4725 px down and its bottom 5225 px down.
            results.ScrollRect.verticalNormalizedPosition = 0.5f;
            // OnScroll is called directly because no frame or event runs to recompute the visible
            // rows.
            results.OnScroll(null);

            // Rows of 50 px every 100 px: the 500 px viewport's centre, 4975 px down, shows rows 47 to 52.
            Assert.Subset(results.GetPool().Select(k => k.Index).ToHashSet(), Enumerable.Range(47, 6).ToHashSet());
        }

        [Fact]
        public void Job60_ResetToEmptyFromTheBar_MakesTheMovieAnUnidentifiedVideo()
        {
            using var server = EditJobTests.SignedIn();

            EditJobTests.Choose(MenuBarContextsEnum.MovieButton, new Button { Id = Movie, Type = ButtonType.Movie, Text = "Arrival of the Tide" }, "UnscrapedView.ManualScrap");

            // The reset is seen as the item's kind changing to Custom. Its scraper id is then
            // checked to be cleared.
            StandIn.Until(() => EditJobTests.Item(server, Movie).Kind == ItemKind.Custom);
            Assert.Null(EditJobTests.Item(server, Movie).ScraperId);
        }

        [Fact]
        public void Job61_ForceMediaInfoFromTheBar_SavesWhatMediainfoReadFromTheFile()
        {
            using var server = EditJobTests.SignedIn();
            using var disk = new LocalDisk();
            // Both files are one-second stereo 16-bit WAVE files, so the analysis has to give the
            // same container, format and channels for each.
            var films = disk.Folder("Films", FolderType.Medias, ("Film.wav", Wave()), ("Episode.wav", Wave()));
            // Settings.Folders is replaced, so this folder's StorageId is the only one the item
            // paths below resolve to.
            RvolutionBusiness.Instance.Settings.Folders = new[] { films };
            EditJobTests.Item(server, Movie).Path = "<" + films.StorageId + ">\\Film.wav";
            EditJobTests.Item(server, Episode).Path = "<" + films.StorageId + ">\\Episode.wav";

            EditJobTests.Choose(MenuBarContextsEnum.MovieSynopsis, new Button { Id = Movie, Type = ButtonType.Movie }, "ContextMenu.ForceMediaInfo");

            StandIn.Until(() => EditJobTests.Item(server, Movie).TechnicalInfo?.Container == "WAV");
            var audio = Assert.Single(EditJobTests.Item(server, Movie).TechnicalInfo.AudioTrackTechnicalInfos);
            Assert.Equal("PCM", audio.Format);
            // Channels is compared as the text "2", matching the two channels in Wave's header.
            Assert.Equal("2", audio.Channels);

            // An episode's row offers the analysis too.
            EditJobTests.Choose(MenuBarContextsEnum.TVShowEpisodeButton, new Button { Id = Episode, Type = ButtonType.TvshowEpisode }, "ContextMenu.ForceMediaInfo");

            StandIn.Until(() => EditJobTests.Item(server, Episode).TechnicalInfo?.Container == "WAV");
        }

        [Fact]
        public void Job62_FirstMenuStep_PreloadsMoviePostersIntoTheSpriteBuffer()
        {
            using var server = EditJobTests.SignedIn();
            var poster = EditJobTests.Item(server, Movie).Poster;
            var theme = ThemeSettingsComponent.Instance.BuildThemeSettings(RvolutionBusiness.Instance.GetDefaultThemeVariation());
            // The poster size comes from the default theme's Poster menu settings, and the buffer
            // lookup below uses the same size.
            var size = theme.MenuSettings.Single(k => k.MenuCode == MenuCode.Poster).TextureSizeInPixel;
            // A poster shown once is in the picture cache, which the preload reads.
            StandIn.Run(VelmeLin.GetPicture(poster, PictureTypeEnum.Poster, size.x, size.y));

            // The auth step is run on its own, with a fresh context, rather than through a full
            // sign-in sequence.
            StandIn.Run(new InitFirstMenuAuthStep().DoWork(new AuthSequenceContext()));

            // The buffer is looked up with the same picture and size as the cache entry made
            // above.
            StandIn.Until(() => RvolutionController.Instance.GetSpriteFromBuffer(poster, size.x, size.y) != null);
        }






        /// <summary>The folders manager's view: its list and the folder row with its texts.</summary>
        /// <summary>What the folder selector's popups (not written) hand back for a folder of a local disk.</summary>
        private static List<FolderSelectorInfo> Chosen(LocalDisk disk, string folder)
        {
            // The list runs from the drives entry down through the disk to the folder: three
            // levels, outermost first.
            return new List<FolderSelectorInfo>
            {
                new FolderSelectorInfo("Local drives", "/Volumes", FolderSelectorEntryType.LocalDrives),
                new FolderSelectorInfo("disk", disk.Root, FolderSelectorEntryType.LocalDisk),
                new FolderSelectorInfo(Path.GetFileName(folder), folder, FolderSelectorEntryType.Folder),
            };
        }

        /// <summary>
        /// The list, the row template and the row's labels are set by field name before the root is
        /// activated.
        /// </summary>
        private static FoldersManagerComponent FoldersManager()
        {
            var root = new GameObject("folders");
            root.SetActive(false);
            var manager = root.AddComponent<FoldersManagerComponent>();
            Fields.Set(manager, "_scrollListFoldersManager", ScrollList<ScrollListFoldersManager, Folder, FoldersManagerComponent>(root));
            // The template row lives under an inactive parent, so it never becomes a live row
            // itself.
            var assets = new GameObject("assets");
            assets.SetActive(false);
            var row = Fields.Child<FoldersManagerEntryComponent>(assets, "folder");
            row.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(800, 50);
            // Each label gets a LocalizationComponent and is set into the row field of the same
            // name.
            foreach (var text in new[] { "_path", "_host", "_folderType" })
            {
                var label = Fields.Child<Text>(row.gameObject, text);
                label.gameObject.AddComponent<LocalizationComponent>();
                Fields.Set(row, text, label);
            }
            Fields.Set(row, "_background", Fields.Child<Image>(row.gameObject, "background"));
            // The manager copies this row for each folder in its list.
            Fields.Set(manager, "_foldersManagerEntryPrefab", row);
            root.SetActive(true);
            return manager;
        }

        /// <summary>The task list's view: its container and a task row with its texts, button and bars.</summary>
        private static TaskNotificatorComponent TaskList()
        {
            // The view stays inactive until every field and the template are set.
            var view = new GameObject("tasks");
            view.SetActive(false);
            view.AddComponent<ViewComponent>();
            var list = view.AddComponent<TaskNotificatorComponent>();
            // Container, empty notice and viewport are separate children, set by field name.
            Fields.Set(list, "_container", Fields.Child<Transform>(view, "container").gameObject);
            Fields.Set(list, "_emptyDisclaimer", Fields.Child<Transform>(view, "empty").gameObject);
            Fields.Set(list, "_viewport", Fields.Child<RectTransform>(view, "viewport"));
            var assets = new GameObject("assets");
            assets.SetActive(false);
            var row = Fields.Child<TaskComponent>(assets, "task");
            // The row carries a GridElement and a DynamicNavigation on its button, next to its
            // texts, canvas group and progress bar.
            row.gameObject.AddComponent<GridElement>();
            row.TaskName = Fields.Child<Text>(row.gameObject, "name");
            row.InfoText = Fields.Child<Text>(row.gameObject, "info");
            row.TaskButton = Fields.Child<UnityEngine.UI.Button>(row.gameObject, "cancel");
            row.TaskButton.gameObject.AddComponent<DynamicNavigation>();
            Fields.Child<Text>(row.TaskButton.gameObject, "caption");
            // The row's canvas group and progress bar are set into private fields by name.
            Fields.Set(row, "_loadingBarCanvasGroup", row.gameObject.AddComponent<CanvasGroup>());
            Fields.Set(row, "_progressBar", Fields.Child<Transform>(row.gameObject, "progress").gameObject);
            Fields.Set(row, "_progressBarSlider", Fields.Child<Slider>(row.gameObject, "slider"));
            // The list copies this template for each task it shows.
            Fields.Set(list, "_taskPrefab", row.gameObject);
            view.SetActive(true);
            return list;
        }

        /// <summary>
        /// The rescrap view with its texts, search field, poster and result list, on the media the
        /// controller gives it: the view, its path text, its search field and its result list.
        /// </summary>
        private static (RescrapViewComponent, Text, InputField, ScrollListRescrapResult) RescrapView(MediaScas media)
        {
            var root = new GameObject("rescrap");
            root.SetActive(false);
            var focus = root.AddComponent<ViewComponent>();
            // FocusOnStart lets the view take the focus once it starts, which the rescrap tests
            // wait for before they focus rows.
            focus.FocusOnStart = true;
            focus.OnCurrentlySelectedChangedAction = new UnityEvent();
            var view = root.AddComponent<RescrapViewComponent>();
            // The media is set before activation, so it is already there when the view starts.
            view.Media = media;
            view.OnSave = new UnityEvent();
            var path = Fields.Child<Text>(root, "path");
            Fields.Set(view, "_pathtext", path);
            Fields.Set(view, "_titleText", Fields.Child<Text>(root, "title"));
            var search = Fields.Child<InputField>(root, "search");
            search.placeholder = Fields.Child<Text>(search.gameObject, "placeholder");
            Fields.Set(view, "_searchInputField", search);
            Fields.Set(view, "_poster", Fields.Child<Image>(root, "poster"));
            // The result list is made on the same root, so it starts with the view when the root
            // is activated.
            var results = ScrollList<ScrollListRescrapResult, SearchEntity, RescrapViewComponent>(root);
            Fields.Set(view, "_scrollListScrapResult", results);
            var assets = new GameObject("assets");
            assets.SetActive(false);
            var row = Fields.Child<ScrollListElementRescrapResult>(assets, "result");
            row.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(800, 50);
            Fields.Set(row, "_title", Fields.Child<Text>(row.gameObject, "title"));
            Fields.Set(row, "_background", Fields.Child<Image>(row.gameObject, "background"));
            // The view copies this template row for each search result.
            Fields.Set(view, "_rescrapResultEntryPrefab", row.gameObject);
            root.SetActive(true);
            // The view, path text, search field and result list are returned together so the tests
            // can drive and read them.
            return (view, path, search, results);
        }

        /// <summary>The identification errors' view with its list, row, identify button and texts.</summary>
        private static (ScasErrorPopupComponent, ScrollListScasMediaError) ScasErrorPopup()
        {
            var root = new GameObject("errors");
            root.SetActive(false);
            root.AddComponent<ViewComponent>();
            var popup = root.AddComponent<ScasErrorPopupComponent>();
            Fields.Set(popup, "_autoScrapContainer", Fields.Child<Transform>(root, "auto").gameObject);
            popup.Identify = Fields.Child<UnityEngine.UI.Button>(root, "identify");
            popup.TextInfoAboutButtonSelected = Fields.Child<Text>(root, "info");
            // The list is built by ScrollList on the popup's root and assigned to the popup's
            // public field.
            popup.ScasErrElemContainer = ScrollList<ScrollListScasMediaError, MediaScas, ScasErrorPopupComponent>(root);
            var assets = new GameObject("assets");
            assets.SetActive(false);
            var row = Fields.Child<ScrollListElementScasMediaError>(assets, "error");
            row.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(800, 50);
            Fields.Set(row, "_type", Fields.Child<Text>(row.gameObject, "type"));
            var path = Fields.Child<Text>(row.gameObject, "path");
            // The path label gets a StringBuffer component next to its Text.
            path.gameObject.AddComponent<StringBuffer>();
            Fields.Set(row, "_path", path);
            Fields.Set(row, "_background", Fields.Child<Image>(row.gameObject, "background"));
            // The "empty" child is the row's scrap-empty part, set into the row's _scrapEmpty
            // field.
            Fields.Set(row, "_scrapEmpty", Fields.Child<Transform>(row.gameObject, "empty").gameObject);
            popup.ScasErrorElemPrefab = row.gameObject;
            root.SetActive(true);
            // The popup and the list it holds are returned together, so the test can read the rows
            // and reach the identify button.
            return (popup, popup.ScasErrElemContainer);
        }

        /// <summary>A vertical scroll list with its content and navigation triggers, as its view has it.</summary>
        internal static T ScrollList<T, TModel, TContext>(GameObject parent) where T : ScrollListComponent<TModel, TContext>
        {
            // The list is made as a child named "list" of the parent.
            var list = Fields.Child<T>(parent, "list");
            list.IsVertical = true;
            list.PaddingInPixel = new RectOffset();
            list.AdditionalMarginInViewportInPixel = new RectOffset();
            // A RectTransform is reused if there is one, otherwise added. The 800×3000 size is
            // what every list built here gets.
            var rect = list.GetComponent<RectTransform>() ?? list.gameObject.AddComponent<RectTransform>();
            rect.sizeDelta = new Vector2(800, 3000);
            var content = Fields.Child<RectTransform>(list.gameObject, "content");
            (list.GetComponent<ScrollRect>() ?? list.gameObject.AddComponent<ScrollRect>()).content = content;
            // Each trigger button gets a TriggerSelectableComponent, whose tag is the button's
            // name.
            foreach (var tag in new[] { "entrance", "triggerup", "triggerdown", "triggerleft", "triggerright" })
            {
                Fields.Child<UnityEngine.UI.Button>(list.gameObject, tag).gameObject.AddComponent<TriggerSelectableComponent>().tag = tag;
            }
            return list;
        }

        /// <summary>PCM WAVE silence, two channels, 16 bits a sample.</summary>
        internal static byte[] Wave(int seconds = 1)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // 8000 samples a second × 2 channels × 2 bytes a sample gives 32000 data bytes for
            // each second.
            var size = 8000 * 2 * 2 * seconds;
            // A u8 literal is written as raw bytes with no length prefix, as the RIFF tag needs.
            // Write(string) would add a length prefix.
            writer.Write("RIFF"u8);
            // The RIFF size counts everything after this field: 4 bytes of "WAVE", the 24-byte fmt
            // chunk and the 8-byte data header, so 36 bytes plus the data. One second gives 32036.
            writer.Write(36 + size);
            writer.Write("WAVEfmt "u8);
            // The fmt chunk is 16 bytes: format 1 (PCM), 2 channels, 8000 Hz, 32000 bytes a
            // second, 4-byte blocks and 16 bits a sample.
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)2);
            writer.Write(8000);
            writer.Write(8000 * 2 * 2);
            writer.Write((short)4);
            writer.Write((short)16);
            writer.Write("data"u8);
            writer.Write(size);
            // The zeroed data is silence, since 16-bit PCM samples are signed and zero is the
            // midpoint.
            writer.Write(new byte[size]);
            return stream.ToArray();
        }

        /// <summary>
        /// A local disk as the macOS path helper finds them, under /Volumes: folders with their
        /// storage id file and the files written in them; deleted when disposed.
        /// </summary>
        internal sealed class LocalDisk : IDisposable
        {
            /// <summary>
            /// The Guid in "N" format gives 32 hex digits without dashes, so every disk gets its
            /// own folder under /Volumes.
            /// </summary>
            public string Root { get; } = Path.Combine("/Volumes", "test-" + Guid.NewGuid().ToString("N"));

            public Folder Folder(string name, FolderType type, params (string Name, byte[] Bytes)[] files)
            {
                // Each folder gets a new StorageId, which the scanned item paths use in their
                // "<id>\\name" form.
                var folder = new Folder { Path = name, Type = type, StorageId = Guid.NewGuid() };
                var path = Directory.CreateDirectory(Path.Combine(Root, name)).FullName;
                // The storage id file holds the folder's id as JSON. This lets the folder's files
                // be matched to this Folder entry.
                File.WriteAllText(Path.Combine(path, ".ValvatroInfo.dat"), "{\"StorageId\":\"" + folder.StorageId + "\"}");
                foreach (var file in files)
                {
                    File.WriteAllBytes(Path.Combine(path, file.Name), file.Bytes);
                }
                return folder;
            }

            public void Dispose()
            {
                // The delete is recursive, so it removes the folders, their id files and the WAVE
                // files together.
                Directory.Delete(Root, true);
            }
        }
    }
}
