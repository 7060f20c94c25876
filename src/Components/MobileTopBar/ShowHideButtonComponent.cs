/*
 * Toggles a target GameObject, keeping its visibility in _isVisible and applying it through
 * SetActive on every call. Because _isVisible starts false, Start hides the target. OnClick flips
 * the state, and Show and Hide force it whatever it was before.
 */
using UnityEngine;
using Object = System.Object;

namespace Assets.Scripts.Components.MobileTopBar
{
    public class ShowHideButtonComponent : MonoBehaviour
    {
        public GameObject ElementToHide;

        private bool _isVisible;
        // Use this for initialization
        void Start ()
        {
            ElementToHide.SetActive(_isVisible);
        }
	
        // Update is called once per frame
        void Update () {
	
        }

        public void OnClick()
        {
            _isVisible = !_isVisible;
            ElementToHide.SetActive(_isVisible);
        }

        public void Show()
        {
            if (!_isVisible)
            {
                _isVisible = true;
            }
            ElementToHide.SetActive(_isVisible);
        }

        public void Hide()
        {
            if (_isVisible)
            {
                _isVisible = false;
            }
            ElementToHide.SetActive(_isVisible);
        }
    }
}
