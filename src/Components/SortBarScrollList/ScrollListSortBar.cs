/*
 * A sort bar scroll list over SortBarElement models, with number-key shortcuts turned off.
 */
using Assets.Scripts.Components.ScrollList;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components.SortBarScrollList
{
    public class ScrollListSortBar : ScrollListComponent<SortBarElement, SortBarComponent>
    {
        protected override bool IsListeningNumberShortcut => false;
    }
}
