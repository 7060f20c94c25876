using System.IO;
using Assets.Scripts.Business.Pictures;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The picture download manager that keeps its own pending list, asked for a poster of the
    /// server stand-in.
    /// </summary>
    public class PictureDownloadTests
    {
        [Fact]
        public void RvolutionManager_ServerPicture_IsWrittenWhenTheAskEnds()
        {
            using var server = StandIn.Start();
            var poster = EditJobTests.Item(server, EditJobTests.Movie).Poster;
            var manager = new GameObject("pictures").AddComponent<RvolutionPictureDownloadManager>();
            EngineLoop.RunFrame();
            var dest = Path.Combine(Application.persistentDataPath, "pictures", poster + "_128x64.jpg");

            StandIn.Run(manager.AskDownloadFromRvolutionServer(poster, 128, 64, dest));

            Assert.True(File.Exists(dest));
        }
    }
}
