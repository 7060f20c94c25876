/*
 * When its selectable gains selection, writes the translation of a configured key into a shared
 * tooltip Text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    [RequireComponent(typeof(Selectable))]
    public class ToolTipTextComponent : MonoBehaviour, ISelectHandler
    {
        [SerializeField]
        private string _textToDisplay;

        public Text TooltipText;

        public void OnSelect(BaseEventData eventData)
        {
            // Unity's object check is false for an unassigned or destroyed Text, so the selection
            // then has no effect.
            if (TooltipText)
            {
                TooltipText.text = Components.LocalizationComponent.TranslateText(_textToDisplay);
            }
        }
    }
}
