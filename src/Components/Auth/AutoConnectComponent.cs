/*
 * Holds the auto-connect screen's status text, loader and ad objects, and writes a status message
 * into the text, using the translated loading message when none is given.
 */
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Auth
{
    /// <summary>
    /// Sert à désigner le composant pour la recupération des IP
    /// </summary>
    public class AutoConnectComponent : MonoBehaviour
    {
        public Text Status;
        public GameObject Loader;
        public GameObject AdContainer;
        public Image AdImage;

        public void ChangeLoadingMessage(string message)
        {
            // A null or empty message resets the label to the translated default.
            if (!string.IsNullOrEmpty(message))
            {
                Status.text = message;
            }
            else
            {
                Status.text = LocalizationComponent.TranslateText("AutoConnect.Loading");
            }
           
        }

     
    }
}
