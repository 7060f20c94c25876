/*
 * Holds inspector references to the settings footer's save button, disclaimer object and text
 * label, with no logic.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Settings
{
    public class SettingsFooterComponent : MonoBehaviour
    {
        public Button SaveButton;
        public GameObject Disclaimer;
        public Text ServerAndCollection;
    }
}
