// Stands in for the maker's server: subtitle, soundtrack and animated-background requests.
using System;
using System.Linq;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Requests;
using Rvolution.Api.Common.Results;

namespace Rvolution.Server
{
    public partial class Handlers
    {
        /// <summary>
        /// The catalogue's subtitles whose file name starts with the item's title, in the
        /// languages asked (a comma list; none means all), and the item's path.
        /// </summary>
        public SearchSubtitlesResult SearchSubtitles(SearchSubtitlesRequest request)
        {
            var item = FindItem(request.ItemId);
            if (item == null)
                return new SearchSubtitlesResult { ErrorCode = ErrorCode.NotFound, SearchSubtitleElements = new SearchSubtitleElement[0] };
            var languages = (request.Languages ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            var title = EditWords(item.Title);
            var found = _state.Catalogue.Subtitles.Where(s => title.SequenceEqual(EditWords(s.FileName).Take(title.Length))
                && (languages.Length == 0 || languages.Contains(s.Language, StringComparer.OrdinalIgnoreCase)));
            return Ok(new SearchSubtitlesResult { ItemPath = item.Path, SearchSubtitleElements = found.ToArray() });
        }

        /// <summary>
        /// A link on this stand-in's own address to the subtitle's text, which it serves from
        /// its files ("subtitles/{id}.srt"); the client downloads it beside the video.
        /// </summary>
        public GetSubtitleDownloadLinkResult GetSubtitleDownloadLink(GetSubtitleDownloadLinkRequest request)
        {
            var file = $"subtitles/{request.SubtitleId}.srt";
            if (!_state.Catalogue.Subtitles.Any(s => s.IDSubtitleFile == request.SubtitleId) || !_state.Files.ContainsKey(file))
                return Fail<GetSubtitleDownloadLinkResult>(ErrorCode.NoSubtitleFound);
            return Ok(new GetSubtitleDownloadLinkResult { SubtitleDownloadLink = $"{_state.BaseUrl}/{file}" });
        }

        public AddExternalSubtitleResult AddExternalSubtitle(AddExternalSubtitleRequest request)
        {
            var item = FindItem(request.MediaId);
            if (item == null)
                return Fail<AddExternalSubtitleResult>(ErrorCode.NotFound);
            item.ExternalSubtitle = request.SubtitleChosen;
            return Ok(new AddExternalSubtitleResult { ButtonsToRefresh = Refresh(new[] { item.Id }, request.CurrentActiveMenus) });
        }

        /// <summary>
        /// Stores the audio as the item's personal soundtrack, under a new id whose first two
        /// parts name the item (the client's cache drops older versions by them).
        /// </summary>
        public AddSoundtrackToItemResult AddSoundtrackToItem(AddSoundtrackToItemRequest request)
        {
            var item = FindItem(request.ButtonGuid);
            if (item == null || string.IsNullOrEmpty(request.BytesInBase64))
                return Fail<AddSoundtrackToItemResult>(item == null ? ErrorCode.NotFound : ErrorCode.MissingParameter);
            if (item.PersonalSoundtrackId != null && _state.Blobs.Remove(item.PersonalSoundtrackId))
                _state.DroppedSoundtracks.Add(item.PersonalSoundtrackId);
            item.PersonalSoundtrackId = $"{item.Id:N}_personal_{DateTime.UtcNow.Ticks}";
            _state.Blobs[item.PersonalSoundtrackId] = request.BytesInBase64;
            return Ok(new AddSoundtrackToItemResult());
        }

        /// <summary>A stored soundtrack that is an item's default one or, if not asked for a default, personal one.</summary>
        public GetSoundtrackResult GetSoundtrack(GetSoundtrackRequest request)
        {
            var id = request.SoundtrackId;
            var used = _state.Items.Any(i => (request.IsDefaultSoundtrack ? i.DefaultSoundtrackId : i.PersonalSoundtrackId) == id);
            if (id == null || !used || !_state.Blobs.TryGetValue(id, out var bytes))
                return Fail<GetSoundtrackResult>(ErrorCode.NotFound);
            return Ok(new GetSoundtrackResult { BytesInBase64 = bytes });
        }

        /// <summary>
        /// The item's default soundtrack id (null when none is stored), and the check time the
        /// client waits a day after before asking again.
        /// </summary>
        public GetUpdatedSoundtrackResult GetUpdatedSoundtrack(GetUpdatedSoundtrackRequest request)
        {
            var item = FindItem(request.ButtonGuid);
            if (item == null)
                return Fail<GetUpdatedSoundtrackResult>(ErrorCode.NotFound);
            item.LastTimeDefaultSoundtrackChecked = DateTime.Now.Ticks;
            var id = item.DefaultSoundtrackId != null && _state.Blobs.ContainsKey(item.DefaultSoundtrackId) ? item.DefaultSoundtrackId : null;
            return Ok(new GetUpdatedSoundtrackResult { SoundtrackId = id, ButtonsToRefresh = Refresh(new[] { item.Id }, request.CurrentActiveMenus) });
        }

        public DeletePersonalSoundtrackResult DeletePersonalSoundtrack(DeletePersonalSoundtrackRequest request)
        {
            var item = FindItem(request.ButtonId);
            if (item?.PersonalSoundtrackId == null || request.SoundtrackId != null && request.SoundtrackId != item.PersonalSoundtrackId)
                return Fail<DeletePersonalSoundtrackResult>(ErrorCode.NotFound);
            _state.Blobs.Remove(item.PersonalSoundtrackId);
            _state.DroppedSoundtracks.Add(item.PersonalSoundtrackId);
            item.PersonalSoundtrackId = null;
            return Ok(new DeletePersonalSoundtrackResult { ButtonsToRefresh = Refresh(new[] { item.Id }, request.CurrentActiveMenus) });
        }

        /// <summary>
        /// The item's animated background id (null when none is stored) and when it last changed;
        /// the item's buttons then carry this check's time, which the client waits after.
        /// </summary>
        public GetAnimatedBackgroundInfoResult GetAnimatedBackgroundInfo(GetAnimatedBackgroundInfoRequest request)
        {
            var item = FindItem(request.ButtonGuid);
            if (item == null)
                return Fail<GetAnimatedBackgroundInfoResult>(ErrorCode.NotFound);
            item.LastTimeAnimatedBackgroundChecked = DateTime.Now.Ticks;
            var id = item.AnimatedBackgroundId != null && _state.Blobs.ContainsKey(item.AnimatedBackgroundId) ? item.AnimatedBackgroundId : null;
            return Ok(new GetAnimatedBackgroundInfoResult { AnimatedBackgroundId = id, LastModificationTicks = item.LastModificationTicks });
        }

        public GetAnimatedBackgroundResult GetAnimatedBackground(GetAnimatedBackgroundRequest request)
        {
            if (request.AnimatedBackgroundId == null || !_state.Blobs.TryGetValue(request.AnimatedBackgroundId, out var bytes))
                return Fail<GetAnimatedBackgroundResult>(ErrorCode.NotFound);
            return Ok(new GetAnimatedBackgroundResult { BytesInBase64 = bytes });
        }
    }
}
