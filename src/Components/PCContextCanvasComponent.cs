/*
 * Gives UI elements a Back method that triggers the input controller's simulated back action.
 */
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class PCContextCanvasComponent : MonoBehaviour
    {
        private void Start()
        {
        }

        public void Back()
        {
            InputsController.Instance.SimulateBackAction();
        }
    }
}
