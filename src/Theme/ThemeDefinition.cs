/*
 * Defines a theme as a ScriptableObject asset created from the editor's Create menu. It groups the
 * sprites, prefabs and Resources folder names that the theme manager reads once this theme is
 * current. Pack fields are single folder names, not paths: the manager places them between a fixed
 * prefix and the requested sprite name.
 */
using Assets.Scripts.Scriptable;
using UnityEngine;

namespace Assets.Scripts.Theme
{
    [CreateAssetMenuAttribute(menuName = "Valvatro/Theme", fileName = "ThemeDefinition.asset")]
    public class ThemeDefinition : ScriptableObject
    {
        [Header("Main"), Space(20)]
        public bool Available;

        public string[] PacksBundledIn;

        public string ThemeName;

        public Sprite Preview;

        /// <summary>
        /// Backgrounds are looked up by exact Name, and an entry named Any is the fallback for
        /// menus that have no entry of their own.
        /// </summary>
        [Header("Sprites"), Space(20)]
        public SpriteResource[] Backgrounds;

        public Sprite EmptyPortraitPicture;

        public Sprite EmptyLandscapePicture;

        [Header("Icons Packs"), Space(20)]
        public string CategoriesIconsPack;

        public string ModulesIconsPack;

        public string HeadersIconsPack;

        [Header("Technical Infos Logos Packs"), Space(20)]
        public string TechnicalInfoAudioChannelsLogosPack;

        public string TechnicalInfoAudioCodecLogosPack;

        public string TechnicalInfoContainerLogosPack;

        public string TechnicalInfoFramerateLogosPack;

        public string TechnicalInfoHDRLogosPack;

        public string TechnicalInfoResolutionLogosPack;

        public string TechnicalInfoVideoCodecLogosPack;

        [Header("Liste des modules"), Space(20)]
        public Sprite ModuleEmptySelector;

        public Sprite ModuleFullSelector;

        [Header("Prefabs"), Space(20)]
        public GameObject ActorButton;

        public GameObject MovieSynopsis;

        /// <summary>
        /// Buttons and Selectors are matched by Name against the prefab names the resource library
        /// returns for each menu code; names must be unique within each array.
        /// </summary>
        public PrefabResource[] Buttons;

        public PrefabResource[] Selectors;
    }

    class ThemeDefinitionBackground
    {
        public string MenuCode { get; set; }

        public string Background { get; set; }
    }
}
