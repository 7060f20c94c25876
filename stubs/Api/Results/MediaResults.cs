// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Results about menus, media, pictures, subtitles, soundtracks and the rest: plain classes read from
// JSON; each is an ErrorCodeResult.
using System.Collections.Generic;

namespace Rvolution.Api.Common.Results
{
    public class AddExternalSubtitleResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
    }

    public class AddSoundtrackToItemResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
    }

    public class ChangePictureResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
    }

    public class CreateEmptyResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonToRefresh { get; set; }
    }

    public class DeleteItemResult : ErrorCodeResult
    {
    }

    public class DeletePersonalSoundtrackResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
    }

    public class EditResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
    }

    public class ErrorCodeResult : IResult
    {
        public ErrorCode ErrorCode { get; set; }
    }

    public class FirstPagesPicturesResult : ErrorCodeResult
    {
    }

    public class GetAnimatedBackgroundInfoResult : ErrorCodeResult
    {
        public string AnimatedBackgroundId { get; set; }
        public long LastModificationTicks { get; set; }
    }

    public class GetAnimatedBackgroundResult : ErrorCodeResult
    {
        public string BytesInBase64 { get; set; }
    }

    public class GetBestTechnicalInformationFromVideoIdResult : ErrorCodeResult
    {
    }

    public class GetIdsFromItemIdResult : ErrorCodeResult
    {
    }

    public class GetPersonFilmographyResult : ErrorCodeResult
    {
        public string Biography { get; set; }
        public Button[] MediasAssociated { get; set; }
        public string PosterUrl { get; set; }
    }

    public class GetRvolutionTrailerResult : ErrorCodeResult
    {
        public int ElementInQueueToGenerate { get; set; }
        public string TrailerUrl { get; set; }
    }

    public class GetSoundtrackResult : ErrorCodeResult
    {
        public string BytesInBase64 { get; set; }
    }

    public class GetSubtitleDownloadLinkResult : ErrorCodeResult
    {
        public string SubtitleDownloadLink { get; set; }
    }

    public class GetUpdatedSoundtrackResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
        public string SoundtrackId { get; set; }
    }

    public class GetYoutubeRegexResult : ErrorCodeResult
    {
        public string DataRegex { get; set; }
        public string TitleRegex { get; set; }
        public string VideoRegex { get; set; }
    }

    public class MediaListResult : ErrorCodeResult
    {
    }

    public class MediaResult : ErrorCodeResult
    {
        public Media MediaInfo { get; set; }
    }

    public class MenuResult : ErrorCodeResult
    {
        public Menu Menu { get; set; }
    }

    public class NextEpisodeResult : ErrorCodeResult
    {
    }

    public class OverrideTechnicalInformationResult : ErrorCodeResult
    {
    }

    public class PictureResult : ErrorCodeResult
    {
        public string[] CulturesName { get; set; }
        public ScraperName PictureSource { get; set; }
        public PictureType PictureType { get; set; }
        public double Rating { get; set; }
        public int ScraperPriority { get; set; }
        public string Uri { get; set; }
    }

    public class PutItemResult : ErrorCodeResult
    {
    }

    public class RescrapToEmptyResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonToRefresh { get; set; }
    }

    public class RescrapTvShowResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonToRefresh { get; set; }
    }

    public class RescrapVideoResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonToRefresh { get; set; }
    }

    public class SaveDatabaseInCloudResult : ErrorCodeResult
    {
    }

    public class SaveUserTechnicalInformationResult : ErrorCodeResult
    {
    }

    public class SaveYoutubeSearchResult : ErrorCodeResult
    {
    }

    public class ScrapSearchResult : ErrorCodeResult
    {
        public SearchEntity[] SearchEntities { get; set; }
    }

    public class SearchPictureResult : ErrorCodeResult
    {
        public PictureResult[] SearchEntities { get; set; }
    }

    public class SearchResult : ErrorCodeResult
    {
        public Button[] Actors { get; set; }
        public Button[] CustomGroups { get; set; }
        public Button[] Directors { get; set; }
        public Button[] Movies { get; set; }
        public Button[] TvShows { get; set; }
    }

    public class SearchSubtitlesResult : ErrorCodeResult
    {
        public string ItemPath { get; set; }
        public SearchSubtitleElement[] SearchSubtitleElements { get; set; }
    }

    public class SetAllowedForChildrenResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
    }

    public class SetIsAnimatedBackgroundEnabledResult : ErrorCodeResult
    {
    }

    public class SubtitleResult : ErrorCodeResult
    {
    }

    public class TVShowEpisodesResult : ErrorCodeResult
    {
        public List<TvShowEpisodeInfo> Episodes { get; set; }
    }

    public class TitleByItemIdResult : ErrorCodeResult
    {
    }

    public class UpdateBookmarkPositionResult : ErrorCodeResult
    {
    }

    public class YoutubeStartSearchResult : ErrorCodeResult
    {
    }
}
