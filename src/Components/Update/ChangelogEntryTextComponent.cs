/*
 * Shows one changelog entry by copying the given string into its serialized Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Update
{
    public class ChangelogEntryTextComponent : MonoBehaviour
    {
        [SerializeField]
        private Text _text;

        public void Prepare(string text)
        {
            _text.text = text;
        }
    }
}
