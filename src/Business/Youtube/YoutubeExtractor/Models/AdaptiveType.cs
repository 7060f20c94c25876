/*
 * Declares three adaptive stream kinds: none, audio only and video only.
 */
namespace Assets.Scripts.Business.Youtube.YoutubeExtractor.Models
{
    public enum AdaptiveType
    {
        None,
        Audio,
        Video
    }
}
