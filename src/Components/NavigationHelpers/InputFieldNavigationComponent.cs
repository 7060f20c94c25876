/*
 * Stops the sibling ViewComponent from unfocusing on cancel or submit, and instead calls its
 * FocusOut whenever the child InputField finishes an edit.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.NavigationHelpers
{
    public class InputFieldNavigationComponent : MonoBehaviour
    {

        public ViewComponent _view;
        private InputField _input;
        void Start()
        {
            _view = GetComponent<ViewComponent>();
            if (_view != null)
            {
                _view.UnFocusOnCancel = false;
                _view.UnFocusOnSubmit = false;

                // Only the first InputField on this object or its children is hooked; with none,
                // nothing is registered.
                _input = GetComponentInChildren<InputField>();

                if (_input != null)
                    _input.onEndEdit.AddListener(delegate(string value)
                    {
                        _view.FocusOut();
                    });
            }
        }

        void Update()
        {
        
        }
    }
}
