/*
 * Holds one remote command key with the label and input field that edit its value.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class CustomRemoteCommandComponent : MonoBehaviour
    {
        public string Command;
        public Text Label;
        public InputField Inputfield;
    }
}
