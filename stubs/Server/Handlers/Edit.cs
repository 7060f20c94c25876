// Stands in for the maker's server: media editing, deletion, seen state, children access and
// identification requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Requests;
using Rvolution.Api.Common.Results;

namespace Rvolution.Server
{
    public partial class Handlers
    {
        /// <summary>
        /// Deletes a group (its members stay) or an item with its seasons and episodes; either
        /// leaves every category, group and module that listed it.
        /// </summary>
        public DeleteItemResult DeleteItem(DeleteItemRequest request)
        {
            var item = FindItem(request.Id);
            if (_state.Groups.RemoveAll(g => g.Id == request.Id) > 0)
                return Ok(new DeleteItemResult());
            if (item == null || request.Type != DeleteType.MovieId)
                return Fail<DeleteItemResult>(ErrorCode.NotFound);
            EditRemove(new[] { item }, null);
            return Ok(new DeleteItemResult());
        }

        public OverrideTechnicalInformationResult OverrideTechnicalInformation(OverrideTechnicalInformationRequest request)
        {
            var item = FindItem(request.Id);
            if (item == null || request.TechnicalInfo == null)
                return Fail<OverrideTechnicalInformationResult>(item == null ? ErrorCode.NotFound : ErrorCode.MissingParameter);
            EditSetTechnicalInfo(item, request.TechnicalInfo);
            return Ok(new OverrideTechnicalInformationResult());
        }

        /// <summary>Writes back the fields the edit view changes.</summary>
        public EditResult Edit(EditRequest request)
        {
            var media = request.Media;
            var item = media == null ? null : FindItem(media.Id);
            if (item == null)
                return Fail<EditResult>(ErrorCode.NotFound);
            item.Title = media.Title;
            item.Synopsis = media.Synopsis;
            item.Actors = media.Actors ?? new string[0];
            item.Directors = media.Directors ?? new string[0];
            item.ReleaseDate = media.ReleaseDate;
            item.Rating100 = media.Rating100;
            item.AmericanCertification = media.AmericanCertification;
            item.AdditionalItem = media.AdditionalItem;
            item.IsDemoTrailerEnabled = media.IsDemoTrailerEnabled;
            EditSetTechnicalInfo(item, media.TechnicalInfo ?? item.TechnicalInfo);
            return Ok(new EditResult { ButtonsToRefresh = Refresh(new[] { item.Id }, request.CurrentActiveMenus) });
        }

        /// <summary>Sets the item's seen state; Recursive sets its seasons and episodes too.</summary>
        public SetSeenStateResult SetSeenState(SetSeenStateRequest request)
        {
            var item = FindItem(request.ItemId);
            if (item == null)
                return Fail<SetSeenStateResult>(ErrorCode.NotFound);
            var items = request.Recursive ? EditDescendants(item).ToList() : new List<Item> { item };
            items.ForEach(i => i.SeenState = request.State);
            return Ok(new SetSeenStateResult { ButtonsToRefresh = Refresh(items.Select(i => i.Id), request.CurrentActiveMenus) });
        }

        public MultipleSetStateAsSeenResult MultipleSetStateAsSeen(MultipleSetStateAsSeenRequest request)
        {
            return EditEach<MultipleSetStateAsSeenResult>(request.ItemIds, i => i.SeenState = SeenState.Seen);
        }

        public MultipleSetStateAsUnseenResult MultipleSetStateAsUnseen(MultipleSetStateAsUnseenRequest request)
        {
            return EditEach<MultipleSetStateAsUnseenResult>(request.ItemIds, i => i.SeenState = SeenState.NotSeen);
        }

        /// <summary>Allows or restricts the item for children, with its seasons and episodes.</summary>
        public SetAllowedForChildrenResult SetAllowedForChildren(SetAllowedForChildrenRequest request)
        {
            var items = EditTargets(new[] { request.ItemId });
            if (items.Count == 0)
                return Fail<SetAllowedForChildrenResult>(ErrorCode.NotFound);
            items.ForEach(i => i.AllowedForChildren = request.AllowedForChildren);
            return Ok(new SetAllowedForChildrenResult { ButtonsToRefresh = Refresh(items.Select(i => i.Id), request.CurrentActiveMenus) });
        }

        public MultipleAddForChildrenResult MultipleAddForChildren(MultipleAddForChildrenRequest request)
        {
            return EditEach<MultipleAddForChildrenResult>(request.ItemIds, i => i.AllowedForChildren = true);
        }

        public MultipleRemoveForChildrenResult MultipleRemoveForChildren(MultipleRemoveForChildrenRequest request)
        {
            return EditEach<MultipleRemoveForChildrenResult>(request.ItemIds, i => i.AllowedForChildren = false);
        }

        public SetIsAnimatedBackgroundEnabledResult SetIsAnimatedBackgroundEnabled(SetIsAnimatedBackgroundEnabledRequest request)
        {
            var item = FindItem(request.ItemId);
            if (item == null)
                return Fail<SetIsAnimatedBackgroundEnabledResult>(ErrorCode.NotFound);
            item.IsAnimatedBackgroundEnabled = request.EnableAnimatedBackground;
            return Ok(new SetIsAnimatedBackgroundEnabledResult());
        }

        /// <summary>
        /// The catalogue's titles of the kind asked (shows for episodes and series, else movies),
        /// by exact id, or whose title holds every word of ByTitle.
        /// </summary>
        public ScrapSearchResult ScrapSearch(ScrapSearchRequest request)
        {
            var shows = EditIsShowType(request.ItemType);
            var words = EditWords(request.ByTitle);
            var found = _state.Catalogue.Titles.Where(t => EditIsShow(t) == shows && (!string.IsNullOrWhiteSpace(request.ById)
                ? string.Equals(t.Id, request.ById.Trim(), StringComparison.OrdinalIgnoreCase)
                : words.Length > 0 && words.All(EditWords(t.Title).Contains)));
            return Ok(new ScrapSearchResult { SearchEntities = found.Select(t => new SearchEntity { Id = t.Id, Title = t.Title, Year = t.Year, SeasonAndEpisode = t.SeasonAndEpisode, Poster = PictureUrlPrefix + t.Poster }).ToArray() });
        }

        /// <summary>
        /// Identifies the file at Path/Hash (a library item, or a new one for an identification
        /// error) as the chosen title; an episode needs a known show and a season and episode.
        /// </summary>
        public RescrapVideoResult RescrapVideo(RescrapVideoRequest request)
        {
            var title = request.Item == null ? null : _state.Catalogue.Titles.FirstOrDefault(t => t.Id == request.Item.Id);
            if (title == null)
                return Fail<RescrapVideoResult>(ErrorCode.ScrapRequestError);
            var item = EditFindFile(request.Hash, request.Path) ?? EditNewFile(request.Path, request.Hash, request.Size, request.TechnicalInfo);
            if (!EditIdentify(item, title, EditIsShowType(request.Type) ? request.Item.SeasonAndEpisode ?? string.Empty : null))
                return Fail<RescrapVideoResult>(ErrorCode.EpisodeNotFound);
            return Ok(new RescrapVideoResult { ButtonToRefresh = Refresh(new[] { item.Id, item.ParentId ?? item.Id }, request.CurrentActiveMenus) });
        }

        /// <summary>Re-identifies a show, its seasons and episodes as the chosen title.</summary>
        public RescrapTvShowResult RescrapTvShow(RescrapTvShowRequest request)
        {
            var show = FindItem(request.TvShowId);
            if (show?.Kind != ItemKind.TvShow || string.IsNullOrWhiteSpace(request.Id))
                return Fail<RescrapTvShowResult>(show?.Kind != ItemKind.TvShow ? ErrorCode.NotFound : ErrorCode.MissingParameter);
            var title = _state.Catalogue.Titles.FirstOrDefault(t => t.Id == request.Id);
            show.Title = request.Title ?? title?.Title ?? show.Title;
            show.Poster = title?.Poster ?? show.Poster;
            show.ReleaseDate = EditReleaseDate(request.Year) ?? show.ReleaseDate;
            var items = EditDescendants(show).ToList();
            foreach (var item in items)
            {
                item.ScraperId = request.Id;
                item.Title = item.Kind == ItemKind.Episode ? $"{show.Title} S{item.Season:00}E{item.Episode:00}" : show.Title;
            }
            return Ok(new RescrapTvShowResult { ButtonToRefresh = Refresh(items.Select(i => i.Id), request.CurrentActiveMenus) });
        }

        /// <summary>Turns the item of the file at Path/Hash into an unidentified video named Title.</summary>
        public RescrapToEmptyResult RescrapToEmpty(RescrapToEmptyRequest request)
        {
            var item = EditFindFile(request.Hash, request.Path);
            if (item == null)
                return Fail<RescrapToEmptyResult>(ErrorCode.NotFound);
            var parent = item.ParentId;
            EditClearMetadata(item);
            item.Kind = ItemKind.Custom;
            item.ParentId = null;
            item.Title = request.Title ?? EditFileName(item.Path);
            item.Season = item.Episode = 0;
            item.ScraperId = null;
            EditPrune(parent, null);
            return Ok(new RescrapToEmptyResult { ButtonToRefresh = Refresh(new[] { item.Id }, request.CurrentActiveMenus) });
        }

        /// <summary>The episodes the collection holds of the show with this scraper id.</summary>
        public TVShowEpisodesResult TVShowEpisodes(TVShowEpisodesRequest request)
        {
            var show = _state.Items.FirstOrDefault(i => i.Kind == ItemKind.TvShow && i.ScraperId != null && i.ScraperId == request.ScrapperId);
            if (show == null)
                return new TVShowEpisodesResult { ErrorCode = ErrorCode.NotFound, Episodes = new List<TvShowEpisodeInfo>() };
            var episodes = EditDescendants(show).Where(i => i.Kind == ItemKind.Episode).OrderBy(i => i.Season).ThenBy(i => i.Episode);
            return Ok(new TVShowEpisodesResult { Episodes = episodes.Select(e => new TvShowEpisodeInfo { SeasonNumber = e.Season, EpisodeNumber = e.Episode, EpisodeName = e.Title }).ToList() });
        }

        public ChangeVideoPathResult ChangeVideoPath(ChangeVideoPathRequest request)
        {
            var item = EditFindFile(null, request.OldVideoPath);
            if (item == null || string.IsNullOrWhiteSpace(request.NewVideoPath))
                return Fail<ChangeVideoPathResult>(item == null ? ErrorCode.NotFound : ErrorCode.MissingParameter);
            item.Path = request.NewVideoPath;
            return Ok(new ChangeVideoPathResult());
        }

        /// <summary>The item with its seasons and episodes, the item first.</summary>
        private IEnumerable<Item> EditDescendants(Item item)
        {
            return new[] { item }.Concat(Children(item.Id).ToList().SelectMany(EditDescendants));
        }

        /// <summary>The items a batch names (a group stands for its members), with their children.</summary>
        private List<Item> EditTargets(IEnumerable<Guid> ids)
        {
            var roots = (ids ?? new Guid[0]).SelectMany(id => _state.Groups.FirstOrDefault(g => g.Id == id)?.Items ?? new List<Guid> { id });
            return roots.Select(FindItem).Where(i => i != null).SelectMany(EditDescendants).Distinct().ToList();
        }

        private T EditEach<T>(Guid[] ids, Action<Item> change) where T : ErrorCodeResult, new()
        {
            var items = EditTargets(ids);
            if (items.Count == 0)
                return Fail<T>(ErrorCode.NotFound);
            items.ForEach(change);
            return Ok(new T());
        }

        /// <summary>
        /// Removes the items with their children from the collection and from every category,
        /// group and module; a season or show left empty goes too. Each removed item's last
        /// button is put in removed when given.
        /// </summary>
        private void EditRemove(IEnumerable<Item> items, IDictionary<Guid, Button> removed)
        {
            foreach (var item in items.SelectMany(EditDescendants).ToList())
            {
                if (!_state.Items.Remove(item))
                    continue;
                if (removed != null)
                    removed[item.Id] = ButtonOf(item);
                _state.Categories.ForEach(c => c.Items.Remove(item.Id));
                _state.Modules.ForEach(m => m.Items.Remove(item.Id));
                foreach (var group in _state.Groups)
                {
                    group.Items.Remove(item.Id);
                    if (group.PictureItemId == item.Id)
                        group.PictureItemId = null;
                }
                EditPrune(item.ParentId, removed);
            }
        }

        /// <summary>Removes a season or show that has no children left.</summary>
        private void EditPrune(Guid? parentId, IDictionary<Guid, Button> removed)
        {
            var parent = parentId.HasValue ? FindItem(parentId.Value) : null;
            if (parent != null && !Children(parent.Id).Any())
                EditRemove(new[] { parent }, removed);
        }

        private Item EditFindFile(string hash, string path)
        {
            return _state.Items.FirstOrDefault(i => !string.IsNullOrEmpty(hash) && i.Hash == hash || !string.IsNullOrEmpty(path) && i.Path == path);
        }

        /// <summary>An unidentified video for a file, not yet in the collection.</summary>
        private static Item EditNewFile(string path, string hash, long size, TechnicalInfo technicalInfo)
        {
            var item = new Item { Id = Guid.NewGuid(), Kind = ItemKind.Custom, Title = EditFileName(path), Path = path, Hash = hash, Size = size, CreationDate = DateTime.UtcNow.Ticks };
            EditSetTechnicalInfo(item, technicalInfo);
            return item;
        }

        /// <summary>Puts the item in the collection; its file leaves the identification errors.</summary>
        private Item EditAdd(Item item)
        {
            if (!_state.Items.Contains(item))
                _state.Items.Add(item);
            if (!string.IsNullOrEmpty(item.Hash) && _state.ScasErrors.RemoveAll(e => e.Hash == item.Hash) > 0)
                _state.LastMediasScasErrorUpdate = DateTime.UtcNow.Ticks;
            return item;
        }

        /// <summary>
        /// Identifies the item as the catalogue title and puts it in the collection: a movie, or,
        /// when seasonAndEpisode is given ("1x2", "S01E02", a file name holding one), an episode
        /// of the collection's show with that title (its season made when missing). False, with
        /// nothing changed, when there is no such show or no season and episode.
        /// </summary>
        private bool EditIdentify(Item item, SearchEntity title, string seasonAndEpisode)
        {
            var parent = item.ParentId;
            var scraperId = item.ScraperId;
            if (seasonAndEpisode != null)
            {
                var show = _state.Items.FirstOrDefault(i => i.Kind == ItemKind.TvShow && i.ScraperId == title.Id);
                var match = Regex.Match(seasonAndEpisode, @"\b[Ss]?(\d{1,2})[xXeE](\d{1,3})\b");
                if (show == null || !match.Success)
                    return false;
                var seasonNumber = int.Parse(match.Groups[1].Value);
                var season = Children(show.Id).FirstOrDefault(s => s.Season == seasonNumber) ?? EditAdd(new Item
                {
                    Id = Guid.NewGuid(), Kind = ItemKind.Season, ParentId = show.Id, Title = show.Title, Season = seasonNumber,
                    Poster = show.Poster, Background = show.Background, AllowedForChildren = show.AllowedForChildren, CreationDate = DateTime.UtcNow.Ticks,
                });
                item.Kind = ItemKind.Episode;
                item.ParentId = season.Id;
                item.Season = seasonNumber;
                item.Episode = int.Parse(match.Groups[2].Value);
                if (scraperId != title.Id)
                    EditClearMetadata(item);
                item.Title = $"{show.Title} S{item.Season:00}E{item.Episode:00}";
                item.Poster = show.Poster;
                item.Background = show.Background;
            }
            else
            {
                if (scraperId != title.Id)
                    EditClearMetadata(item);
                item.Kind = ItemKind.Movie;
                item.ParentId = null;
                item.Season = item.Episode = 0;
                item.Title = title.Title;
                item.Poster = title.Poster;
                item.ReleaseDate = EditReleaseDate(title.Year);
            }
            item.ScraperId = title.Id;
            EditAdd(item);
            if (parent != item.ParentId)
                EditPrune(parent, null);
            return true;
        }

        /// <summary>
        /// The catalogue title a file name starts with (the longest one), of the kind asked: a
        /// show the collection holds, or else a movie.
        /// </summary>
        private SearchEntity EditMatchTitle(string fileName, bool show)
        {
            var words = EditWords(fileName);
            return _state.Catalogue.Titles.Where(t => EditIsShow(t) == show)
                .Select(t => new { Title = t, Words = EditWords(t.Title) })
                .Where(t => t.Words.Length > 0 && t.Words.SequenceEqual(words.Take(t.Words.Length)))
                .OrderByDescending(t => t.Words.Length)
                .Select(t => t.Title)
                .FirstOrDefault();
        }

        private bool EditIsShow(SearchEntity title)
        {
            return _state.Items.Any(i => i.Kind == ItemKind.TvShow && i.ScraperId == title.Id);
        }

        private static bool EditIsShowType(ItemType type)
        {
            return type == ItemType.Episode || type == ItemType.Serie || type == ItemType.Show;
        }

        private static string[] EditWords(string text)
        {
            return Regex.Split((text ?? string.Empty).ToLowerInvariant(), @"[^\p{L}\p{N}]+").Where(w => w.Length > 0).ToArray();
        }

        private static string EditFileName(string path)
        {
            return Path.GetFileNameWithoutExtension((path ?? string.Empty).Replace('\\', '/'));
        }

        /// <summary>A year as the collection's release dates are written (yyyyMMdd, 1 January).</summary>
        private static long? EditReleaseDate(string year)
        {
            return int.TryParse(year, out var value) && value > 0 ? value * 10000L + 101 : (long?)null;
        }

        /// <summary>Drops what the item's former identification gave it.</summary>
        private static void EditClearMetadata(Item item)
        {
            item.Synopsis = item.AmericanCertification = item.Poster = item.Background = item.RMediaDbId = null;
            item.DefaultSoundtrackId = item.AnimatedBackgroundId = null;
            item.Actors = item.Directors = new string[0];
            item.ReleaseDate = null;
            item.Rating100 = 0;
        }

        private static void EditSetTechnicalInfo(Item item, TechnicalInfo technicalInfo)
        {
            item.TechnicalInfo = technicalInfo;
            if (technicalInfo != null && technicalInfo.Runtime > 0)
                item.Runtime = technicalInfo.Runtime;
        }
    }
}
