/*
 * Holds a reference to the Text used for a result tab's header; its Start and Update methods
 * contain no code.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Search
{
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
