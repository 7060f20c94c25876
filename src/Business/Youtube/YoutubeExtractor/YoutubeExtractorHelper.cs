/*
 * Turns a YouTube link into a stream URL: TryNormalizeYoutubeUrl rewrites short, embed and /v/
 * forms into a watch URL holding only the video id, and GetDownloadUrl hands that URL to
 * YouTube.Default from VideoLibrary and returns the video's Uri. Init is a coroutine that can
 * replace the three built-in regex patterns with fetched ones.
 */
using Assets.Scripts.Helpers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Business.Youtube.YoutubeExtractor
{
    using System;

    using Assets.Scripts.Business.Youtube.YoutubeExtractor;
    using VideoLibrary;
    using System.Net.Http;
    using Rvolution.Api.Common.Results;
    using System.Linq;

    public static class YoutubeExtractorHelper
    {
        /// <summary>
        /// Set only after the fetch returns a result; a null result keeps the current patterns and
        /// leaves this false, so a later Init call tries again.
        /// </summary>
        static bool _isInit;

        static string _dataRegex = "var\\sytInitialPlayerResponse\\s=\\s(\\{.+?\\});";
        static string _titleRegex = "\"videoDetails\":{.*?\"title\":\"(?<Title>.*?)\".*?";
        static string _videoRegex = "{\"itag\":(?<Itag>[\\d]+),\"url\":\"(?<Url>.*?)\",.*?(?<Cipher>\"cipher\")?.*?}";

        public static IEnumerator Init()
        {
            if (_isInit)
                yield break;

            GetYoutubeRegexResult result = null;
            yield return RvolutionCloudClient.GetYoutubeRegex(k =>
            {
                result = k;
            });
            if (result != null)
            {
                _isInit = true;
                _dataRegex = result.DataRegex;
                _titleRegex = result.TitleRegex;
                _videoRegex = result.VideoRegex;
            }
        }

        static bool IsInit()
        {
            // True when any pattern is non-empty; as all three start with built-in values, it
            // turns false only if Init stored empty patterns in all three.
            return !string.IsNullOrEmpty(_dataRegex) || !string.IsNullOrEmpty(_titleRegex) || !string.IsNullOrEmpty(_videoRegex);
        }

        public static string GetDownloadUrl(string videoUrl)
        {
            if (!IsInit())
                return null;

            if (videoUrl == null)
                throw new ArgumentNullException("videoUrl");

            // Links that still carry no v parameter after normalization are rejected here.
            if (!TryNormalizeYoutubeUrl(videoUrl, out videoUrl))
                throw new ArgumentException("URL is not a valid youtube URL!");

            try
            {
                var video = YouTube.Default.GetVideo(videoUrl);

                if (video == null)
                    return null;

                return video.Uri;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static bool TryNormalizeYoutubeUrl(string url, out string normalizedUrl)
        {
            url = url.Trim();

            url = url.Replace("youtu.be/", "youtube.com/watch?v=");
            url = url.Replace("www.youtube", "youtube");
            url = url.Replace("youtube.com/embed/", "youtube.com/watch?v=");

            // A short or embed link may already have had a query; its '?' now follows the id.
            int firstQuery = url.IndexOf('?');
            if (firstQuery >= 0)
                url = url.Substring(0, firstQuery + 1) + url.Substring(firstQuery + 1).Replace('?', '&');

            // The path /v/abc becomes /watch?v=abc under the fixed host, dropping any query; new
            // Uri needs an absolute URL here, so this form must include a scheme.
            if (url.Contains("/v/"))
                url = "http://youtube.com" + new Uri(url).AbsolutePath.Replace("/v/", "/watch?v=");

            url = url.Replace("/watch#", "/watch?");

            IDictionary<string, string> query = HttpHelper.ParseYoutubeQueryString(url);

            string v;
            if (!query.TryGetValue("v", out v))
            {
                normalizedUrl = null;
                return false;
            }

            // Trace: a short link with id abc and query t=5 becomes a watch URL whose query reads
            // v=abc&t=5; parsing yields v = abc and t = 5, and only v is kept in the rebuilt URL.
            normalizedUrl = "http://youtube.com/watch?v=" + v;
            return true;
        }
    }
}
