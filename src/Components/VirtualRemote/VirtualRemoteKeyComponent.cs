/*
 * Mirrors one remote key's touch state into its Animator every frame, so the key looks highlighted
 * while it is pressed.
 */
using Assets.Scripts.Components.Menu.Buttons;
using UnityEngine;

namespace Assets.Scripts.Components.VirtualRemote
{
    public class VirtualRemoteKeyComponent : MonoBehaviour
    {
        /// <summary>Touch receiver button.</summary>
        public TouchReceiverButton TouchButton;

        /// <summary>Animator.</summary>
        public Animator Animator;

        /// <summary>
        /// Starts this VirtualRemoteKeyComponent.
        /// </summary>
        private void Start()
        {
        }

        /// <summary>
        /// Updates this VirtualRemoteKeyComponent.
        /// </summary>
        private void Update()
        {
            // Polled every frame rather than driven by events, so the look follows TouchState with
            // up to a frame of delay.
            UpdateAnimatorFromTouchState();
        }

        /// <summary>Updates the animator from touch state.</summary>
        private void UpdateAnimatorFromTouchState()
        {
            if (TouchButton != null)
            {
                // Short and long presses both highlight; every other state sets Normal. Nothing
                // happens while TouchButton is unassigned, but Animator must be set whenever
                // TouchButton is.
                switch (TouchButton.TouchState)
                {
                    case TouchButtonState.ShortPressed:
                    case TouchButtonState.LongPressed:
                        Animator.SetBool("Normal", false);
                        Animator.SetBool("Highlighted", true);
                        break;
                    default:
                        Animator.SetBool("Normal", true);
                        Animator.SetBool("Highlighted", false);
                        break;
                }
            }
        }
    }
}
