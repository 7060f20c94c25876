/*
 * Holds one video entry's title, address, audio and video extensions, integer resolution and
 * language as settable properties.
 */
namespace Assets.Scripts.Business.Youtube.YoutubeExtractor.Models
{
    public class VideoInfoYoutube
    {
        public string Title { get; set; }
        public string Url { get; set; }

        public string AudioExtention { get; set; }
        public string VideoExtention { get; set; }
        public int Resolution { get; set; }
        public string Language { get; set; }
    }
}
