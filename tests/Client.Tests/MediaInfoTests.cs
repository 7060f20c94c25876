using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Assets.Scripts.Components.MediaInfo;
using Assets.Scripts.Helpers.AnalyseHelpers.MediaInfoHelpers;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// A forced MediaInfo analysis runs Debian's mediainfo, at the path the macOS helper uses, on a
    /// media file the test wrote, and turns its XML into the technical information the force job
    /// sends the server. The job starts at the analysis of the mounted path (ForceMediaInfoCoroutine
    /// asks the server for the media first).
    /// </summary>
    public class MediaInfoTests
    {
        [Fact]
        public void AnalyseFile_Forced_GivesWhatMediainfoReadFromTheFile()
        {
            var path = Path.Combine(Application.persistentDataPath, "Film.wav");
            File.WriteAllBytes(path, Wave(channels: 2, rate: 8000, seconds: 1));
            new GameObject("helpers").AddComponent<OsxMediaInfoHelper>();
            var worker = new GameObject("worker").AddComponent<MediaInfoWorkerComponent>();
            var done = false;
            MediaInfoResultContainer result = null;

            worker.StartCoroutine(worker.AnalyseFile(path, true, k => { result = k; done = true; }, Guid.NewGuid()));
            var watch = Stopwatch.StartNew();
            while (!done && watch.Elapsed.TotalSeconds < 20)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(10);
            }

            Assert.True(result?.IsForced);
            var technicalInfo = result.TechnicalInfo;
            Assert.Equal("WAV", technicalInfo.Container);
            var audio = Assert.Single(technicalInfo.AudioTrackTechnicalInfos);
            Assert.Equal("PCM", audio.Format);
            Assert.Equal("2", audio.Channels);
            EngineLoop.Reset();
        }

        /// <summary>A PCM WAVE file of silence, 16 bits a sample.</summary>
        private static byte[] Wave(short channels, int rate, int seconds)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            var size = rate * channels * 2 * seconds;
            writer.Write("RIFF"u8);
            writer.Write(36 + size);
            writer.Write("WAVEfmt "u8);
            writer.Write(16);
            writer.Write((short)1);
            writer.Write(channels);
            writer.Write(rate);
            writer.Write(rate * channels * 2);
            writer.Write((short)(channels * 2));
            writer.Write((short)16);
            writer.Write("data"u8);
            writer.Write(size);
            writer.Write(new byte[size]);
            return stream.ToArray();
        }
    }
}
