/*
 * Declares audio formats: AAC, MP3, Vorbis, plus a fallback Unknown value.
 */
namespace Assets.Scripts.Business.Youtube.YoutubeExtractor.Models
{
    public enum AudioType
    {
        Aac,
        Mp3,
        Vorbis,
        Unknown
    }
}
