/*
 * Runs playback jobs against a started StandIn server. Each test signs in, picks the favourite
 * movie or an episode, and triggers an action: a bar item, a synopsis submit, or a private
 * coroutine invoked by reflection. It then pumps frames with BrowseJobTests.RunUntil until an
 * effect can be seen. Player launches are read from the tab-separated records appended to the file
 * named by PLAYER_LOG; each record starts with a process id, which the test kills. Cached media
 * are compared byte for byte with the base64 blobs held in server.State.Blobs.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Business;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.AmbiantMode;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Theme;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using Button = Rvolution.Api.Common.Button;

namespace Client.Tests
{
    /// <summary>
    /// What plays or shows around the selected item, on the scene start/ builds signed in to the
    /// server stand-in behind the licence step (BrowseJobTests.SignedInScene): a media played on
    /// this machine, a trailer, the soundtrack, the animated background, the server's notices.
    /// The player stand-in records what it was asked to play in PLAYER_LOG.
    /// </summary>
    public class PlaybackJobTests
    {
        /// <summary>
        /// Id of the movie that Job33, Job39, Job34 and Job40 all use; each looks it up in the
        /// favourites list or in server.State by this value.
        /// </summary>
        private static readonly Guid ArrivalOfTheTide = new Guid("00000000-0000-4000-8000-000000000101");
        /// <summary>
        /// Id of an episode item. Job33 rewrites its server Path so that it resolves to the episode
        /// file created on the test drive.
        /// </summary>
        private static readonly Guid Episode = new Guid("00000000-0000-4000-8000-000000000212");

        /// <summary>
        /// Two plays share one log file. Play i must add exactly record i, which is why the log is
        /// deleted before the loop and then checked by its line count.
        /// </summary>
        [Fact]
        public void Job33_PlayAMedia_StartsThePlayerOnItsFileOnTheLocalDrive()
        {
            // The using disposes the signed-in server when the method scope ends, after the
            // finally below has already removed the drive.
            using var server = EditJobTests.SignedIn();
            // The movies folder's drive, as the macOS helpers find it: a volume whose folder
            // carries the storage id the server's paths name.
            var drive = Directory.CreateDirectory("/Volumes/client-tests-" + Guid.NewGuid().ToString("N")).FullName;
            // Everything that touches the drive is inside the try, so the folder under /Volumes is
            // deleted even when an assertion fails.
            try
            {
                var movies = Directory.CreateDirectory(Path.Combine(drive, "Movies")).FullName;
                // The hidden info file ties this Movies folder to the storage id that opens the
                // episode's server path set below, so that the path resolves to this folder.
                File.WriteAllText(Path.Combine(movies, ".ValvatroInfo.dat"), "{\"StorageId\":\"00000000-0000-4000-8000-000000000901\"}");
                var film = Path.Combine(movies, "Arrival of the Tide (2016).mkv");
                // Empty files are enough, because only their paths are compared with the player
                // log.
                File.WriteAllBytes(film, new byte[0]);
                var episode = Path.Combine(movies, "S01E01.mkv");
                File.WriteAllBytes(episode, new byte[0]);
                // The server path is the storage id in angle brackets, then a backslash and a
                // relative name. The client has to turn it into Movies/S01E01.mkv on this drive,
                // which is then compared with the record's last field.
                EditJobTests.Item(server, Episode).Path = "<00000000-0000-4000-8000-000000000901>\\S01E01.mkv";
                // PLAYER_LOG comes from the environment. Deleting it first means that every record
                // counted below comes from this test's plays.
                var log = Environment.GetEnvironmentVariable("PLAYER_LOG");
                File.Delete(log);
                // PlaySelected asks the server for the media, then opens the play overlay's view
                // with it, which the build holds.
                Fields.Prefab<SynopsisVideoLauncherComponent>("ContextualViews/PlayOverlay/SynopsisMedia");
                // Each tuple holds the bar context for the button kind, the button to play, and
                // the file the player must receive.
                var plays = new[]
                {
                    (Context: MenuBarContextsEnum.MovieButton, Item: new Button { Id = ArrivalOfTheTide, Type = ButtonType.Movie }, File: film),
                    (Context: MenuBarContextsEnum.TVShowEpisodeButton, Item: new Button { Id = Episode, Type = ButtonType.TvshowEpisode }, File: episode),
                };
                for (var i = 0; i < plays.Length; i++)
                {
                    // Picks the ContextMenu.Play entry of the bar for this context and button.
                    EditJobTests.Choose(plays[i].Context, plays[i].Item, "ContextMenu.Play");

                    // The wait has two conditions: the log holds one more line, and the play
                    // overlay's launcher has left the popup section. The second keeps the next
                    // iteration from starting while the previous launch is still on screen.
                    BrowseJobTests.RunUntil(() => File.Exists(log) && File.ReadAllLines(log).Length == i + 1
                        && RvolutionController.Instance.PopupSection.GetComponentInChildren<SynopsisVideoLauncherComponent>() == null);

                    // Fields are tab-separated: the first is the process id, the second the
                    // player's name, and the last the file it was given.
                    var record = File.ReadAllLines(log)[i].Split('\t');
                    // The player stand-in plays until it is killed.
                    Process.GetProcessById(int.Parse(record[0])).Kill();
                    Assert.Equal("mpv", record[1]);
                    Assert.Equal(plays[i].File, record.Last());
                }
            }
            finally
            {
                // Recursive delete of the drive folder, including Movies and its files.
                Directory.Delete(drive, true);
            }
        }

        [Fact]
        public void Job39_Soundtrack_OfTheItemShownInTheSynopsis_IsFetchedAndPlayed()
        {
            // Emptying and recreating the soundtrack cache means the file checked at the end can
            // only have been written by this fetch.
            using var server = StandIn.Start();
            // No soundtrack cached by the tests before: this one is fetched from the server.
            Directory.Delete(BusinessPath.Instance.SoundtrackPath, true);
            Directory.CreateDirectory(BusinessPath.Instance.SoundtrackPath);
            // Set before SignedInScene, so the settings the scene reads already allow sound on the
            // synopsis.
            server.State.Settings.SoundOnSynopsis = true;
            var controller = BrowseJobTests.SignedInScene();
            var movie = BrowseJobTests.OpenFavourites().Buttons.Single(k => k.Id == ArrivalOfTheTide);
            // A button listed before the server had its soundtrack: the client asks for its id.
            movie.DefaultSoundtrackId = null;
            // The synopsis view on screen: it starts, takes the focus and the menu turns ready.
            var synopsis = new GameObject("assets");
            // Kept inactive, so components added under it get no Awake or Start while they are
            // being configured.
            synopsis.SetActive(false);
            // The ViewComponent on the child that carries the SynopsisComponent. The fields set
            // next are the ones it uses once it starts.
            var view = Fields.Child<SynopsisComponent>(synopsis, "MovieSynopsis").GetComponent<ViewComponent>();
            view.ScrollListModuleBehaviour = ScrollListModuleBehaviour.Unmodified;
            view.FocusOnStart = true;
            view.OnPlay = new UnityEvent();
            view.OnCurrentlySelectedChangedAction = new UnityEvent();
            // The Dark theme's MovieSynopsis now points at this object, so opening the movie under
            // that theme shows this configured view.
            RvolutionVideoThemeManager.GetThemeDefinition("Dark").MovieSynopsis = view.gameObject;

            // Submitting the button opens its synopsis. The soundtrack request for the item
            // follows from there.
            BrowseJobTests.Submit(movie);
            // The controller's AudioSource; its isPlaying flag ends the wait.
            var audio = controller.GetComponent<AudioSource>();
            BrowseJobTests.RunUntil(() => audio.isPlaying);

            // The cached file is named after the soundtrack id, and the clip's name must end with
            // that full path.
            var cached = Path.Combine(BusinessPath.Instance.SoundtrackPath, "soundtrack-101");
            Assert.EndsWith(cached, audio.clip.name);
            // Byte-for-byte comparison with the base64 blob that the server holds under the same
            // key.
            Assert.Equal(Convert.FromBase64String(server.State.Blobs["soundtrack-101"]), File.ReadAllBytes(cached));
            // A non-zero check time shows the server was asked for the item's soundtrack id, which
            // the null DefaultSoundtrackId set above forces.
            Assert.NotEqual(0, server.State.Items.Single(k => k.Id == ArrivalOfTheTide).LastTimeDefaultSoundtrackChecked);
        }

        [Fact]
        public void Job34_Trailer_FromTheBarOfAMovie_StartsThePlayerOnTheServersLink()
        {
            using var server = StandIn.Start();
            BrowseJobTests.SignedInScene();
            var log = Environment.GetEnvironmentVariable("PLAYER_LOG");
            // Deleting the log makes Single below fail if an earlier launch left a record.
            File.Delete(log);
            var movie = BrowseJobTests.OpenFavourites().Buttons.Single(k => k.Id == ArrivalOfTheTide);

            // BarItem finds the entry by its key in the MovieButton bar, and OnClick runs it as a
            // click would.
            BrowseJobTests.BarItem(MenuBarContextsEnum.MovieButton, movie, "ContextMenu.LaunchTrailer").OnClick();
            // Waits until the log exists and the controller no longer reports a trailer starting,
            // so the record is complete when it is read.
            BrowseJobTests.RunUntil(() => File.Exists(log) && !RvolutionController.Instance.IsTrailerStarting);

            var record = File.ReadAllLines(log).Single().Split('\t');
            Process.GetProcessById(int.Parse(record[0])).Kill();
            Assert.Equal("mpv", record[1]);
            // The player receives the server's link, built from BaseUrl plus the trailer path, not
            // a local file.
            Assert.Equal(server.State.BaseUrl + "/trailers/tt0000101.mp4", record.Last());
        }

        [Fact]
        public void Job32_ServerNotification_ShowsAsAToastOnce()
        {
            using var server = StandIn.Start();
            var controller = BrowseJobTests.SignedInScene();
            server.State.LastUserLicenceCheckTicks = DateTime.UtcNow.Ticks;
            server.State.Notifications.Add(new Notification { Vid = "SCAS", Color = "red" });

            // One poll of the server state, as the controller's InvokeRepeating runs it.
            StandIn.Run((IEnumerator)typeof(RvolutionController).GetMethod("GetApplicationStateCoroutine", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(controller, null));

            // The toast's Container child is what NotificatorComponent shows; its being active
            // means it is on screen.
            var toast = NotificatorComponent.Instance.transform.Find("Container");
            Assert.True(toast.gameObject.activeSelf);
            Assert.Equal("Identification finished", toast.GetComponentInChildren<Text>().text);
            // After one poll the notice has been taken off the server's list, so a later poll has
            // nothing to show again.
            Assert.Empty(server.State.Notifications);
        }

        [Fact]
        public void Job40_AnimatedBackground_ShownForTheItem_ThenSwitchedOffFromTheBar()
        {
            using var server = StandIn.Start();
            var controller = BrowseJobTests.SignedInScene();
            // Enabled before the check, so the item counts as having its animated background on.
            RvolutionBusiness.Instance.Settings.IsAnimatedBackgroundEnabledByDefault = true;
            var movie = BrowseJobTests.OpenFavourites().Buttons.Single(k => k.Id == ArrivalOfTheTide);

            // Runs the check to the end. The background's VideoPlayer then holds the URL of the
            // file it plays.
            StandIn.Run(controller.AnimatedBackgroundManager.CheckAnimatedBackgroundCoroutine(movie));
            var video = controller.BackgroundManager.GetComponent<VideoPlayer>();
            // Read before the toggle, because switching the background off can change what the
            // player holds.
            var played = video.url;
            // Setting the toggle to false is saved on the server's item, and RunUntil waits for
            // that change.
            BrowseJobTests.BarItem(MenuBarContextsEnum.MovieSynopsis, movie, "ContextMenu.ToggleIsAnimatedBackgroundEnabled").OnToggleValueChange(false);
            var item = server.State.Items.Single(k => k.Id == ArrivalOfTheTide);
            BrowseJobTests.RunUntil(() => !item.IsAnimatedBackgroundEnabled);

            // The played URL is a local file: its name ends with the blob key, and its bytes match
            // the server's blob.
            Assert.EndsWith("animated-101.mp4", played);
            Assert.Equal(Convert.FromBase64String(server.State.Blobs["animated-101"]), File.ReadAllBytes(played));
        }
    }
}
