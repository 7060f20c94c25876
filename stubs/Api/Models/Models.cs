// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Models the requests and results carry.
using System;
using System.Collections.Generic;

namespace Rvolution.Api.Common
{
    public class AudioTrackTechnicalInfo
    {
        public string BedChannelCount { get; set; }
        public string Channels { get; set; }
        public string Format { get; set; }
        public string FormatCommercial { get; set; }
        public string FormatProfile { get; set; }
        public int Index { get; set; }
        public string Language { get; set; }
        public string NumberOfDynamicObjects { get; set; }
        public int UserIndex { get; set; }
    }

    public partial class Button
    {
        public AdditionalItemType AdditionalItem { get; set; }
        public string AmericanCertification { get; set; }
        public string AnimatedBackgroundId { get; set; }
        public string Background { get; set; }
        public CategoryType CategoryType { get; set; }
        public string Container { get; set; }
        public long? CreationDate { get; set; }
        public string DefaultSoundtrackId { get; set; }
        public int? Duration { get; set; }
        public string Episode { get; set; }
        public int Height { get; set; }
        public string Icon { get; set; }
        public Guid Id { get; set; }
        public bool IsAllowedForChildren { get; set; }
        public bool IsAnimatedBackgroundEnabled { get; set; }
        public bool IsDisabled { get; set; }
        public bool IsVideoType { get; set; }
        public long? LastTimeAnimatedBackgroundChecked { get; set; }
        public long LastTimeDefaultSoundtrackChecked { get; set; }
        public string PersonalSoundtrackId { get; set; }
        public string RMediaDbId { get; set; }
        public int? Rating100 { get; set; }
        public long? ReleaseDate { get; set; }
        public SeenState SeenState { get; set; }
        public string Text { get; set; }
        public int TitleInInteger { get; set; }
        public string TitleWithoutDiacritics { get; set; }
        public ButtonType Type { get; set; }
        public int Width { get; set; }
    }

    public class ButtonRefresh
    {
        public ButtonRefreshAction[] ActionsToPerform { get; set; }
        public Button Button { get; set; }
    }

    public class ButtonRefreshAction
    {
        public bool IsInThisMenu { get; set; }
        public int PositionInMenu { get; set; }
        public Guid TargetMenuId { get; set; }
    }

    public class Category
    {
        public string IconHash { get; set; }
        public Guid Id { get; set; }
        public bool IsDisabled { get; set; }
        public string Name { get; set; }
    }

    public class FavouriteSceneButton : Button
    {
        public int DurationInSeconds { get; set; }
        public int EndTimerInSeconds { get; set; }
        public int SceneID { get; set; }
        public int StartTimerInSeconds { get; set; }
        public int VariantGroupStartTimer { get; set; }
    }

    public class Folder
    {
        public string Domain { get; set; }
        public string Host { get; set; }
        public string Path { get; set; }
        public Guid StorageId { get; set; }
        public FolderType Type { get; set; }
        public string UserCryptedPassword { get; set; }
        public string UserName { get; set; }
        public string VolumeLabel { get; set; }
    }

    public class Group
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
    }

    public class Media
    {
        public string[] Actors { get; set; }
        public AdditionalItemType AdditionalItem { get; set; }
        public string AlbumId { get; set; }
        public bool AllowedForChildren { get; set; }
        public string AmericanCertification { get; set; }
        public string Background { get; set; }
        public int BookmarkVideoPosition { get; set; }
        public string[] Directors { get; set; }
        public int Episode { get; set; }
        public Guid Id { get; set; }
        public bool IsDemoTrailerEnabled { get; set; }
        public string Path { get; set; }
        public string Poster { get; set; }
        public int Rating100 { get; set; }
        public long? ReleaseDate { get; set; }
        public int Season { get; set; }
        public SeenState SeenState { get; set; }
        public string Synopsis { get; set; }
        public TechnicalInfo TechnicalInfo { get; set; }
        public string Title { get; set; }
        public string TvShowName { get; set; }
        public MediaType Type { get; set; }
    }

    public class MediaPathHash
    {
        public string Hash { get; set; }
        public string Path { get; set; }
        public MediaType mediaType { get; set; }
    }

    public class MediaScas
    {
        public string Hash { get; set; }
        public Guid Id { get; set; }
        public string Path { get; set; }
        public long Size { get; set; }
        public string Title { get; set; }
        public ItemType Type { get; set; }
    }

    public class Menu
    {
        public string AmericanCertification { get; set; }
        public string Background { get; set; }
        public Button[] Buttons { get; set; }
        public MenuCode Code { get; set; }
        public Guid Id { get; set; }
        public MenuName Name { get; set; }
        public int? Rating100 { get; set; }
        public long? ReleaseDate { get; set; }
        public SeenState SeenState { get; set; }
        public string Summary { get; set; }
        public string Title { get; set; }
    }

    public class MenuSortAndFilters
    {
        public List<string> DisabledFilters { get; set; }
        public string Sort { get; set; }
    }

    public class MenuToPreloadPicturesFrom
    {
    }

    public class ModuleButton
    {
        public ModuleActionType Action { get; set; }
        public string Icon { get; set; }
        public Guid Id { get; set; }
        public bool IsLegacy { get; set; }
        public string Text { get; set; }
    }

    public class MoveCategory
    {
        public Guid Id { get; set; }
        public int Position { get; set; }
    }

    public class NewDemoTrailer
    {
        public string Path { get; set; }
    }

    public class Notification
    {
        public string Color { get; set; }
        public string Params { get; set; }
        public string Vid { get; set; }
    }

    public class PutItem
    {
    }

    public class PutVideo
    {
    }

    public class RMediaDBIDWithRuntime
    {
        public string RMediaDBId { get; set; }
        public int Runtime { get; set; }
    }

    public class SearchEntity
    {
        public string Id { get; set; }
        public string Poster { get; set; }
        public string SeasonAndEpisode { get; set; }
        public string Title { get; set; }
        public string Year { get; set; }
    }

    public class SearchItem
    {
        public string BackgroundHash { get; set; }
        public string Title { get; set; }
    }

    public class SearchSubtitleElement
    {
        public string FileName { get; set; }
        public string Frequency { get; set; }
        public bool FromTrusted { get; set; }
        public string IDSubtitleFile { get; set; }
        public bool IsAiTranslated { get; set; }
        public bool IsForced { get; set; }
        public bool IsFoundByHash { get; set; }
        public bool IsHearingImpairedCompliant { get; set; }
        public string Language { get; set; }
        public string Note { get; set; }
        public string NumberOfDownload { get; set; }
        public string NumberOfVotes { get; set; }
    }

    public class Settings
    {
        public bool AddToSagaOnScrap { get; set; }
        public string ArticlesFilters { get; set; }
        public bool AutoTagAllowedForChildrenInGroups { get; set; }
        public string BluRayMenuLaunchBehaviour { get; set; }
        public string Email { get; set; }
        public string ExcludedWords { get; set; }
        public Folder[] Folders { get; set; }
        public bool HeaderOnMovie { get; set; }
        public string InterfaceLanguage { get; set; }
        public bool IsAllowedToChildrenIconVisible { get; set; }
        public bool IsAnimatedBackgroundEnabledByDefault { get; set; }
        public bool IsDemoTrailerActivated { get; set; }
        public bool IsExcludeAtFirstFind { get; set; }
        public bool IsGroupIconVisible { get; set; }
        public bool IsGroupPlaylistLooping { get; set; }
        public bool IsGroupPlaylistRandom { get; set; }
        public bool IsSortBarActivated { get; set; }
        public string Language { get; set; }
        public string MarkPreviousEpisodes { get; set; }
        public bool NextEpisode { get; set; }
        public string ParentalControlCode { get; set; }
        public bool RenameFileOnNasWhenScan { get; set; }
        public string SaveMenusSortAndFilters { get; set; }
        public bool ScanAtLauch { get; set; }
        public string ScrollSensivity { get; set; }
        public bool SeenStateAuto { get; set; }
        public bool ShowAiSubtitles { get; set; }
        public bool ShowHearingImpairedSubtitles { get; set; }
        public bool ShowSeenState { get; set; }
        public bool SoundOnPoster { get; set; }
        public bool SoundOnSynopsis { get; set; }
        public string SoundVolume { get; set; }
        public bool SoundtrackTos { get; set; }
        public string SubtitlesLanguageOrder { get; set; }
        public string Theme { get; set; }
        public int TimeBetweenEpisodes { get; set; }
        public bool UseIntegratedPlayer { get; set; }
    }

    public class StorageIdInfo
    {
        public Guid StorageId { get; set; }
    }

    public class TaskInfo
    {
        public bool Canceled { get; set; }
        public string Id { get; set; }
        public string Info { get; set; }
        public int ValueActuel { get; set; }
        public int ValueMax { get; set; }
    }

    public class TechnicalInfo
    {
        public AudioTrackTechnicalInfo[] AudioTrackTechnicalInfos { get; set; }
        public string Container { get; set; }
        public string HDR { get; set; }
        public int Height { get; set; }
        public int Runtime { get; set; }
        public string ScanType { get; set; }
        public string Subtitles { get; set; }
        public TechnicalInfoTypeEnum TechnicalInfoType { get; set; }
        public string VideoCodec { get; set; }
        public int VideoColorDepth { get; set; }
        public string VideoFramerate { get; set; }
        public int Width { get; set; }
    }

    public class Tokens
    {
        public long DateTimeAssignationTicks { get; set; }
        public string Token { get; set; }
        public string TokenType { get; set; }
    }

    public class YoutubeVideoStatus
    {
    }
}
