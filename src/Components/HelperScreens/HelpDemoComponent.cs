using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.HelperScreens
{
    /// <summary>
    /// Help screen with no behaviour of its own.
    /// </summary>
    public class HelpDemoComponent : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
