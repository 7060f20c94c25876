// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Requests about menus, media, pictures, subtitles, soundtracks and the rest: plain classes posted as
// JSON; each is an IRequest, and an ICollectionRequest when it works on one collection.
using System;
using Rvolution.Api.Common.RequestInterfaces;

namespace Rvolution.Api.Common.Requests
{
    public class AddExternalSubtitleRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
        public Guid MediaId { get; set; }
        public string SubtitleChosen { get; set; }
    }

    public class AddSoundtrackToItemRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ButtonGuid { get; set; }
        public ButtonType ButtonType { get; set; }
        public string BytesInBase64 { get; set; }
        public string Comment { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
    }

    public class ChangePictureRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public bool ApplyToChildren { get; set; }
        public string BytesInBase64 { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
        public Guid ItemId { get; set; }
        public PictureType PictureType { get; set; }
        public string Url { get; set; }
    }

    public class CreateEmptyRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
        public long FileSize { get; set; }
        public string Hash { get; set; }
        public string Path { get; set; }
        public TechnicalInfo TechnicalInformation { get; set; }
        public string Title { get; set; }
        public ItemType Type { get; set; }
    }

    public class DeleteItemRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
        public Guid Id { get; set; }
        public DeleteType Type { get; set; }
    }

    public class DeletePersonalSoundtrackRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ButtonId { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
        public string SoundtrackId { get; set; }
    }

    public class EditRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
        public Media Media { get; set; }
    }

    public class FirstPagesPicturesRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public MenuToPreloadPicturesFrom[] MenuToPreloadPicturesFrom { get; set; }
    }

    public class GetAnimatedBackgroundInfoRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ButtonGuid { get; set; }
    }

    public class GetAnimatedBackgroundRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string AnimatedBackgroundId { get; set; }
        public Guid ButtonGuid { get; set; }
    }

    public class GetBestTechnicalInformationFromVideoIdRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid VideoId { get; set; }
    }

    public class GetIdsFromItemIdRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        public ItemType ItemType { get; set; }
    }

    public class GetPersonFilmographyRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string Language { get; set; }
        public string PersonName { get; set; }
        public PersonRole PersonRole { get; set; }
    }

    public class GetRvolutionTrailerRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid MediaId { get; set; }
        public ButtonType MediaType { get; set; }
    }

    public class GetSoundtrackRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public bool IsDefaultSoundtrack { get; set; }
        public string SoundtrackId { get; set; }
    }

    public class GetSubtitleDownloadLinkRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string SubtitleId { get; set; }
    }

    public class GetUpdatedSoundtrackRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ButtonGuid { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
    }

    public class GetYoutubeRegexRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
    }

    public class MediaListRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public int StartIndex { get; set; }
    }

    public class MediaRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid Id { get; set; }
    }

    public class MenuRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ById { get; set; }
        public string ByName { get; set; }
        public bool IsParentalControlActive { get; set; }
        public string LetterName { get; set; }
        public MenuType Type { get; set; }
    }

    public class NextEpisodeRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid CurentEpisodeId { get; set; }
    }

    public class OverrideTechnicalInformationRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid Id { get; set; }
        public TechnicalInfo TechnicalInfo { get; set; }
    }

    public class PictureRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string Hash { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
    }

    public class PutItemRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public PutItem PutItem { get; set; }
        public PutVideo PutVideo { get; set; }
    }

    public class RescrapToEmptyRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
        public long FileSize { get; set; }
        public string Hash { get; set; }
        public string Path { get; set; }
        public string Title { get; set; }
        public ItemType Type { get; set; }
    }

    public class RescrapTvShowRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
        public string Id { get; set; }
        public string Title { get; set; }
        public Guid TvShowId { get; set; }
        public string Year { get; set; }
    }

    public class RescrapVideoRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
        public string Hash { get; set; }
        public SearchEntity Item { get; set; }
        public string Path { get; set; }
        public long Size { get; set; }
        public TechnicalInfo TechnicalInfo { get; set; }
        public ItemType Type { get; set; }
    }

    public class SaveDatabaseInCloudRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class SaveUserTechnicalInformationRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid Id { get; set; }
        public TechnicalInfo TechnicalInfo { get; set; }
    }

    public class SaveYoutubeSearchRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        public YoutubeVideoStatus[] Status { get; set; }
    }

    public class ScrapSearchRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string ById { get; set; }
        public string ByTitle { get; set; }
        public ItemType ItemType { get; set; }
    }

    public class SearchPictureRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        public PictureType PictureType { get; set; }
    }

    public class SearchRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public bool IsParentalControlActive { get; set; }
        public string Word { get; set; }
    }

    public class SearchSubtitlesRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        public ItemType ItemType { get; set; }
        public string Languages { get; set; }
    }

    public class SetAllowedForChildrenRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public bool AllowedForChildren { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
        public Guid ItemId { get; set; }
    }

    public class SetIsAnimatedBackgroundEnabledRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public bool EnableAnimatedBackground { get; set; }
        public Guid ItemId { get; set; }
    }

    public class SubtitleRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        public ItemType ItemType { get; set; }
    }

    public class TVShowEpisodesRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string Language { get; set; }
        public string ScrapperId { get; set; }
    }

    public class TitleByItemIdRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string CultureName { get; set; }
        public Guid ItemId { get; set; }
    }

    public class UpdateBookmarkPositionRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public int BookmarkVideoPosition { get; set; }
        public Guid MediaId { get; set; }
    }

    public class YoutubeStartSearchRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        public string Language { get; set; }
    }
}
