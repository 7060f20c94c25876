/*
 * Marks a letter tab as current: when selected it shows the highlight image with a black label,
 * and when unselected it hides the image and uses a white label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.EditMedia
{
    public class LanguageSelectTabComponent : MonoBehaviour
    {
        [SerializeField]
        private Image _tabSelection;
        [SerializeField]
        private Text _tabLabel;

        public void SetTabSelection(bool value)
        {
            _tabSelection.enabled = value;
            _tabLabel.color = value ? Color.black : Color.white;
        }
    }
}
