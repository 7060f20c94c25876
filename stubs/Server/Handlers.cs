// Stands in for the maker's server: the request handlers. Each public method answers the path of
// its name (/api/1.2/{name}); the areas are split over the files in Handlers/.
using System;
using System.Collections.Generic;
using System.Linq;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Requests;
using Rvolution.Api.Common.Results;

namespace Rvolution.Server
{
    /// <summary>
    /// Handlers run one at a time (the server locks the state around each). Helpers here are
    /// private or internal, so only the public methods are routes.
    /// </summary>
    public partial class Handlers
    {
        private readonly State _state;

        internal Handlers(State state)
        {
            _state = state;
        }

        public IsAliveResult IsAlive(IsAliveRequest request)
        {
            return new IsAliveResult { ErrorCode = ErrorCode.Success, ServerVersion = _state.ServerVersion, UnityVersionRequired = _state.ServerVersion };
        }

        private static T Ok<T>(T result) where T : ErrorCodeResult
        {
            result.ErrorCode = ErrorCode.Success;
            return result;
        }

        private static T Fail<T>(ErrorCode code) where T : ErrorCodeResult, new()
        {
            return new T { ErrorCode = code };
        }

        private Item FindItem(Guid id)
        {
            return _state.Items.FirstOrDefault(i => i.Id == id);
        }

        private IEnumerable<Item> Children(Guid parentId)
        {
            return _state.Items.Where(i => i.ParentId == parentId).OrderBy(i => i.Season).ThenBy(i => i.Episode);
        }

        /// <summary>The button type the client opens, plays and deletes each kind of item by.</summary>
        private static ButtonType ButtonTypeOf(ItemKind kind)
        {
            switch (kind)
            {
                case ItemKind.TvShow:
                    return ButtonType.Tvshow;
                case ItemKind.Season:
                    return ButtonType.TvshowSeason;
                case ItemKind.Episode:
                    return ButtonType.TvshowEpisode;
                case ItemKind.Custom:
                    return ButtonType.Custom;
                default:
                    return ButtonType.Movie;
            }
        }

        private static MediaType MediaTypeOf(ItemKind kind)
        {
            switch (kind)
            {
                case ItemKind.Episode:
                    return MediaType.TVEpisode;
                case ItemKind.TvShow:
                case ItemKind.Season:
                    return MediaType.TvSeries;
                case ItemKind.Custom:
                    return MediaType.Custom;
                default:
                    return MediaType.Movie;
            }
        }

        private Button ButtonOf(Item item)
        {
            return new Button
            {
                Id = item.Id,
                Type = ButtonTypeOf(item.Kind),
                Text = item.Kind == ItemKind.Season ? "Season " + item.Season : item.Title,
                Icon = item.Poster,
                Background = item.Background,
                SeenState = item.SeenState,
                IsAllowedForChildren = item.AllowedForChildren,
                IsAnimatedBackgroundEnabled = item.IsAnimatedBackgroundEnabled,
                AnimatedBackgroundId = item.AnimatedBackgroundId,
                DefaultSoundtrackId = item.DefaultSoundtrackId,
                PersonalSoundtrackId = item.PersonalSoundtrackId,
                LastTimeDefaultSoundtrackChecked = item.LastTimeDefaultSoundtrackChecked,
                LastTimeAnimatedBackgroundChecked = item.LastTimeAnimatedBackgroundChecked,
                Duration = item.Runtime,
                ReleaseDate = item.ReleaseDate,
                Rating100 = item.Rating100,
                RMediaDbId = item.RMediaDbId,
                Episode = item.Kind == ItemKind.Episode ? $"S{item.Season:00}E{item.Episode:00}" : null,
                CreationDate = item.CreationDate,
                AmericanCertification = item.AmericanCertification,
                Container = item.TechnicalInfo?.Container,
                TitleWithoutDiacritics = item.Title,
                AdditionalItem = item.AdditionalItem,
            };
        }

        private Button ButtonOf(GroupEntry group)
        {
            var first = group.Items.Select(FindItem).FirstOrDefault(i => i != null);
            var picture = group.PictureItemId.HasValue ? FindItem(group.PictureItemId.Value) : first;
            return new Button { Id = group.Id, Type = ButtonType.CustomGroup, Text = group.Title, TitleWithoutDiacritics = group.Title, Icon = picture?.Poster, Background = picture?.Background };
        }

        private Button ButtonOf(CategoryEntry category)
        {
            return new Button { Id = category.Id, Type = ButtonType.MenuByType, Text = category.Name, TitleWithoutDiacritics = category.Name, Icon = category.IconHash, IsDisabled = category.IsDisabled, IsVideoType = category.IsVideoType, CategoryType = CategoryType.Custom };
        }

        private Media MediaOf(Item item)
        {
            var show = item.Kind == ItemKind.Episode && item.ParentId.HasValue ? FindItem(item.ParentId.Value) : null;
            if (show?.ParentId != null)
                show = FindItem(show.ParentId.Value);
            return new Media
            {
                Id = item.Id,
                Type = MediaTypeOf(item.Kind),
                Title = item.Title,
                TvShowName = show?.Title,
                Season = item.Season,
                Episode = item.Episode,
                Synopsis = item.Synopsis,
                Actors = item.Actors,
                Directors = item.Directors,
                ReleaseDate = item.ReleaseDate,
                Rating100 = item.Rating100,
                AmericanCertification = item.AmericanCertification,
                Poster = item.Poster,
                Background = item.Background,
                Path = item.Path,
                TechnicalInfo = item.TechnicalInfo,
                SeenState = item.SeenState,
                AllowedForChildren = item.AllowedForChildren,
                IsDemoTrailerEnabled = item.IsDemoTrailerEnabled,
                AdditionalItem = item.AdditionalItem,
            };
        }

        /// <summary>
        /// The buttons of the menu with this id: a module's (the categories module lists the
        /// categories), a category's, a group's, a show's seasons, a season's episodes. Null when
        /// no menu has the id. With parental control on, only items allowed for children are listed.
        /// </summary>
        private List<Button> MenuButtons(Guid id, bool parentalControl = false)
        {
            IEnumerable<Item> items;
            var buttons = new List<Button>();
            var module = _state.Modules.FirstOrDefault(m => m.Id == id);
            var category = _state.Categories.FirstOrDefault(c => c.Id == id);
            var group = _state.Groups.FirstOrDefault(g => g.Id == id);
            var parent = FindItem(id);
            if (module != null && module.Icon != null && module.Icon.Contains("Categor"))
                return _state.Categories.OrderBy(c => c.Position).Select(ButtonOf).ToList();
            if (module != null)
            {
                items = ModuleItems(module).Where(i => !parentalControl || i.AllowedForChildren);
                if (!module.OwnItems)
                {
                    // A module over all the collection lists groups in place of their members.
                    var grouped = _state.Groups.Where(g => g.Activated && g.Items.Any(i => items.Any(x => x.Id == i))).ToList();
                    buttons.AddRange(grouped.Select(ButtonOf));
                    items = items.Where(i => !grouped.Any(g => g.Items.Contains(i.Id)));
                }
            }
            else if (category != null)
                items = category.Items.Select(FindItem).Where(i => i != null);
            else if (group != null)
                items = group.Items.Select(FindItem).Where(i => i != null);
            else if (parent != null && (parent.Kind == ItemKind.TvShow || parent.Kind == ItemKind.Season))
                items = Children(parent.Id);
            else
                return null;
            buttons.AddRange(items.Where(i => !parentalControl || i.AllowedForChildren).Select(ButtonOf));
            // In a menu, a show, a season or a group is a link to its own menu: it takes a type
            // the client opens a menu by (ShowMediaCoroutine) in place of its kind.
            foreach (var button in buttons)
            {
                if (button.Type == ButtonType.Tvshow || button.Type == ButtonType.TvshowSeason)
                    button.Type = ButtonType.MenuByType;
                else if (button.Type == ButtonType.CustomGroup)
                    button.Type = ButtonType.Folder;
            }
            return buttons;
        }

        /// <summary>
        /// A module's items: its own list (the "next" module), or the collection's items of the
        /// kind its icon names (movies, TV shows, custom videos).
        /// </summary>
        private IEnumerable<Item> ModuleItems(ModuleEntry module)
        {
            if (module.OwnItems)
                return module.Items.Select(FindItem).Where(i => i != null);
            var kind = module.Icon != null && module.Icon.Contains("TvShow") ? ItemKind.TvShow
                : module.Icon != null && module.Icon.Contains("Custom") ? ItemKind.Custom
                : ItemKind.Movie;
            return _state.Items.Where(i => i.Kind == kind).OrderBy(i => i.Title, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// What the client must change in its loaded menus (currentActiveMenus) after items
        /// changed: each changed item, in each active menu that holds it or held it, updated in
        /// place or removed. Deleted items (no longer in the state) are removed everywhere.
        /// </summary>
        private ButtonRefresh[] Refresh(IEnumerable<Guid> changedIds, Guid[] currentActiveMenus, IDictionary<Guid, Button> removed = null)
        {
            var refreshes = new List<ButtonRefresh>();
            foreach (var id in changedIds.Distinct())
            {
                var item = FindItem(id);
                var group = _state.Groups.FirstOrDefault(g => g.Id == id);
                var button = item != null ? ButtonOf(item) : group != null ? ButtonOf(group) : removed != null && removed.TryGetValue(id, out var gone) ? gone : new Button { Id = id };
                var actions = new List<ButtonRefreshAction>();
                foreach (var menuId in currentActiveMenus ?? new Guid[0])
                {
                    var menu = MenuButtons(menuId);
                    if (menu == null)
                        continue;
                    var position = menu.FindIndex(b => b.Id == id);
                    actions.Add(new ButtonRefreshAction { TargetMenuId = menuId, IsInThisMenu = position >= 0, PositionInMenu = Math.Max(position, 0) });
                }
                refreshes.Add(new ButtonRefresh { Button = button, ActionsToPerform = actions.ToArray() });
            }
            return refreshes.ToArray();
        }
    }
}
