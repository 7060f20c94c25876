/*
 * Start hands ValueText to the sort popup on RvolutionController.Instance as its
 * SelectedValueTarget, once, when the component starts.
 */
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers.Applications;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class TopBarSortButtonComponent : MonoBehaviour
    {
        public Text ValueText;

		private void Start()
        {
            RvolutionController.Instance.SortComponent.Popup.SelectedValueTarget = ValueText;
        }
    }
}
