/*
 * Chooses the order and visibility of a menu's buttons, and the list of sort choices a menu
 * offers. SortAndFilterButtonsFromServerMenu picks a sort name from the menu's code, or else from
 * its title. When the save setting is not Never, a saved per-menu choice in
 * MenuSortAndFiltersByMenuName replaces it. The buttons are then sorted with SortButtons and
 * filtered with FilterButtons. GetSortOptionFromMenu builds the options dictionary from the menu
 * code, or from the showcase title for MenuCode.Type menus. Sort names are SortMethods member
 * names, which SortButtons matches as string literals.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.Showcase;
using Rvolution.Api.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Helpers
{
    public class FilteringAndSortingHelper
    {
        /// <summary>
        /// Holds the saved sort and disabled filters, keyed by menu name string. It is read
        /// whenever the save setting is not Never, so it has to be assigned before
        /// SortAndFilterButtonsFromServerMenu runs in that case. With Never it is not touched.
        /// </summary>
        public static Dictionary<string, MenuSortAndFilters> MenuSortAndFiltersByMenuName
        {
            get;
            set;
        }

        public static List<Button> SortAndFilterButtonsFromServerMenu(Menu menuSource)
        {
            // This is the code- or title-based default and may be empty, in which case SortButtons
            // falls to its default branch and keeps server order.
            string defaultSort = GetDefaultSortFromMenu(menuSource);

            // A saved sort replaces the default only when saving is enabled and an entry exists
            // for this exact menu name.
            if (RvolutionBusiness.Instance.Settings.SaveMenusSortAndFilters != SaveMenusSortAndFiltersEnum.Never.ToString())
            {
                if (MenuSortAndFiltersByMenuName.ContainsKey(menuSource.Name.ToString()))
                {
                    defaultSort = MenuSortAndFiltersByMenuName[menuSource.Name.ToString()].Sort;
                }
            }

            List<Button> sortedButtons = SortButtons(menuSource.Buttons, defaultSort);

            // With saving set to Never, saved filters are ignored as well, so every sorted button
            // is returned.
            if (RvolutionBusiness.Instance.Settings.SaveMenusSortAndFilters == SaveMenusSortAndFiltersEnum.Never.ToString())
            {
                return sortedButtons;
            }

            // Stays null when the menu has no saved entry, and FilterButtons then returns the
            // sorted list unchanged.
            List<string> DisabledFilters = null;

            if (MenuSortAndFiltersByMenuName.ContainsKey(menuSource.Name.ToString()))
            {
                DisabledFilters = MenuSortAndFiltersByMenuName[menuSource.Name.ToString()].DisabledFilters;
            }

            return FilterButtons(sortedButtons, DisabledFilters);
        }

        /// <summary>
        /// Returns a new list ordered by the named method. LINQ OrderBy is stable, so buttons with
        /// equal keys keep their array order. A null array gives null, and an empty or
        /// single-button array gives an unsorted copy. An unrecognised name, including an empty
        /// one, keeps array order like ByPosition.
        /// </summary>
        public static List<Button> SortButtons(Button[] buttonsToSort, string SortMethod)
        {
            if (buttonsToSort == null || buttonsToSort.Count() < 2)
            {
                if (buttonsToSort == null)
                {
                    return null;
                }

                return buttonsToSort.ToList();
            }

            switch (SortMethod)
            {
                case "ByRatingASC":
                    return buttonsToSort.OrderBy(m => m.Rating100).ToList();
                case "ByRatingDESC":
                    return buttonsToSort.OrderByDescending(m => m.Rating100).ToList();
                case "ByDurationASC":
                    return buttonsToSort.OrderBy(m => m.Duration).ToList();
                case "ByDurationDESC":
                    return buttonsToSort.OrderByDescending(m => m.Duration).ToList();
                case "ByAiredASC":
                    return buttonsToSort.OrderBy(m => m.ReleaseDate).ToList();
                case "ByAiredDESC":
                    return buttonsToSort.OrderByDescending(m => m.ReleaseDate).ToList();
                case "ByNameDESC":
                    // Only the first button's Type decides the key for the whole array. Sagas sort
                    // by their translated Text in lower case; everything else sorts by
                    // TitleInInteger, then TitleWithoutDiacritics.
                    if (buttonsToSort.First().Type == ButtonType.SAGAS)
                    {
                        return buttonsToSort.OrderByDescending(m => LocalizationComponent.TranslateText(m.Text.ToString()).ToLowerInvariant()).ToList();
                    }
                    // Leading '~' characters are stripped before comparing, so "~Alpha" sorts as
                    // "Alpha".
                    return buttonsToSort.OrderByDescending(k => k.TitleInInteger).ThenByDescending(k => k.TitleWithoutDiacritics.TrimStart('~')).ToList();
                case "ByNameASC":
                    if (buttonsToSort.First().Type == ButtonType.SAGAS)
                    {
                        return buttonsToSort.OrderBy(m => LocalizationComponent.TranslateText(m.Text.ToString()).ToLowerInvariant()).ToList();
                    }

                    return buttonsToSort.OrderBy(k => k.TitleInInteger).ThenBy(k => k.TitleWithoutDiacritics.TrimStart('~')).ToList();
                case "ByAddDateDESC":
                    return buttonsToSort.OrderByDescending(m => m.CreationDate).ToList();
                case "ByAddDateASC":
                    return buttonsToSort.OrderBy(m => m.CreationDate).ToList();
                case "ByPosition":
                default:
                    return buttonsToSort.ToList();
            }
        }

        /// <summary>
        /// Drops a button when the string form of its SeenState or of its Type equals an entry of
        /// disabledFilters; one list serves both properties. For example, with filters holding
        /// "SAGAS", a button whose Type prints as SAGAS is removed whatever its SeenState. Null or
        /// empty buttons, and a null or empty filter list, return the input reference itself rather
        /// than a copy.
        /// </summary>
        public static List<Button> FilterButtons(List<Button> buttonsToFilter, List<string> disabledFilters)
        {
            if (buttonsToFilter == null || buttonsToFilter.Any() == false)
            {
                return buttonsToFilter;
            }

            if (disabledFilters == null || disabledFilters.Any() == false)
            {
                return buttonsToFilter;
            }

            return buttonsToFilter.Where(k => disabledFilters.Contains(k.SeenState.ToString()) == false && disabledFilters.Contains(k.Type.ToString()) == false).ToList();
        }

        /// <summary>
        /// The menu code wins over the title: Upcoming gives ByAiredASC from the code lookup
        /// without consulting the title. Only an empty code result falls back to the title lookup,
        /// which may itself return empty.
        /// </summary>
        public static string GetDefaultSortFromMenu(Menu menu)
        {
            string result = SearchDefaultSortWithMenuCode(menu.Code);
            if (result != "")
            {
                return result;
            }

            return SearchDefaultSortWithShowcaseMenuTitle(menu.Title);
        }

        /// <summary>
        /// Titles beginning with "Category" also sort by name. The null check leaves a missing
        /// title on the empty result.
        /// </summary>
        private static string SearchDefaultSortWithShowcaseMenuTitle(string title)
        {
            switch (title)
            {
                case "VideoMenu.Recents":
                    return SortMethods.ByAddDateDESC.ToString();

                case "Module.Rating":
                    return SortMethods.ByRatingDESC.ToString();

                case "Module.Sagas":
                case "Module.All":
                case "VideoMenu.Movies":
                case "VideoMenu.TVShows":
                case "Module.Seen":
                case "Module.Unseen":
                case "Module.OnGoing":
                case "Module.Children":
                case "VideoMenu.CustomVideos":
                case "VideoMenu.MultipleSelection":
                    return SortMethods.ByNameASC.ToString();

                default:
                    if (title != null && title.StartsWith("Category"))
                    {
                        return SortMethods.ByNameASC.ToString();
                    }
                    break;
            }

            return "";
        }

        /// <summary>
        /// Codes not listed return empty so the title lookup is tried. Childrens asks explicitly
        /// for server position.
        /// </summary>
        private static string SearchDefaultSortWithMenuCode(MenuCode code)
        {
            switch (code)
            {
                case MenuCode.Category:
                case MenuCode.AllVideos:
                case MenuCode.Movies:
                case MenuCode.TVShows:
                case MenuCode.MultipleSelection:
                case MenuCode.CustomVideos:
                case MenuCode.Vocabulary:
                    return SortMethods.ByNameASC.ToString();

                case MenuCode.Upcoming:
                    return SortMethods.ByAiredASC.ToString();

                case MenuCode.Recents:
                    return SortMethods.ByAddDateDESC.ToString();

                case MenuCode.Favorites:
                    return SortMethods.ByRatingDESC.ToString();

                case MenuCode.Childrens:
                    return SortMethods.ByPosition.ToString();

                default:
                    break;
            }
            return "";
        }

        /// <summary>
        /// Builds pairs that map a sort method name to the same name prefixed with "Sort.". The
        /// title lookup is reached only when the code lookup added nothing and the code is
        /// MenuCode.Type. For that code, the component is read as a ShowcaseMenuComponent and the
        /// title of the menu it shows is used. Other unmatched codes return an empty dictionary.
        /// </summary>
        public static Dictionary<string, string> GetSortOptionFromMenu(BaseMenuComponent baseMenuComponent)
        {
            Dictionary<string, string> sortOptions = new Dictionary<string, string>();
            SearchWithMenuCode(sortOptions, baseMenuComponent.MenuModel.Code);
            if (sortOptions.Count != 0 || baseMenuComponent.MenuModel.Code != MenuCode.Type)
            {
                return sortOptions;
            }
            SearchWithShowcaseMenuTitle(sortOptions, baseMenuComponent);

            return sortOptions;
        }

        /// <summary>
        /// Each case calls each Add helper at most once, and the helpers use disjoint keys, so
        /// Dictionary.Add never meets a duplicate. Calling one helper twice in a case would throw
        /// ArgumentException.
        /// </summary>
        private static void SearchWithMenuCode(Dictionary<string, string> sortOptions, MenuCode code)
        {
            switch (code)
            {
                case MenuCode.Seasons:
                case MenuCode.Episodes:
                    // Seasons and episodes offer position order, but no alphabetical or add-date
                    // sort.
                    AddPositionSortOptions(sortOptions);
                    AddReleaseDateSortOptions(sortOptions);
                    AddDurationSortOptions(sortOptions);
                    AddRatingSortOptions(sortOptions);
                    break;

                case MenuCode.Category:
                case MenuCode.AllVideos:
                case MenuCode.Movies:
                case MenuCode.TVShows:
                case MenuCode.Upcoming:
                case MenuCode.CustomVideos:
                case MenuCode.Vocabulary:
                case MenuCode.VocabularyTheme:
                    AddAlphabeticalSortOptions(sortOptions);
                    AddReleaseDateSortOptions(sortOptions);
                    AddDurationSortOptions(sortOptions);
                    AddRatingSortOptions(sortOptions);
                    AddRecentSortOptions(sortOptions);
                    break;

                case MenuCode.Recents:
                    AddRecentSortOptions(sortOptions);
                    break;

                case MenuCode.Sagas:
                case MenuCode.GroupedMenus:
                case MenuCode.Childrens:
                    AddPositionSortOptions(sortOptions);
                    AddAlphabeticalSortOptions(sortOptions);
                    break;

                case MenuCode.MultipleSelection:
                    AddAlphabeticalSortOptions(sortOptions);
                    break;

                default:
                    break;
            }
        }

        private static void SearchWithShowcaseMenuTitle(Dictionary<string, string> sortOptions, BaseMenuComponent baseMenuComponent)
        {
            // Uses the title of the menu placed in the showcase, not this component's own
            // MenuModel.
            string title = (baseMenuComponent as ShowcaseMenuComponent).ShowcaseComponent.MenuInShowcase.Title;
            switch (title)
            {
                case "VideoMenu.Recents":
                    AddRecentSortOptions(sortOptions);
                    break;

                case "Module.Rating":
                    AddRatingSortOptions(sortOptions);
                    break;

                case "Module.Sagas":
                    AddAlphabeticalSortOptions(sortOptions);
                    break;

                case "Module.All":
                case "VideoMenu.Movies":
                case "VideoMenu.TVShows":
                case "Module.Seen":
                case "Module.Unseen":
                case "Module.OnGoing":
                case "Module.Children":
                case "VideoMenu.CustomVideos":
                    AddAlphabeticalSortOptions(sortOptions);
                    AddReleaseDateSortOptions(sortOptions);
                    AddDurationSortOptions(sortOptions);
                    AddRatingSortOptions(sortOptions);
                    AddRecentSortOptions(sortOptions);
                    break;

                default:
                    // Any title starting with "Category" gets the full option set, in line with
                    // its ByNameASC default from the title lookup.
                    if (title.StartsWith("Category"))
                    {
                        AddAlphabeticalSortOptions(sortOptions);
                        AddReleaseDateSortOptions(sortOptions);
                        AddDurationSortOptions(sortOptions);
                        AddRatingSortOptions(sortOptions);
                        AddRecentSortOptions(sortOptions);
                    }
                    break;
            }
        }

        /// <summary>
        /// Keys are the SortMethods names that SortButtons switches on; each value is that name
        /// prefixed with "Sort.".
        /// </summary>
        private static void AddPositionSortOptions(Dictionary<string, string> sortOptions)
        {
            sortOptions.Add(SortMethods.ByPosition.ToString(), "Sort.ByPosition");
        }

        private static void AddAlphabeticalSortOptions(Dictionary<string, string> sortOptions)
        {
            sortOptions.Add(SortMethods.ByNameASC.ToString(), "Sort.ByNameASC");
            sortOptions.Add(SortMethods.ByNameDESC.ToString(), "Sort.ByNameDESC");
        }

        private static void AddRatingSortOptions(Dictionary<string, string> sortOptions)
        {
            sortOptions.Add(SortMethods.ByRatingASC.ToString(), "Sort.ByRatingASC");
            sortOptions.Add(SortMethods.ByRatingDESC.ToString(), "Sort.ByRatingDESC");
        }

        private static void AddDurationSortOptions(Dictionary<string, string> sortOptions)
        {
            sortOptions.Add(SortMethods.ByDurationASC.ToString(), "Sort.ByDurationASC");
            sortOptions.Add(SortMethods.ByDurationDESC.ToString(), "Sort.ByDurationDESC");
        }

        private static void AddReleaseDateSortOptions(Dictionary<string, string> sortOptions)
        {
            sortOptions.Add(SortMethods.ByAiredASC.ToString(), "Sort.ByAiredASC");
            sortOptions.Add(SortMethods.ByAiredDESC.ToString(), "Sort.ByAiredDESC");
        }

        private static void AddRecentSortOptions(Dictionary<string, string> sortOptions)
        {
            sortOptions.Add(SortMethods.ByAddDateASC.ToString(), "Sort.ByAddDateASC");
            sortOptions.Add(SortMethods.ByAddDateDESC.ToString(), "Sort.ByAddDateDESC");
        }

    }
}
