/*
 * Builds a form from a list of UI element descriptions: a subclass fills _uiElements,
 * InstanciateElements replaces Target's children with one prefab per visible element, and the
 * interactive ones are kept in _selectableElemList for navigation, first/last lookup and lookup by
 * id. SettingsAutoUiView adds the Init and Save steps a settings page implements.
 * InstanciateElements must run before the other methods, since they read _selectableElemList,
 * which is null until then.
 */
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.Settings;
using Assets.Scripts.Helpers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.AutoUI
{
    public abstract class AutoUiView : MonoBehaviour
    {
        /// <summary>
        /// One prefab per element type; each must carry the matching component, e.g. SliderPrefab a
        /// SliderComponent, or GetComponent returns null and the assignment after it throws.
        /// </summary>
        public GameObject DropDownPrefab;
        public GameObject HeaderPrefab;
        public GameObject TogglePrefab;
        public GameObject ButtonPrefab;
        public GameObject SliderPrefab;
        public GameObject LabelPrefab;
        protected List<UiElement> _uiElements;
        protected List<ElementComponent> _selectableElemList;

        protected Selectable _first;
        protected Selectable _last;

        public GameObject Target;

        public virtual void InitNavigation()
        {
            foreach (var item in _selectableElemList)
            {
                // Replaces any navigation set on the prefab with Unity's automatic mode, which
                // picks neighbours from on-screen positions.
                item.MainSelectable.navigation = new Navigation() { mode = Navigation.Mode.Automatic };
            }
        }

        public virtual Selectable GetFirstElement()
        {
            // Null when no selectable element was created, e.g. a list holding only labels and
            // headers.
            if (_selectableElemList.FirstOrDefault() == null)
                return null;

            return _selectableElemList.FirstOrDefault().MainSelectable;

        }

        public virtual Selectable GetLastElement()
        {
            if (_selectableElemList.LastOrDefault() == null)
            {
                return null;
            }

            return _selectableElemList.LastOrDefault().MainSelectable;
        }
        public void InstanciateElements()
        {
            // A new list on each call, so a rebuild drops the components recorded by the previous
            // pass.
            _selectableElemList = new List<ElementComponent>();

            Target.ClearChilds();

            foreach (var element in _uiElements)
            {
                if (!element.IsVisible())
                {
                    continue;
                }

                switch (element.Type)
                {
                    // Labels and headers are created but not added to the selectable list, so
                    // navigation, first/last and id lookup skip them.
                    case UiElementTypes.Label:
                        LabelComponent label = GUIHelper.Instanciate(LabelPrefab, Target).GetComponent<LabelComponent>();
                        label.UiElement = element;
                        break;
                    case UiElementTypes.Header:
                        HeaderComponent header = GUIHelper.Instanciate(HeaderPrefab, Target).GetComponent<HeaderComponent>();
                        header.UiElement = element;
                        break;
                    case UiElementTypes.Dropdown:
                        DropdownElementComponent dropdown = GUIHelper.Instanciate(DropDownPrefab, Target).GetComponent<DropdownElementComponent>();
                        dropdown.UiElement = element;
                        _selectableElemList.Add(dropdown);
                        break;
                    case UiElementTypes.Toggle:
                        ToggleComponent toggle = GUIHelper.Instanciate(TogglePrefab, Target).GetComponent<ToggleComponent>();
                        toggle.UiElement = element;
                        _selectableElemList.Add(toggle);
                        break;
                    case UiElementTypes.Button:
                        ButtonElementComponent button = GUIHelper.Instanciate(ButtonPrefab, Target).GetComponent<ButtonElementComponent>();
                        button.UiElement = element;
                        _selectableElemList.Add(button);
                        break;
                    case UiElementTypes.Slider:
                        SliderComponent slider = GUIHelper.Instanciate(SliderPrefab, Target).GetComponent<SliderComponent>();
                        slider.UiElement = element;
                        _selectableElemList.Add(slider);
                        break;
                    // Unknown types create nothing.
                    default:
                        break;
                }
            }
        }

        public ElementComponent GetElementComponentFromID(string id)
        {
            // Linear search returning the first selectable with a matching ID, or null; IDs of
            // labels and headers are never found.
            foreach (var item in _selectableElemList)
            {
                if (item.UiElement.ID == id)
                {
                    return item;
                }
            }

            return null;
        }
    }

    public abstract class SettingsAutoUiView : AutoUiView
    {
        public abstract void Init(SettingsComponent settings);
        public abstract void Save();
    }
}
