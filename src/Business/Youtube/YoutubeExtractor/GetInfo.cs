/*
 * Builds the URL of a YouTube thumbnail image for a video id by choosing the image file name from
 * a quality value; the id is inserted as given, without escaping or validation.
 */
using Assets.Scripts.Helpers;
using Rvolution.Api.Common.Results;
using UnityEngine;

namespace Assets.Scripts.Business.Youtube.YoutubeExtractor
{
    public class GetInfo
    {
        /// <summary>
        /// Each member maps to one thumbnail file name in GetThumbnails, from default.jpg up to
        /// maxresdefault.jpg.
        /// </summary>
        public enum ThumbnailYoutubeQuality
        {
            Default,
            HqDefault,
            MqDefault,
            SdDefault,
            MaxResDefault
        }

        /// <summary>
        /// A null idYoutube is formatted by string.Format as an empty string, so the result then
        /// has an empty id segment.
        /// </summary>
        public static string GetThumbnails(string idYoutube, ThumbnailYoutubeQuality quality)
        {
            string result;

            switch (quality)
            {
                case ThumbnailYoutubeQuality.Default:
                    result = string.Format("http://img.youtube.com/vi/{0}/default.jpg", idYoutube);
                    break;

                case ThumbnailYoutubeQuality.HqDefault:
                    result = string.Format("http://img.youtube.com/vi/{0}/hqdefault.jpg", idYoutube);
                    break;

                case ThumbnailYoutubeQuality.MqDefault:
                    result = string.Format("http://img.youtube.com/vi/{0}/mqdefault.jpg", idYoutube);
                    break;

                case ThumbnailYoutubeQuality.SdDefault:
                    result = string.Format("http://img.youtube.com/vi/{0}/sddefault.jpg", idYoutube);
                    break;

                case ThumbnailYoutubeQuality.MaxResDefault:
                    result = string.Format("http://img.youtube.com/vi/{0}/maxresdefault.jpg", idYoutube);
                    break;

                // Reached only by a value outside the named members, e.g.
                // (ThumbnailYoutubeQuality)7, which falls back to the hqdefault image just like
                // HqDefault.
                default:
                    result = string.Format("http://img.youtube.com/vi/{0}/hqdefault.jpg", idYoutube);
                    break;
            }

            return result;
        }
    }
}
