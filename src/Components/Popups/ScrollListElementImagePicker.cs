/*
 * Fills a pool of image-picker sub-elements from the model's list of buttons. Each visible child
 * gets the button's id, sprite, icon name and translated name, and is linked to its neighbours for
 * left and right navigation. The pool is built once, on the first Refresh, sized by the parent's
 * SubElementsCount. Later refreshes only switch children on or off.
 */
using System.Collections.Generic;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Popups
{
    public class ScrollListElementImagePicker : AbstractScrollListElementComponent<ImagePickerElementBundle, ImagePickerComponent>
    {
        public GameObject ScrollListImagePickerSubElementPrefab;
        private List<GameObject> _childs;

        public override void Focused()
        {
        }

        public override void Refresh()
        {
            // Precondition: Model.List.Length must not exceed the pool size, because the loop
            // below indexes _childs by list position. For example, a pool of 4 and a list of 5
            // throws on the fifth entry.
            CheckChildsIntegrity(Model.List.Length, ScrollListParent.DataContext.SubElementsCount);

            ImagePickerElementButton[] list = Model.List;
            for (int i = 0; i < list.Length; i++)
            {
                _childs[i].GetComponent<GridElement>().Parent = GetComponent<RectTransform>();
                _childs[i].GetComponent<ImagePickerSubElementComponent>().Id = list[i].Id;
                // A null sprite leaves the child's current image as it is, which for a pooled
                // child can be the image from an earlier Refresh.
                if (list[i].Sprite != null)
                {
                    _childs[i].GetComponent<ImagePickerSubElementComponent>().SetImage(list[i].Sprite);
                }
                _childs[i].GetComponent<ImagePickerSubElementComponent>().IconName = list[i].IconName;
                _childs[i].GetComponent<ImagePickerSubElementComponent>().Name = list[i].Name;
                _childs[i].GetComponent<ImagePickerSubElementComponent>().NameTarget.text = LocalizationComponent.TranslateText(list[i].Name);
                _childs[i].GetComponent<ImagePickerSubElementComponent>().Refresh();
                // The first child gets no left link and the last gets no right link, so navigation
                // stops at both ends of the row.
                if (i > 0)
                {
                    _childs[i].GetComponent<DynamicNavigation>().OnLeft.Add(_childs[i - 1].GetComponent<Selectable>());
                }
                if (i < list.Length - 1)
                {
                    _childs[i].GetComponent<DynamicNavigation>().OnRight.Add(_childs[i + 1].GetComponent<Selectable>());
                }
            }
        }
        /// <summary>
        /// max is only read when the pool is first created. After that, children at index amount
        /// and above are hidden. For example, amount 3 with a pool of 5 hides indices 3 and 4.
        /// </summary>
        private void CheckChildsIntegrity(int amount, int max)
        {
            if (_childs == null)
            {
                _childs = new List<GameObject>();
                for (int i = 0; i < max; i++)
                {
                    GameObject child = GUIHelper.Instanciate(ScrollListImagePickerSubElementPrefab, gameObject);
                    _childs.Add(child);
                }
            }

            for (int i = 0; i < _childs.Count; i++)
            {
                _childs[i].SetActive(i < amount);
            }
        }

        public override void Unfocused()
        {
        }
    }
}
