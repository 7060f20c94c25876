using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;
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
        private static readonly Guid ArrivalOfTheTide = new Guid("00000000-0000-4000-8000-000000000101");

        [Fact]
        public void Job33_PlayAMedia_StartsThePlayerOnItsFileOnTheLocalDrive()
        {
            using var server = StandIn.Start();
            BrowseJobTests.SignedInScene();
            // The movies folder's drive, as the macOS helpers find it: a volume whose folder
            // carries the storage id the server's paths name.
            var drive = Directory.CreateDirectory("/Volumes/client-tests-" + Guid.NewGuid().ToString("N")).FullName;
            try
            {
                var movies = Directory.CreateDirectory(Path.Combine(drive, "Movies")).FullName;
                File.WriteAllText(Path.Combine(movies, ".ValvatroInfo.dat"), "{\"StorageId\":\"00000000-0000-4000-8000-000000000901\"}");
                var film = Path.Combine(movies, "Arrival of the Tide (2016).mkv");
                File.WriteAllBytes(film, new byte[0]);
                var log = Environment.GetEnvironmentVariable("PLAYER_LOG");
                File.Delete(log);
                // PlaySelected asks the server for the media, then opens the play overlay's view
                // (not written) with it: the overlay's component on a plain object, as it fills it.
                MediaResult media = null;
                StandIn.Run(VelmeLin.GetMedia(ArrivalOfTheTide, k => media = k));
                var overlay = new GameObject("SynopsisMedia");
                overlay.transform.SetParent(RvolutionController.Instance.PopupSection.transform);
                var launcher = overlay.AddComponent<SynopsisVideoLauncherComponent>();
                launcher.MediaButton = new Button { Id = ArrivalOfTheTide, Type = ButtonType.Movie };
                launcher.Media = media.MediaInfo;

                BrowseJobTests.RunUntil(() => File.Exists(log) && launcher == null);

                var record = File.ReadAllLines(log).Single().Split('\t');
                // The player stand-in plays until it is killed.
                Process.GetProcessById(int.Parse(record[0])).Kill();
                Assert.Equal("mpv", record[1]);
                Assert.Equal(film, record.Last());
            }
            finally
            {
                Directory.Delete(drive, true);
            }
        }
    }
}
