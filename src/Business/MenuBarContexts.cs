/*
 * Builds the contextual menu bar model for a given context. Get creates a MenuBarContext holding
 * eleven panels in a fixed order. Each panel comes from a switch that sets a title key, an icon
 * resource path and a fixed list of items. Each item is produced by reflection: the class named
 * after the item enum value plus "Option" is instantiated and asked, through IMenuBarOption, for
 * the MenuBarItem to show in this context. GetPanelFocusForThisContext decides which panel takes
 * focus on start: it first checks whether the modules component is focused and otherwise maps the
 * context to a panel. Panels and items are rebuilt from scratch on every call, with nothing cached
 * between calls.
 */
using Assets.Scripts.Business.MenuBarOptions;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Business.CrossBarEnums;

namespace Assets.Scripts.Business
{
    /// <summary>
    /// Holds no state of its own, but GetPanelFocusForThisContext, and therefore Get, reads
    /// ModulesComponent.Instance, so that instance must exist when they run.
    /// </summary>
    public static class MenuBarContexts
    {
        /// <summary>
        /// Every context value goes through the same builder, so the set and order of panels never
        /// varies with contextType; only the items' content and which panel is focused depend on
        /// it.
        /// </summary>
        public static MenuBarContext Get(MenuBarContextsEnum contextType)
        {
            return GetMenuBarContextRvolutionVideo(contextType);
        }

        private static MenuBarContext GetMenuBarContextRvolutionVideo(MenuBarContextsEnum contextType)
        {
            var model = new MenuBarContext();
            // Ensures the Add calls below always have a list to append to, even if the
            // MenuBarContext constructor leaves Panels unset.
            if (model.Panels == null)
                model.Panels = new List<MenuBarPanelContext>();

            // On récupère tous les panels dont on veut s'afficher pour la page en cours
            // peu importe que les items soient visibles ou non par la suite.
            var panelContextToGet = new List<MenuBarPanelEnum>();
            // This order becomes the order of model.Panels, because the loop below appends one
            // panel per entry. Every value listed here has a case in the panel switch, so none of
            // the added panels is null.
            panelContextToGet.AddRange(new[]
            {
                MenuBarPanelEnum.Collection,
                MenuBarPanelEnum.Identify,
                MenuBarPanelEnum.Playback,
                MenuBarPanelEnum.FavouriteScenes,
                MenuBarPanelEnum.Edit,
                MenuBarPanelEnum.Group,
                MenuBarPanelEnum.Modules,
                MenuBarPanelEnum.State,
                MenuBarPanelEnum.Filters,
                MenuBarPanelEnum.MultipleOperations,
                MenuBarPanelEnum.Information
            });

            foreach (var panel in panelContextToGet)
            {
                // Each panel build calls GetPanelFocusForThisContext again, so the modules
                // component is queried once per panel, eleven times per Get.
                model.Panels.Add(GetMenuBarPanelContextRvolutionVideo(contextType, panel));
            }
            return model;
        }

        /// <summary>
        /// Returns a new panel whose items are already resolved through GetItem; the order of the
        /// GetItem calls in each Items array is the order of that panel's items. HasFocusOnStart is
        /// true only for the panel equal to the focus chosen for this context: for a MovieButton
        /// context with the modules component not focused, only Playback gets true.
        /// </summary>
        private static MenuBarPanelContext GetMenuBarPanelContextRvolutionVideo(MenuBarContextsEnum context, MenuBarPanelEnum panel)
        {
            switch (panel)
            {
                // Default focus target, chosen for the None context and for any context not mapped
                // to another panel.
                case MenuBarPanelEnum.Collection:
                    return new MenuBarPanelContext
                    {
                        Title = "CrossBar.Collection",
                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,
                        IconResources = "ContextualViews/icons/128x128/section-collection",
                        Items = new[]
                        {
                            GetItem(context, MenuBarItemsEnum.FoldersManager),
                            GetItem(context, MenuBarItemsEnum.Settings),
                            GetItem(context, MenuBarItemsEnum.Disconnect),
                            GetItem(context, MenuBarItemsEnum.SwitchCollection),
                            GetItem(context, MenuBarItemsEnum.OfflineBackup),
                            GetItem(context, MenuBarItemsEnum.EnableChildMode),
                            GetItem(context, MenuBarItemsEnum.DisableChildMode),
                            GetItem(context, MenuBarItemsEnum.ButtonAppearanceManager),
                        },
                    };
                case MenuBarPanelEnum.Identify:
                    return new MenuBarPanelContext
                    {
                        Title = "CrossBar.Identify",
                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,
                        IconResources = "ContextualViews/icons/128x128/section-identify",
                        Items = new[]
                        {
                            GetItem(context, MenuBarItemsEnum.Identify),
                            GetItem(context, MenuBarItemsEnum.ScrapErrors),
                            GetItem(context, MenuBarItemsEnum.Rescrap),
                            GetItem(context, MenuBarItemsEnum.ForceMediainfo),
                            GetItem(context, MenuBarItemsEnum.RescrapToEmpty),
                            GetItem(context, MenuBarItemsEnum.CurrentTasks),
                        },
                    };
                // Focus target for media, TV show, episode, season, movie, bonus video and custom
                // contexts.
                case MenuBarPanelEnum.Playback:
                    return new MenuBarPanelContext
                    {
                        Title = "CrossBar.PlayBack",
                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,
                        IconResources = "ContextualViews/icons/128x128/section-playback"
                        ,
                        Items = new[]
                        {
                            GetItem(context, MenuBarItemsEnum.PlayMedia),
                            GetItem(context, MenuBarItemsEnum.LaunchTrailerSelected),
                            GetItem(context, MenuBarItemsEnum.DownloadSubtitles),
                        },
                    };
                // Focus target for the favourite scene button and favourite-scenes-from-item menu
                // contexts.
                case MenuBarPanelEnum.FavouriteScenes:
                    return new MenuBarPanelContext
                    {
                        Title = "CrossBar.FavouriteScenes",
                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,
                        IconResources = "ContextualViews/icons/128x128/section-favoritescenes",
                        Items = new[]
                        {
                            GetItem(context, MenuBarItemsEnum.PlayFavouriteScene),
                            GetItem(context, MenuBarItemsEnum.CreateFavouriteScene),
                            GetItem(context, MenuBarItemsEnum.AssociateFavouriteScene),
                            GetItem(context, MenuBarItemsEnum.DeleteFavouriteScene),
                            GetItem(context, MenuBarItemsEnum.RenameFavouriteScene),
                        },
                    };
                // Focus target for the category menu and category button contexts.
                case MenuBarPanelEnum.Edit:
                    return new MenuBarPanelContext
                    {
                        Title = "CrossBar.Edit",
                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,
                        IconResources = "ContextualViews/icons/128x128/section-edit",
                        Items = new[]
                        {
                            GetItem(context, MenuBarItemsEnum.EditMedia),
                            GetItem(context, MenuBarItemsEnum.SetPicture),
                            GetItem(context, MenuBarItemsEnum.DeleteMedia),
                            GetItem(context, MenuBarItemsEnum.EditCategoryLinks),
                            GetItem(context, MenuBarItemsEnum.CreateCategory),
                            GetItem(context, MenuBarItemsEnum.EditCategory),
                            GetItem(context, MenuBarItemsEnum.DeleteCategory),
                            GetItem(context, MenuBarItemsEnum.MoveCategory),
                            GetItem(context, MenuBarItemsEnum.CategoryToVideoType),
                            GetItem(context, MenuBarItemsEnum.ResetCategories),
                            GetItem(context, MenuBarItemsEnum.ToggleIsAnimatedBackgroundEnabled),
                            GetItem(context, MenuBarItemsEnum.AddSoundtrackToItem),
                            GetItem(context, MenuBarItemsEnum.DeletePersonalSoundtrack),
                            GetItem(context, MenuBarItemsEnum.FavouriteScenesFromItem),
                        },
                    };
                // Focus target for CustomGroupButton contexts.
                case MenuBarPanelEnum.Group:
                    return new MenuBarPanelContext
                    {
                        Title = "CrossBar.Group",
                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,
                        IconResources = "ContextualViews/icons/128x128/section-groups",
                        Items = new[]
                        {
                            GetItem(context, MenuBarItemsEnum.GroupItem),
                            GetItem(context, MenuBarItemsEnum.DeleteFromGroup),
                            GetItem(context, MenuBarItemsEnum.UpdateGroup),
                            GetItem(context, MenuBarItemsEnum.DeleteGroup),
                            GetItem(context, MenuBarItemsEnum.PlayGroup),
                            GetItem(context, MenuBarItemsEnum.TogglePlayGroupLoop),
                            GetItem(context, MenuBarItemsEnum.TogglePlayGroupRandom),
                        },
                    };
                case MenuBarPanelEnum.MultipleOperations:
                    return new MenuBarPanelContext
                    {
                        Title = "CrossBar.MultipleOperations",
                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,
                        IconResources = "ContextualViews/icons/128x128/section-multiple-operations",
                        Items = new[]
                        {
                            GetItem(context, MenuBarItemsEnum.MultipleAddToGroup),
                            GetItem(context, MenuBarItemsEnum.MultipleRemoveFromGroup),
                            GetItem(context, MenuBarItemsEnum.MultipleAddToCategory),
                            GetItem(context, MenuBarItemsEnum.MultipleRemoveFromCategory),
                            GetItem(context, MenuBarItemsEnum.MultipleAddForChildrenOperation),
                            GetItem(context, MenuBarItemsEnum.MultipleRemoveForChildrenOperation),
                            GetItem(context, MenuBarItemsEnum.MultipleSetStateAsSeenOperation),
                            GetItem(context, MenuBarItemsEnum.MultipleSetStateAsUnseenOperation),
                        }
                    };
                // Focus target for MainMenuModules, and whenever the modules component holds focus
                // on a button that is not a search action.
                case MenuBarPanelEnum.Modules:
                    return new MenuBarPanelContext
                    {
                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,
                        Title = "CrossBar.Modules",
                        IconResources = "ContextualViews/icons/128x128/section-modules",
                        Items = new[]
                        {
                            GetItem(context, MenuBarItemsEnum.DisableModule),
                            GetItem(context, MenuBarItemsEnum.MoveModule),
                            GetItem(context, MenuBarItemsEnum.SelectShowcasedModule),
                            GetItem(context, MenuBarItemsEnum.AddModule),
                            GetItem(context, MenuBarItemsEnum.ResetModules),
                            GetItem(context, MenuBarItemsEnum.DeleteFromNextModule),
                        }
                    };
                // State is the only panel in this switch flagged IsContextualPanel.
                case MenuBarPanelEnum.State:
                    return new MenuBarPanelContext
                    {
                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,
                        IsContextualPanel = true,
                        Title = "CrossBar.SeenStates",
                        IconResources = "ContextualViews/icons/128x128/section-state",
                        Items = new[]
                        {
                            GetItem(context, MenuBarItemsEnum.SeenButton),
                            GetItem(context, MenuBarItemsEnum.OngoingButton),
                            GetItem(context, MenuBarItemsEnum.UnseenButton),
                            GetItem(context, MenuBarItemsEnum.AllowForChildren),
                        }
                    };
                case MenuBarPanelEnum.Filters:
                    return new MenuBarPanelContext
                    {
                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,
                        IconResources = "ContextualViews/icons/128x128/section-filters",
                        Title = "CrossBar.Filters",
                        Items = new[]
                        {
                            GetItem(context, MenuBarItemsEnum.Sort),
                            GetItem(context, MenuBarItemsEnum.SeenFilter),
                            GetItem(context, MenuBarItemsEnum.OngoingFilter),
                            GetItem(context, MenuBarItemsEnum.UnseenFilter),
                            GetItem(context, MenuBarItemsEnum.CustomVideoFilter),
                            GetItem(context, MenuBarItemsEnum.FavouriteScenesFromCommunityFilter),
                        }
                    };
                case MenuBarPanelEnum.Information:
                    return new MenuBarPanelContext
                    {
                        Title = "CrossBar.Info",
                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,
                        IconResources = "ContextualViews/icons/128x128/section-info",
                        Items = new[]
                        {
                            GetItem(context, MenuBarItemsEnum.ShowSubscription),
                            GetItem(context, MenuBarItemsEnum.CollectionStat),
                            GetItem(context, MenuBarItemsEnum.CacheManager),
                            GetItem(context, MenuBarItemsEnum.RvolutionNasStats),
                            GetItem(context, MenuBarItemsEnum.RemoteHelper),
                        }
                    };
                case MenuBarPanelEnum.Various:
                    return new MenuBarPanelContext
                    {
                        Title = "CrossBar.Various",
                        HasFocusOnStart = GetPanelFocusForThisContext(context) == panel,
                        IconResources = "ContextualViews/icons/128x128/section-various",
                        Items = new[]
                        {
                            GetItem(context, MenuBarItemsEnum.Search),
                            GetItem(context, MenuBarItemsEnum.OverscanConfigurator),
                        },
                    };
                // Any panel value without a case yields null; the list built in
                // GetMenuBarContextRvolutionVideo only contains values that have cases.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Resolves an item by naming convention: the enum value's name plus "Option" must be a
        /// class in Assets.Scripts.Business.MenuBarOptions inside Assembly-CSharp. For example,
        /// Sort maps to Assets.Scripts.Business.MenuBarOptions.SortOption. If the type is not
        /// found, the instance does not implement IMenuBarOption, or GetMenuBarItem returns null,
        /// the result is an empty MenuBarItem. Renaming an enum value or an option class therefore
        /// yields an empty item without any error.
        /// </summary>
        public static MenuBarItem GetItem(MenuBarContextsEnum context, MenuBarItemsEnum option)
        {
            // The ", Assembly-CSharp" suffix makes the name assembly-qualified, so the lookup
            // targets that assembly; when the name resolves to nothing, Type.GetType returns null.
            var type = Type.GetType($"Assets.Scripts.Business.MenuBarOptions.{option}Option, Assembly-CSharp");
            if (type == null)
                return new MenuBarItem();

            // Activator.CreateInstance needs a public parameterless constructor; without one it
            // throws instead of falling back to an empty item.
            var actionObj = Activator.CreateInstance(type) as IMenuBarOption;
            // Both context and option are passed through, so the option class receives the context
            // it is being built for.
            var cc = actionObj?.GetMenuBarItem(context, option);

            return cc ?? new MenuBarItem();
        }

        /// <summary>
        /// Modules focus takes priority over the context. While the modules component is focused,
        /// Modules is returned unless the selected button is a search action; in that case the
        /// context mapping below decides. Every value this method returns is one of the panels
        /// listed in GetMenuBarContextRvolutionVideo.
        /// </summary>
        public static MenuBarPanelEnum GetPanelFocusForThisContext(MenuBarContextsEnum context)
        {
            if (Components.ModulesComponent.Instance.IsCurrentlyFocused())
            {
                var button = Components.ModulesComponent.Instance.GetCurrentlySelectedButton();

                // A null selected button also counts as not being a search action, so focus still
                // goes to Modules.
                if (button == null || button.Action != ModuleActionType.SearchAction)
                    return MenuBarPanelEnum.Modules;
            }

            // Example: CategoryButton gives Edit, while None or any context not listed falls
            // through to Collection.
            switch (context)
            {
                case MenuBarContextsEnum.CustomGroupButton:
                    return MenuBarPanelEnum.Group;
                case MenuBarContextsEnum.MediaButton:
                case MenuBarContextsEnum.TvShowButton:
                case MenuBarContextsEnum.TVShowEpisodeButton:
                case MenuBarContextsEnum.TVShowEpisodeSynopsis:
                case MenuBarContextsEnum.TvShowSeasonButton:
                case MenuBarContextsEnum.MovieSynopsis:
                case MenuBarContextsEnum.MovieButtonInGroup:
                case MenuBarContextsEnum.MovieButton:
                case MenuBarContextsEnum.BonusVideoButton:
                case MenuBarContextsEnum.CustomButton:
                case MenuBarContextsEnum.CustomSynopsis:
                    return MenuBarPanelEnum.Playback;
                case MenuBarContextsEnum.MainMenuModules:
                    return MenuBarPanelEnum.Modules;
                case MenuBarContextsEnum.CategoryMenu:
                case MenuBarContextsEnum.CategoryButton:
                    return MenuBarPanelEnum.Edit;
                case MenuBarContextsEnum.FavouriteScenesFromItemMenu:
                case MenuBarContextsEnum.FavouriteSceneButton:
                    return MenuBarPanelEnum.FavouriteScenes;
                case MenuBarContextsEnum.None:
                default:
                    return MenuBarPanelEnum.Collection;
            }
        }
    }
}
