/*
 * One entry in an image picker. It reads the picker mode from the ImagePickerComponent singleton
 * once, in Awake. In normal mode the picker holds a single selection matched by IconName. In
 * multiple mode the picker keeps a list of Ids that this element adds itself to or removes itself
 * from. Update mirrors the local selection flag onto a witness image every frame. Pointer hover
 * and navigation focus show a separate border.
 */
using System;
using Assets.Scripts.Components.TriggerSelectable;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Popups
{
    public class ImagePickerSubElementComponent : MonoBehaviour,
        IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        /// <summary>
        /// Use for "selected"
        /// </summary>
        public string IconName;

        public string Name;
        public Guid Id;

        public Text NameTarget;
        public Image ImageTarget;
        public Image ImageSelectedWitness;
        public GameObject ImageBorder;

        private bool _selected;

        private ImagePickerBehaviour _behaviour;

        /// <summary>
        /// The mode is read only here, so ImagePickerComponent.Instance must exist when the element
        /// wakes, and later mode changes are not seen.
        /// </summary>
        void Awake()
        {
            _selected = false;

            _behaviour = ImagePickerComponent.Instance.GetBehaviour();
        }

        /// <summary>
        /// Select and Unselect only set _selected; the witness image picks up the change on the
        /// next frame.
        /// </summary>
        void Update()
        {
            if (_selected)
            {
                ImageSelectedWitness.enabled = true;
            }
            else
            {
                ImageSelectedWitness.enabled = false;
            }

        }

        /// <summary>
        /// Rebuilds the state from the picker: selected when the picker's image equals IconName in
        /// normal mode, or when Id is in its list in multiple mode. These Select and Unselect calls
        /// also write back to the picker, with byUser left false. Any other mode value leaves the
        /// element unchanged.
        /// </summary>
        public void Refresh()
        {
            switch (_behaviour)
            {
                case ImagePickerBehaviour.NormalSelectionMode:
                    if (ImagePickerComponent.Instance.GetImageSelected() == IconName)
                    {
                        Select();
                    }
                    else
                    {
                        Unselect();
                    }
                    break;
                case ImagePickerBehaviour.MultipleSelectionMode:
                    if (ImagePickerComponent.Instance.IsMyIdOnYourList(Id))
                    {
                        Select();
                    }
                    else
                    {
                        Unselect();
                    }
                    break;
            }
        }

        public void SetImage(Sprite source)
        {
            ImageTarget.sprite = source;
        }

        /// <summary>
        /// A toggle counts as a user action only when it selects; Unselect takes no such flag.
        /// </summary>
        public void ToggleSelect()
        {
            if (!_selected)
            {
                Select(true);
            }
            else
            {
                Unselect();
            }
        }

        /// <summary>
        /// Without a picker instance nothing changes, not even _selected. In multiple mode the Id
        /// is added to the picker's list; otherwise this element becomes the picker's single
        /// selection.
        /// </summary>
        public void Select(bool byUser = false)
        {
            if (ImagePickerComponent.Instance == null)
            {
                return;
            }

            if (_behaviour == ImagePickerBehaviour.MultipleSelectionMode)
            {
                ImagePickerComponent.Instance.AddNewId(Id);
            }
            else
            {
                ImagePickerComponent.Instance.SetImageSelectedSingle(this, byUser);
            }

            _selected = true;
        }

        /// <summary>
        /// Only multiple mode removes the Id from the picker. In normal mode just the local flag is
        /// cleared, and the picker's single selection stays as it was.
        /// </summary>
        public void Unselect()
        {
            if (_behaviour == ImagePickerBehaviour.MultipleSelectionMode)
            {
                ImagePickerComponent.Instance.RemoveId(Id);
            }
            _selected = false;
        }

        internal bool IsSelected()
        {
            return _selected;
        }

        /// <summary>
        /// The border only marks hover or focus and is independent of the selection witness.
        /// </summary>
        public void ToggleShow(bool selected)
        {
            ImageBorder.SetActive(selected);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            ToggleShow(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            ToggleShow(false);
        }

        public void OnSelect(BaseEventData eventData)
        {
            ToggleShow(true);
        }

        public void OnDeselect(BaseEventData eventData)
        {
            ToggleShow(false);
        } 
    }
}
