/*
 * Declares video container types: MP4, plus a fallback Unknown value.
 */
namespace Assets.Scripts.Business.Youtube.YoutubeExtractor.Models
{
    public enum VideoType
    {
        Mp4,
        Unknown
    }
}
