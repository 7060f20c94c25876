using System.Linq;
using Rvolution.Api.Common;
using UnityEngine;

namespace Assets.Scripts.Scriptable
{
    /// <summary>
    /// The menu prefabs the menu manager instantiates, and for each menu code the names of the
    /// button and selector prefabs the theme provides for it.
    /// </summary>
    public class ResourceLibrary : ScriptableObject
    {
        public GameObject ShowcaseMenu;
        public GameObject ScrollMenu;
        public GameObject SeasonDetailsMenu;
        public GameObject SearchMenu;
        public GameObject PersonFilmographyMenu;
        public GameObject MoviesWithFavouritesScenes;
        public GameObject FavouriteScenesFromItemMenu;
        public GameObject MultipleSelectionMenu;

        /// <summary>
        /// Each link's MenuCode is a menu code name, or "Any" for every code not listed.
        /// </summary>
        public PrefabLink[] ButtonPrefabs;

        public PrefabLink[] SelectorPrefabs;

        public string GetButtonPrefab(MenuCode menuCode)
        {
            return Find(ButtonPrefabs, menuCode);
        }

        public string GetSelectorPrefab(MenuCode menuCode)
        {
            return Find(SelectorPrefabs, menuCode);
        }

        /// <summary>
        /// The prefab name linked to this menu code, else the one linked to "Any", else null.
        /// </summary>
        private static string Find(PrefabLink[] links, MenuCode menuCode)
        {
            if (links == null)
            {
                return null;
            }
            var link = links.FirstOrDefault(k => k.MenuCode == menuCode.ToString()) ?? links.FirstOrDefault(k => k.MenuCode == "Any");
            return link?.Prefab;
        }
    }
}
