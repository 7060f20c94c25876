using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers.PlayerHelpers;
using Rvolution.Api.Common;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// A media played on this machine starts the player, at the path the macOS helper uses, with the
    /// media's path. The job starts at the play overlay's call of the player helper, with the path
    /// the overlay resolved (PlaySelected asks the server for the media first).
    /// </summary>
    public class PlayerTests
    {
        [Fact]
        public void PlayVideo_WithTheIntegratedPlayer_StartsMpvWithTheMediasPath()
        {
            RvolutionBusiness.Reset();
            RvolutionBusiness.Instance.Settings = new Settings { UseIntegratedPlayer = true };
            var path = Path.Combine(Application.persistentDataPath, "The Film.mkv");
            File.WriteAllBytes(path, new byte[0]);
            var log = Environment.GetEnvironmentVariable("PLAYER_LOG");
            File.Delete(log);
            var helper = new GameObject("helpers").AddComponent<OSXPlayerHelper>();
            PlayErrorCode? played = null;

            helper.StartCoroutine(helper.PlayVideo(new PlayBackOptions(), path, new Media { Path = path }, k => played = k));
            var watch = Stopwatch.StartNew();
            while ((played == null || !File.Exists(log)) && watch.Elapsed.TotalSeconds < 10)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(10);
            }

            Assert.Equal(PlayErrorCode.None, played);
            var record = File.ReadAllLines(log).Single().Split('\t');
            // The player stand-in plays until it is killed.
            Process.GetProcessById(int.Parse(record[0])).Kill();
            Assert.Equal("mpv", record[1]);
            Assert.Equal(path, record.Last());
            EngineLoop.Reset();
        }
    }
}
