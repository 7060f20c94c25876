/*
 * Editor-created asset holding the code and display-name pairs that the language picker lists and
 * filters.
 */
using UnityEngine;

namespace Assets.Scripts.Components.EditMedia
{
    [CreateAssetMenu(fileName = "LanguageSelect.asset", menuName = "MediaCenter/LanguageSelect Asset")]
    public class LanguageSelectAsset : ScriptableObject
    {

        public LanguageSelect[] Languages;
    }

    [System.Serializable]
    public class LanguageSelect
    {
        public string Code;
        public string Name;
    }
}
