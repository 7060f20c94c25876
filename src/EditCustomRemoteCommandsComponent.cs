/*
 * On Start, builds one editor row per volume command key and pre-fills each input with the value
 * stored in the configuration. When the object is destroyed, it writes every row back and saves
 * the configuration once. Edits therefore persist whenever the panel goes away, without any
 * explicit save step.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class EditCustomRemoteCommandsComponent : MonoBehaviour
    {
        public GameObject CustomRemoteCommandPrefab;
        public GameObject Content;
        public Button SaveButton;
        private List<CustomRemoteCommandComponent> _commandsEditors;
        private string[] _commandsToEdit = new string[] { "VOL_DOWN", "VOL_MUTE", "VOL_UP" };

        void Start()
        {
            _commandsEditors = new List<CustomRemoteCommandComponent>();
            foreach (string commandToEdit in _commandsToEdit)
            {
                CustomRemoteCommandComponent newEditor = GUIHelper.Instanciate<CustomRemoteCommandComponent>(CustomRemoteCommandPrefab, Content);
                newEditor.Command = commandToEdit;
                newEditor.Label.text = commandToEdit;
                string data = RvolutionBusiness.Instance.Configuration.GetCustomRemoteCommands(commandToEdit);
                // An empty or missing stored value leaves the prefab's default input text in
                // place.
                if (!string.IsNullOrEmpty(data))
                {
                    newEditor.Inputfield.text = data;
                }
                _commandsEditors.Add(newEditor);
            }
        }

        private void SaveContent()
        {
            foreach (CustomRemoteCommandComponent commandsEditor in _commandsEditors)
            {
                // Every row's text is passed, empty ones included, before the single
                // SaveConfiguration call that follows.
                RvolutionBusiness.Instance.Configuration.SetCustomRemoteCommands(commandsEditor.Command, commandsEditor.Inputfield.text);
            }
            RvolutionBusiness.Instance.SaveConfiguration();
        }

        void OnDestroy()
        {
            SaveContent();
        }
    }
}
