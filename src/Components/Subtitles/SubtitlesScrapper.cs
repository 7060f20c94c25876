/*
 * SubtitlesInfo holds the identifiers, language and download count of one subtitle file.
 * SubtitlesScraper.DownloadSubtitle fetches a subtitle over HTTP and saves it beside the video as
 * the video name plus language code, with ".Forced" for forced subtitles and the .srt extension.
 * It then runs ExternalSubtitles.CleanSubtitle on the saved file and reports the outcome as an
 * ErrorCode.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Helpers.AnalyseHelpers;

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;


using UnityEngine;

using Rvolution.Api.Common;
using System.Threading.Tasks;

namespace Assets.Scripts.Components.Subtitles
{
    public class SubtitlesInfo
    {
        public string IDSubtitleFile { get; set; }
        public string ISO639 { get; set; }
        public string SubLanguageID { get; set; }
        public string LanguageName { get; set; }
        public string SubDownloadsCnt { get; set; }
    }

    public class SubtitlesScraper
    {
        public ErrorCode DownloadSubtitle(string subtitleUrl, string languageCode, string filePath, bool forced)
        {
            // Blank inputs are rejected before any file system or network access.
            if (string.IsNullOrWhiteSpace(subtitleUrl) || string.IsNullOrWhiteSpace(filePath))
            {
                return ErrorCode.ErrorWithDownload;
            }
            
            // The path may be either a file or a directory; if it is neither, the call returns
            // VideoFileNotFound.
            if (!File.Exists(filePath) && !Directory.Exists(filePath))
            {
                return ErrorCode.VideoFileNotFound;
            }

            string subtitleFileName = GetSubtitleFilename(filePath, languageCode, forced);

            if (subtitleFileName == null)
            {
                return ErrorCode.ErrorWithDownload;
            }

            // The subtitle is written into the directory that contains filePath, even when
            // filePath is itself a directory.
            string directory = Path.GetDirectoryName(filePath);

            using (var client = new HttpClient())
            {
                // Blocks the caller until the whole download ends.
                var task = Task.Run(() => client.GetAsync(subtitleUrl));
                task.Wait();

                // A non-success status code returns an error. Network failures are not caught and
                // surface from Wait as an AggregateException.
                if (!task.Result.IsSuccessStatusCode)
                {
                    return ErrorCode.ErrorWithDownload;
                }

                var data = task.Result.Content.ReadAsByteArrayAsync().Result;
                string filePathDest = Path.Combine(directory, subtitleFileName);

                // An existing subtitle file with the same name is overwritten.
                File.WriteAllBytes(filePathDest, data);

                ExternalSubtitles.CleanSubtitle(filePathDest, false);
                
                // The file's existence is checked after cleaning, so the result reflects what
                // remains on disk.
                return File.Exists(filePathDest) ? ErrorCode.Success : ErrorCode.NoSubtitleFound;
            }
        }

        /// <summary>
        /// For example, "Movie.mkv" with "fr" gives "Movie.fr.srt", or "Movie.fr.Forced.srt" when
        /// forced is true.
        /// </summary>
        private static string GetSubtitleFilename(string path, string languageCode, bool forced)
        {
            if (forced)
                return $"{Path.GetFileNameWithoutExtension(path)}.{languageCode}.Forced.srt";
            return $"{Path.GetFileNameWithoutExtension(path)}.{languageCode}.srt";
        }

        public bool ObsoleteDownloadSub(string subtitleid, string path, string SubLanguageID)
        {
            try
            {
                return true;
            }
            catch
            {
                return false;
            }
        }

        public SubtitlesInfo[] GetAvailableLanguage(string tmdbId, string[] languages, ItemType itemType, string tvshowname, string season, string episode)
        {
            if (tmdbId == null) return null;
            string langStr = string.Join(",", languages);

            List<SubtitlesInfo> result = null;

            return result?.ToArray();
        }
    }
}
