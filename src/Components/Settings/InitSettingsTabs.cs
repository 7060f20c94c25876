/*
 * On start, clears every toggle in the assigned ToggleGroup and then turns on firstActivated, so
 * the settings tabs open with exactly that toggle selected.
 */
using Assets.Scripts.Components.Elements;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Settings
{
    public class InitSettingsTabs : MonoBehaviour
    {

        private void Start()
        {
            toggleGroup.SetAllTogglesOff();
            firstActivated.isOn = true;
        }

        private void Update()
        {

        }
        public ToggleGroup toggleGroup;
        public Toggle firstActivated;
    }
}
