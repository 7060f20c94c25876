/*
 * Wraps an array of VideoInfoYoutube entries, which stays null until it is set.
 */
namespace Assets.Scripts.Business.Youtube.YoutubeExtractor.Models
{
    public class VideosResult
    {
        public VideoInfoYoutube[] ListVideoInfo { get; set; }
    }
}
