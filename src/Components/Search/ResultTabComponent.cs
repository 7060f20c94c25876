using Assets.Scripts.Behaviours.ImageController;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Alert;
using Assets.Scripts.Components.Exceptions;
using Assets.Scripts.Components.Media;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Player;
using Assets.Scripts.Components.ScrollList.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Search
{
    /// <summary>
    /// Only exposes a header text slot for the inspector; the Unity message methods are empty.
    /// </summary>
    public class ResultTabComponent : MonoBehaviour
    {
        public Text HeaderValue;
       
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
