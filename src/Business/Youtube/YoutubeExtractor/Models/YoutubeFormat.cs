/*
 * Pairs a URL string with an itag string, and both can be set.
 */
namespace Assets.Scripts.Business.Youtube.YoutubeExtractor.Models
{
    public class YoutubeFormat
    {
        public string UrlYoutube { get; set; }
        public string ItagYoutube { get; set; }
    }
}
