// Stands in for the maker's server: menus, browsing, search, media and statistics requests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Requests;
using Rvolution.Api.Common.Results;

namespace Rvolution.Server
{
    public partial class Handlers
    {
        // The button types of persons, in one place for the enum joins: search lists them by
        // Actor and Director (SearchMenuComponent).
        private const ButtonType BrowseActorButtonType = ButtonType.Actor;
        private const ButtonType BrowseDirectorButtonType = ButtonType.Director;

        /// <summary>
        /// A menu by letter (the items whose title starts with it), by name (the poster and
        /// video lists the client preloads) or by id (a module, category, group, show, season,
        /// folder, or an item's bonus menu). NotFound when nothing has that id or name.
        /// </summary>
        public MenuResult Menu(MenuRequest request)
        {
            var parental = request.IsParentalControlActive;
            Menu menu;
            if (!string.IsNullOrEmpty(request.LetterName))
            {
                // "#" stands for the titles that start with a digit, as on the client's sort bar.
                Func<Item, bool> starts = i => request.LetterName == "#" ? char.IsDigit(i.Title.FirstOrDefault()) : i.Title.StartsWith(request.LetterName, StringComparison.OrdinalIgnoreCase);
                menu = new Menu { Id = BrowseIdOf("letter " + request.LetterName), Code = MenuCode.Letter, Name = MenuName.Movies, Title = request.LetterName, Buttons = BrowseButtons(_state.Items.Where(i => i.Kind != ItemKind.Season && i.Kind != ItemKind.Episode && starts(i)).OrderBy(i => i.Title, StringComparer.OrdinalIgnoreCase), parental) };
            }
            else if (!string.IsNullOrEmpty(request.ByName))
                menu = BrowseMenuByName(request.ByName, parental);
            else
                menu = BrowseMenuById(request.ById, parental);
            return menu == null ? Fail<MenuResult>(ErrorCode.NotFound) : Ok(new MenuResult { Menu = menu });
        }

        /// <summary>
        /// The selectable items of one kind (VideoType) for a batch operation: those the
        /// operation would change (not yet in the category or group, not yet allowed for
        /// children, not yet seen...). The menu keeps the category's or group's id, which the
        /// client sends back with the selection.
        /// </summary>
        public MenuMultipleSelectionResult MenuMultipleSelection(MenuMultipleSelectionRequest request)
        {
            // Read by name, so both spellings of each operation (Add/AddInGroup...) are served.
            var operation = request.Type.ToString();
            var remove = operation.StartsWith("Remov", StringComparison.Ordinal);
            var kind = request.VideoType == ItemType.Show || request.VideoType == ItemType.Serie ? ItemKind.TvShow
                : request.VideoType == ItemType.Custom || request.VideoType == ItemType.CustomVideo ? ItemKind.Custom
                : ItemKind.Movie;
            // What the operation sets: an add offers the items without it, a remove those with it.
            Func<Item, bool> has;
            if (operation.Contains("Children"))
                has = i => i.AllowedForChildren;
            else if (operation.Contains("Unseen"))
                has = i => i.SeenState == SeenState.NotSeen;
            else if (operation.Contains("Seen"))
                has = i => i.SeenState == SeenState.Seen;
            else
            {
                var members = operation.Contains("Categ")
                    ? _state.Categories.FirstOrDefault(c => c.Id == request.ById)?.Items
                    : _state.Groups.FirstOrDefault(g => g.Id == request.ById)?.Items;
                if (members == null)
                    return Fail<MenuMultipleSelectionResult>(ErrorCode.NotFound);
                has = i => members.Contains(i.Id);
            }
            var offered = _state.Items.Where(i => i.Kind == kind && has(i) == remove).OrderBy(i => i.Title, StringComparer.OrdinalIgnoreCase);
            var menu = new Menu { Id = request.ById, Code = MenuCode.MultipleSelection, Name = MenuName.Unknown, Title = operation, Buttons = BrowseButtons(offered, request.IsParentalControlActive) };
            return Ok(new MenuMultipleSelectionResult { Menu = menu });
        }

        public GetMenusSortAndFiltersResult GetMenusSortAndFilters(GetMenusSortAndFiltersRequest request)
        {
            // Every menu name has an entry: the client saves a choice only into an existing one.
            var result = Enum.GetNames(typeof(MenuName)).Where(n => n != nameof(MenuName.Unknown)).ToDictionary(n => n,
                n => _state.MenuSortAndFilters.TryGetValue(n, out var saved) ? saved : new MenuSortAndFilters { DisabledFilters = new List<string>() });
            return Ok(new GetMenusSortAndFiltersResult { Result = result });
        }

        public SetMenuSortAndFiltersResult SetMenuSortAndFilters(SetMenuSortAndFiltersRequest request)
        {
            if (request.MenuSortAndFilters == null)
                return Fail<SetMenuSortAndFiltersResult>(ErrorCode.MissingParameter);
            _state.MenuSortAndFilters[request.MenuName.ToString()] = request.MenuSortAndFilters;
            return Ok(new SetMenuSortAndFiltersResult());
        }

        public ErrorCodeResult ResetMenusSortAndFilters(ResetMenusSortAndFiltersRequest request)
        {
            _state.MenuSortAndFilters.Clear();
            return Ok(new ErrorCodeResult());
        }

        /// <summary>The movies, shows, groups and persons whose title or name holds the word.</summary>
        public SearchResult Search(SearchRequest request)
        {
            var word = request.Word?.Trim();
            if (string.IsNullOrEmpty(word))
                return Fail<SearchResult>(ErrorCode.MissingParameter);
            Func<string, bool> match = text => text != null && text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0;
            var items = _state.Items.Where(i => !request.IsParentalControlActive || i.AllowedForChildren).ToList();
            return Ok(new SearchResult
            {
                Movies = items.Where(i => i.Kind == ItemKind.Movie && match(i.Title)).Select(ButtonOf).ToArray(),
                TvShows = items.Where(i => i.Kind == ItemKind.TvShow && match(i.Title)).Select(ButtonOf).ToArray(),
                CustomGroups = _state.Groups.Where(g => match(g.Title) && g.Items.Any(id => items.Any(i => i.Id == id))).Select(ButtonOf).ToArray(),
                Actors = items.SelectMany(i => i.Actors).Distinct().Where(match).Select(n => BrowsePersonButton(n, BrowseActorButtonType)).ToArray(),
                Directors = items.SelectMany(i => i.Directors).Distinct().Where(match).Select(n => BrowsePersonButton(n, BrowseDirectorButtonType)).ToArray(),
            });
        }

        /// <summary>
        /// The person's biography and picture, and the movies and shows that name them in that
        /// role (an episode counts for its show). NotFound for a name the collection doesn't know.
        /// </summary>
        public GetPersonFilmographyResult GetPersonFilmography(GetPersonFilmographyRequest request)
        {
            var person = _state.Persons.FirstOrDefault(p => string.Equals(p.Name, request.PersonName, StringComparison.OrdinalIgnoreCase));
            var medias = _state.Items
                .Where(i => (request.PersonRole == PersonRole.Director ? i.Directors : i.Actors).Contains(request.PersonName, StringComparer.OrdinalIgnoreCase))
                .Select(BrowseTopItem).Distinct().OrderBy(i => i.ReleaseDate).ToList();
            if (person == null && medias.Count == 0)
                return Fail<GetPersonFilmographyResult>(ErrorCode.NotFound);
            return Ok(new GetPersonFilmographyResult { Biography = person?.Biography, PosterUrl = person?.PosterUrl == null ? null : PictureUrlPrefix + person.PosterUrl, MediasAssociated = medias.Select(ButtonOf).ToArray() });
        }

        public MediaResult Media(MediaRequest request)
        {
            var item = FindItem(request.Id);
            return item == null ? Fail<MediaResult>(ErrorCode.NotFound) : Ok(new MediaResult { MediaInfo = MediaOf(item) });
        }

        /// <summary>The item's file; for a show or season, its first episode's.</summary>
        public PathHashMediaResult PathHashMedia(PathHashMediaRequest request)
        {
            var item = FindItem(request.Id);
            if (item == null)
                return Fail<PathHashMediaResult>(ErrorCode.NotFound);
            var file = item;
            while (file != null && file.Path == null)
                file = Children(file.Id).FirstOrDefault();
            if (file == null)
                return Fail<PathHashMediaResult>(ErrorCode.MissingMedia);
            return Ok(new PathHashMediaResult { MediaPathHash = new MediaPathHash { Path = file.Path, Hash = file.Hash, mediaType = MediaTypeOf(item.Kind) } });
        }

        public GetStatisticsCollectionResult GetStatisticsCollection(GetStatisticsCollectionRequest request)
        {
            if (OwnCollection(request) == null)
                return Fail<GetStatisticsCollectionResult>(ErrorCode.NotFound);
            Func<string, int> moviesInCategories = word => _state.Categories.Where(c => c.Name.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
                .SelectMany(c => c.Items).Distinct().Count(id => FindItem(id)?.Kind == ItemKind.Movie);
            return Ok(new GetStatisticsCollectionResult
            {
                MovieCount = _state.Items.Count(i => i.Kind == ItemKind.Movie),
                TvShowsCount = _state.Items.Count(i => i.Kind == ItemKind.TvShow),
                SeasonsCount = _state.Items.Count(i => i.Kind == ItemKind.Season),
                EpisodesCount = _state.Items.Count(i => i.Kind == ItemKind.Episode),
                SagasCount = _state.Groups.Count(g => g.Saga),
                MoviesInCategories4kCount = moviesInCategories("4K"),
                MoviesInCategories3dCount = moviesInCategories("3D"),
            });
        }

        private Menu BrowseMenuById(Guid id, bool parental)
        {
            var module = _state.Modules.FirstOrDefault(m => m.Id == id);
            var category = _state.Categories.FirstOrDefault(c => c.Id == id);
            var group = _state.Groups.FirstOrDefault(g => g.Id == id);
            var folder = _state.Settings?.Folders?.FirstOrDefault(f => f.StorageId == id && f.Path != null);
            var item = FindItem(id);
            if (folder != null)
                return new Menu { Id = id, Code = MenuCode.AllVideos, Name = MenuName.CustomList, Title = folder.Path, Buttons = BrowseButtons(_state.Items.Where(i => i.Path != null && i.Path.StartsWith(folder.Path.TrimEnd('/') + "/", StringComparison.Ordinal)), parental) };
            var buttons = MenuButtons(id, parental);
            if (buttons == null)
                // An item's bonus menu: its extras (none are kept).
                return item == null ? null : new Menu { Id = id, Code = MenuCode.BonusDetails, Name = MenuName.Unknown, Title = item.Title, Buttons = new Button[0] };
            var menu = new Menu { Id = id, Buttons = buttons.ToArray() };
            if (module != null)
            {
                var kind = ModuleItems(module).FirstOrDefault()?.Kind;
                var icon = module.Icon ?? string.Empty;
                menu.Title = module.Text;
                menu.Code = icon.Contains("Categor") ? MenuCode.CategoryMenu : icon.Contains("Next") ? MenuCode.Recents : kind == ItemKind.TvShow ? MenuCode.TVShows : kind == ItemKind.Custom ? MenuCode.CustomVideos : MenuCode.Movies;
                menu.Name = menu.Code == MenuCode.CategoryMenu ? MenuName.CustomCategory : menu.Code == MenuCode.Recents ? MenuName.MainMenuNextShowcase : kind == ItemKind.TvShow ? MenuName.TVSeries : kind == ItemKind.Custom ? MenuName.CustomList : MenuName.Movies;
            }
            else if (category != null)
            {
                menu.Code = MenuCode.CustomCategory;
                menu.Name = MenuName.CustomCategory;
                menu.Title = category.Name;
            }
            else if (group != null)
            {
                var picture = FindItem(group.PictureItemId ?? group.Items.FirstOrDefault());
                menu.Code = group.Saga ? MenuCode.GroupSaga : MenuCode.BrowseGroup;
                menu.Name = MenuName.CustomList;
                menu.Title = group.Title;
                menu.Background = picture?.Background;
            }
            else
            {
                var show = item.Kind == ItemKind.Season && item.ParentId.HasValue ? FindItem(item.ParentId.Value) ?? item : item;
                menu.Code = item.Kind == ItemKind.Season ? MenuCode.SeasonDetails : MenuCode.TVShow;
                menu.Name = MenuName.TVSeries;
                menu.Title = show.Title;
                menu.Summary = item.Synopsis ?? show.Synopsis;
                menu.Background = item.Background ?? show.Background;
                menu.AmericanCertification = show.AmericanCertification;
                menu.Rating100 = show.Rating100;
                menu.ReleaseDate = show.ReleaseDate;
                menu.SeenState = item.SeenState;
            }
            return menu;
        }

        /// <summary>The lists the client asks for by name: posters to preload, movies, shows.</summary>
        private Menu BrowseMenuByName(string name, bool parental)
        {
            if (!Enum.TryParse<MenuName>(name, out var menuName))
                return null;
            IEnumerable<Item> items;
            var code = MenuCode.Poster;
            switch (menuName)
            {
                case MenuName.CategoriesTargetedPosters:
                    items = _state.Categories.OrderBy(c => c.Position).SelectMany(c => c.Items).Distinct().Select(FindItem).Where(i => i != null);
                    break;
                case MenuName.MoviePosters:
                case MenuName.MojoMenuVideoMovies:
                    items = _state.Items.Where(i => i.Kind == ItemKind.Movie);
                    break;
                case MenuName.MojoMenuVideoTvShows:
                    items = _state.Items.Where(i => i.Kind == ItemKind.TvShow);
                    break;
                case MenuName.FavoriteScenes:
                    // The movies with favourite scenes; the client narrows them to its own list.
                    code = MenuCode.MoviesWithFavouritesScenes;
                    items = _state.Items.Where(i => i.Kind == ItemKind.Movie && _state.FavouriteScenes.Any(f => f.ItemId == i.Id || f.RMediaDbId != null && f.RMediaDbId == i.RMediaDbId));
                    break;
                default:
                    return null;
            }
            return new Menu { Id = BrowseIdOf("menu " + name), Code = code, Name = menuName, Title = name, Buttons = BrowseButtons(items.OrderBy(i => i.Title, StringComparer.OrdinalIgnoreCase), parental) };
        }

        private Button[] BrowseButtons(IEnumerable<Item> items, bool parental)
        {
            return items.Where(i => !parental || i.AllowedForChildren).Select(ButtonOf).ToArray();
        }

        private Item BrowseTopItem(Item item)
        {
            while (item.ParentId.HasValue && FindItem(item.ParentId.Value) is Item parent)
                item = parent;
            return item;
        }

        /// <summary>An id made from a name, the same on every call.</summary>
        private static Guid BrowseIdOf(string name)
        {
            return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(name)));
        }

        /// <summary>A person as a button; the id is made from the name, so it stays the same.</summary>
        private Button BrowsePersonButton(string name, ButtonType type)
        {
            var id = BrowseIdOf(name);
            var person = _state.Persons.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            return new Button { Id = id, Type = type, Text = name, Icon = person?.PosterUrl, TitleWithoutDiacritics = name };
        }
    }
}
