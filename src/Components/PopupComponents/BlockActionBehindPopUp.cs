/*
 * Makes a popup's TouchReceiverButton stop raycasts. The button is fetched in Awake and configured
 * in Start, and RequireComponent ensures it is present.
 */
using UnityEngine;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.Components.PopupComponents
{
    [RequireComponent(typeof(TouchReceiverButton))]
    public class BlockActionBehindPopUp : MonoBehaviour
    {
        private TouchReceiverButton _touchReceiverButton;

        void Awake()
        {
            this._touchReceiverButton = this.GetComponent<TouchReceiverButton>();
        }

        // Use this for initialization
        void Start()
        {
            this._touchReceiverButton.StopRaycast = true;
        }

        private void OnDestroy()
        {
        }
    }
}
