/*
 * Adds a Popup to its own GameObject at Start, then passes each change of the popup's selected key
 * to RvolutionController as the new sort method.
 */
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.UI;
using UnityEngine;


namespace Assets.Scripts.Components
{
    public class SortComponent : MonoBehaviour
    {
        public Popup Popup { get; set; }
        public bool IsVisible = false;

        // Use this for initialization
        void Start()
        {
            this.Popup = this.gameObject.AddComponent<Popup>();
            this.Popup.LookforTextInChildren = false;
            // The handler ignores the key it receives, because ValueChanged reads
            // Popup.SelectedKey instead.
            this.Popup.SelectedValueChanged += (key) => { this.ValueChanged(); };
        }

        public void ValueChanged()
        {
            RvolutionController.Instance.OnSortMethodChanged(Popup.SelectedKey);
        }
    }
}
