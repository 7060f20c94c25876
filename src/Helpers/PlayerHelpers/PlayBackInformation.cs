/*
 * Holds one playback's data: the playable path, the display path, the media, the options and the
 * UTC start time. Creating it publishes the display path to StartVideoService. Dispose clears that
 * value only if the service still shows this object's path, so a newer playback's value is kept.
 * IsUrl and IsFileExist are recomputed on every read.
 */
using Assets.Scripts.Business.Services.StartVideo;
using Assets.Scripts.Helpers.AnalyseHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using System;
using System.Collections.Generic;
using System.IO;

namespace Assets.Scripts.Helpers.PlayerHelpers
{
    public class PlayBackInformation : IDisposable
    {
        public DateTime StartTime { get; private set; }

        /// <summary>
        /// The path that can be accessed to play the media
        /// </summary>
        public string ContextualPath { get; private set; }

        /// <summary>
        /// The path that will be displayed in the UI
        /// </summary>
        public string MediaToDisplay { get; private set; } 

        public Rvolution.Api.Common.Media CurrentMedia { get; private set; }

        public bool IsUrl => ContextualPath.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase) ||
                    ContextualPath.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase);

        public bool IsFileExist => File.Exists(ContextualPath) || Directory.Exists(ContextualPath);

        public MediaFileType MediaFileType { get; set; }

        public PlayBackOptions PlayBackOptions { get; private set; }
        public bool IsLaunchCanceled { get; set; }
        public List<string> DemoTrailersToPlay { get; set; } = new List<string>();

        public PlayBackInformation(string contextualPath, Rvolution.Api.Common.Media media,
            PlayBackOptions playBackOptions)
        {
            // Normalize converts to Unicode form C, so composed and decomposed accented names
            // become the same string; the contextual path must not be null.
            ContextualPath = contextualPath.Normalize();
            // A null media gives a null display path.
            MediaToDisplay = AbstractPathHelper.GetUiPath(media?.Path);
            StartVideoService.SetMedia(MediaToDisplay);
            CurrentMedia = media;
            PlayBackOptions = playBackOptions;
            StartTime = DateTime.UtcNow;
        }

        public void Dispose()
        {
            // A later playback may have replaced the published value, and in that case it is left
            // in place.
            if (StartVideoService.MediaToDisplay == MediaToDisplay)
            {
                StartVideoService.SetMedia(null);
            }
        }
    }
}
