// Stands in for the maker's server: scan, identification error, demo-trailer and folder requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Containers;
using Rvolution.Api.Common.Requests;
using Rvolution.Api.Common.Results;

namespace Rvolution.Server
{
    public partial class Handlers
    {
        public CountMediaScasErrorResult CountMediaScasError(CountMediaScasErrorRequest request)
        {
            return Ok(new CountMediaScasErrorResult { CountMedias = _state.ScasErrors.Count });
        }

        public ErrorCodeResult ClearMediaScasError(ClearMediaScasErrorRequest request)
        {
            _state.ScasErrors.Clear();
            _state.LastMediasScasErrorUpdate = DateTime.UtcNow.Ticks;
            return Ok(new ErrorCodeResult());
        }

        public ScasMediaErrorListResult ScasMediaErrorList(ScasMediaErrorListRequest request)
        {
            var page = _state.ScasErrors.Skip(Math.Max(0, request.Skip)).Take(request.Take > 0 ? request.Take : int.MaxValue);
            return Ok(new ScasMediaErrorListResult { MediaScasErrors = page.ToList() });
        }

        public ErrorCodeResult RemoveListOfMediaScasError(RemoveListOfMediaScasErrorRequest request)
        {
            var gone = request.MediaScas ?? new List<MediaScas>();
            _state.ScasErrors.RemoveAll(e => gone.Any(g => g.Id == e.Id || g.Hash != null && g.Hash == e.Hash));
            _state.LastMediasScasErrorUpdate = DateTime.UtcNow.Ticks;
            return Ok(new ErrorCodeResult());
        }

        /// <summary>Adds the file as an unidentified video; it leaves the identification errors.</summary>
        public CreateEmptyResult CreateEmpty(CreateEmptyRequest request)
        {
            if (string.IsNullOrWhiteSpace(request.Path))
                return Fail<CreateEmptyResult>(ErrorCode.MissingParameter);
            if (EditFindFile(request.Hash, request.Path) != null)
                return Fail<CreateEmptyResult>(ErrorCode.AlreadyInUse);
            var item = EditNewFile(request.Path, request.Hash, request.FileSize, request.TechnicalInformation);
            item.Title = request.Title ?? item.Title;
            EditAdd(item);
            return Ok(new CreateEmptyResult { ButtonToRefresh = Refresh(new[] { item.Id }, request.CurrentActiveMenus) });
        }

        /// <summary>The files of the movies (Movies) and custom videos (HomeVideo).</summary>
        public GetAllPathHashMoviesResult GetAllPathHashMovies(GetAllPathHashMoviesRequest request)
        {
            return Ok(new GetAllPathHashMoviesResult { MoviesPathHash = ScanFiles(ItemKind.Movie, MediaType.Movies).Concat(ScanFiles(ItemKind.Custom, MediaType.HomeVideo)).ToArray() });
        }

        public GetAllPathHashTvShowsEpisodeResult GetAllPathHashTvShowsEpisode(GetAllPathHashTvShowsEpisodeRequest request)
        {
            return Ok(new GetAllPathHashTvShowsEpisodeResult { TvShowsPathHash = ScanFiles(ItemKind.Episode, MediaType.Tvshows).ToArray() });
        }

        /// <summary>
        /// Adds the files the client found: a custom-video file as it is; a movie or episode file
        /// identified by the catalogue title its name, or else its folder's name, starts with (an
        /// episode also by the season and episode in its name), or else listed as an
        /// identification error. Known files are skipped.
        /// </summary>
        public ScanMediasResult ScanMedias(ScanMediasRequest request)
        {
            foreach (var media in request.ScannedMedias ?? new NewMedia[0])
            {
                if (EditFindFile(media.Hash, media.Path) != null)
                    continue;
                var item = EditNewFile(media.Path, media.Hash, media.Size, media.TechnicalInfo);
                var episode = media.Type == MediaType.TvShow;
                var title = EditMatchTitle(item.Title, episode) ?? EditMatchTitle(Path.GetFileName(Path.GetDirectoryName(media.Path?.Replace('\\', '/'))), episode);
                if (media.Type == MediaType.CustomMedias)
                    EditAdd(item);
                else if ((title == null || !EditIdentify(item, title, episode ? item.Title : null)) && !_state.ScasErrors.Any(e => e.Hash == media.Hash))
                {
                    _state.ScasErrors.Add(new MediaScas { Id = Guid.NewGuid(), Hash = media.Hash, Path = media.Path, Size = media.Size, Title = item.Title, Type = episode ? ItemType.Episode : ItemType.Movie });
                    _state.LastMediasScasErrorUpdate = DateTime.UtcNow.Ticks;
                }
            }
            return Ok(new ScanMediasResult());
        }

        /// <summary>Removes the items of the files that are gone.</summary>
        public RemoveMediasResult RemoveMedias(RemoveMediasRequest request)
        {
            var paths = request.PathArray ?? new string[0];
            var removed = new Dictionary<Guid, Button>();
            EditRemove(_state.Items.Where(i => i.Path != null && paths.Contains(i.Path)).ToList(), removed);
            return Ok(new RemoveMediasResult { ButtonsToRefresh = Refresh(removed.Keys, request.CurrentActiveMenus, removed) });
        }

        /// <summary>Adds the demo trailers found, or enables them again.</summary>
        public ScanMediasResult ScanDemoTrailers(ScanDemoTrailersRequest request)
        {
            foreach (var found in request.ScannedDemoTrailers ?? new NewDemoTrailer[0])
            {
                var known = _state.DemoTrailers.FirstOrDefault(d => d.Path == found.Path);
                if (known != null)
                    known.Disabled = false;
                else if (!string.IsNullOrWhiteSpace(found.Path))
                    _state.DemoTrailers.Add(new DemoTrailerEntry { Id = Guid.NewGuid(), Path = found.Path, Hash = "hash-" + Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(found.Path))).Substring(0, 16).ToLowerInvariant() });
            }
            return Ok(new ScanMediasResult());
        }

        public DisableDemoTrailersResult DisableDemoTrailers(DisableDemoTrailersRequest request)
        {
            var gone = request.DemoTrailersToDisable ?? new DemoTrailerModel[0];
            _state.DemoTrailers.Where(d => gone.Any(g => g.Id == d.Id)).ToList().ForEach(d => d.Disabled = true);
            return Ok(new DisableDemoTrailersResult());
        }

        public GetAllDemoTrailersResult GetAllDemoTrailers(GetAllDemoTrailersRequest request)
        {
            return Ok(new GetAllDemoTrailersResult { DemoTrailers = _state.DemoTrailers.Where(d => !d.Disabled).Select(d => new DemoTrailerModel { Id = d.Id, Hash = d.Hash, Path = d.Path }).ToArray() });
        }

        public GetDemoTrailersAssociatedToMediaResult GetDemoTrailersAssociatedToMedia(GetDemoTrailersAssociatedToMediaRequest request)
        {
            var item = FindItem(request.MediaId);
            if (item == null)
                return Fail<GetDemoTrailersAssociatedToMediaResult>(ErrorCode.NotFound);
            var trailers = item.DemoTrailerIds.Select(id => _state.DemoTrailers.FirstOrDefault(d => d.Id == id)).Where(d => d != null);
            return Ok(new GetDemoTrailersAssociatedToMediaResult { DemoTrailerAssociations = trailers.Select((d, i) => new DemoTrailerAssociation { Id = d.Id, Hash = d.Hash, Path = d.Path, Position = i }).ToArray() });
        }

        /// <summary>Links the item to the known demo trailers sent, in their order.</summary>
        public ErrorCodeResult SaveAssociatedDemoTrailers(SaveAssociatedDemoTrailersRequest request)
        {
            var item = FindItem(request.MediaId);
            if (item == null)
                return Fail<ErrorCodeResult>(ErrorCode.NotFound);
            if (request.DemoTrailers != null)
                item.DemoTrailerIds = request.DemoTrailers.OrderBy(a => a.Position).Select(a => a.Id).Where(id => _state.DemoTrailers.Any(d => d.Id == id)).ToList();
            return Ok(new ErrorCodeResult());
        }

        /// <summary>The storage id of a collection folder; a new one if asked and none is known.</summary>
        public FolderInfoResult FolderInfo(FolderInfoRequest request)
        {
            if (string.IsNullOrWhiteSpace(request.Path))
                return Fail<FolderInfoResult>(ErrorCode.MissingParameter);
            if (!_state.StorageIds.TryGetValue(request.Path, out var id))
            {
                id = _state.Settings?.Folders?.FirstOrDefault(f => f.Path == request.Path)?.StorageId ?? Guid.Empty;
                if (id == Guid.Empty && request.CreateIfNotExist)
                    id = Guid.NewGuid();
                if (id == Guid.Empty)
                    return Fail<FolderInfoResult>(ErrorCode.NotFound);
                _state.StorageIds[request.Path] = id;
            }
            return Ok(new FolderInfoResult { StorageIdInfo = new StorageIdInfo { StorageId = id } });
        }

        /// <summary>
        /// The subfolders of a folder of this machine, for the client's server-side browsing: a
        /// network path names this machine (\\host\a\b is /a/b), the host alone its shares (the
        /// root's folders). Each entry is browsed through the server again. A missing folder
        /// gives InvalidPath and no entries.
        /// </summary>
        public FoldersResult Folders(FoldersRequest request)
        {
            var path = (request.Path ?? string.Empty).Replace('\\', '/');
            var network = path.StartsWith("//", StringComparison.Ordinal);
            var local = network ? "/" + string.Join("/", path.Split('/', StringSplitOptions.RemoveEmptyEntries).Skip(1)) : path;
            if (local.Length == 0 || !Directory.Exists(local))
                return new FoldersResult { ErrorCode = ErrorCode.InvalidPath, Folders = new FolderInfo[0] };
            var separator = request.Path.Contains('\\') ? "\\" : "/";
            var type = network && local == "/" ? FolderInfoType.RvolutionScanShare : FolderInfoType.Folder;
            var folders = new DirectoryInfo(local).GetDirectories()
                .Where(d => !d.Name.StartsWith(".", StringComparison.Ordinal))
                .OrderBy(d => d.Name, StringComparer.OrdinalIgnoreCase)
                .Select(d => Api.Common.Results.FolderInfo.Create(d.Name, request.Path.TrimEnd('\\', '/') + separator + d.Name, type, BrowseStorageMethod.NetworkPath, request.Domain));
            return Ok(new FoldersResult { Folders = folders.ToArray() });
        }

        private IEnumerable<MediaPathHash> ScanFiles(ItemKind kind, MediaType type)
        {
            return _state.Items.Where(i => i.Kind == kind && i.Path != null).Select(i => new MediaPathHash { Path = i.Path, Hash = i.Hash, mediaType = type });
        }
    }
}
