/*
 * Popup that shows icon buttons in a grid of rows and lets the user pick one image or several ids.
 * Prepare works out how many buttons fit in a row from grid cell widths, splits the buttons into
 * rows, fills the scroll list and selects the first element. In normal mode a user selection
 * replaces the previous one and validates at once; in multiple mode ids are added and removed
 * through AddNewId and RemoveId, and cancelling asks whether to keep the changes. Validate invokes
 * OnSubmit and destroys the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.Popups;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Controllers;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components.Popups
{
    public class ImagePickerComponent : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the most recently woken picker.
        /// </summary>
        public static ImagePickerComponent Instance;

        /// <summary>
        /// Number of buttons placed in each row, computed in Prepare.
        /// </summary>
        public int SubElementsCount { get; private set; }

        public UnityEvent OnSubmit;

        public Text Title;
        public GameObject ImagePickerElementPrefab;
        public ScrollListImagePicker ImagePickerScrollList;

        private bool _isDisposed;

        private string _imageSelected;
        private ImagePickerSubElementComponent _lastImagePickerElementSelected;
        private List<Guid> _idsSelected;

        private ImagePickerBehaviour _behaviour;

        private string _messageBeforeQuitTitle;
        private string _messageBeforeQuitDisclaimer;

        private void Awake()
        {
            Instance = this;
            _isDisposed = false;
            _imageSelected = "";
            _idsSelected = new List<Guid>();
        }
        
        public void SetBehaviour(ImagePickerBehaviour behaviour)
        {
            _behaviour = behaviour;
        }

        public ImagePickerBehaviour GetBehaviour()
        {
            return _behaviour;
        }

        /// <summary>
        /// Canvases are updated before the grid sizes are read. Example: a prefab RelativeSize.x of
        /// 4 and CellSizeX of 50 give a width of 200, and 200 / (50 × 2) = 2 buttons per row.
        /// </summary>
        public void Prepare(ImagePickerElementButton[] buttons, string messageBeforeQuitTitle = null, string messageBeforeQuitDisclaimer = null)
        {
            ImagePickerScrollList.Init(ImagePickerElementPrefab, this);

            Canvas.ForceUpdateCanvases();

            var gridElement = ImagePickerScrollList.GetComponent<GridElement>();

            var originalWidth = ImagePickerElementPrefab.GetComponent<GridElement>().RelativeSize.x * gridElement.CellSizeX;

            SubElementsCount = (int)(originalWidth / (gridElement.CellSizeX * 2));

            var splitted = SplitToSublists(buttons, SubElementsCount);

            ImagePickerScrollList.Add(splitted.Select(k => new ImagePickerElementBundle(k)).ToArray());

            ImagePickerScrollList.SelectFirstElement();

            _messageBeforeQuitTitle = messageBeforeQuitTitle;
            _messageBeforeQuitDisclaimer = messageBeforeQuitDisclaimer;
        }

        /// <summary>
        /// Groups by index / count, keeping order. Example: 5 buttons with count 2 give rows [0,1],
        /// [2,3] and [4]; count must be positive, since 0 throws DivideByZeroException.
        /// </summary>
        private ImagePickerElementButton[][] SplitToSublists(ImagePickerElementButton[] source, int count)
        {
            return source.Select((x, i) => new { Index = i, Value = x })
                .GroupBy(x => x.Index / count)
                .Select(x => x.Select(v => v.Value).ToArray()).ToArray();
        }

        public void CancelEvent()
        {
            StartCoroutine(CancelEventCoroutine());
        }

        /// <summary>
        /// In multiple selection mode shows a Yes/No/Cancel question: Yes validates, No closes
        /// without submitting, and Cancel or the question's own cancel refocuses the picker. If the
        /// question cannot be created the picker stays open; any other mode closes at once.
        /// </summary>
        private IEnumerator CancelEventCoroutine()
        {
            if (_behaviour == ImagePickerBehaviour.MultipleSelectionMode)
            {
                SimpleFlexibleQuestionPopupComponent confirmPop = null;
                yield return
                    Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>(
                        "ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup",
                        result => { confirmPop = result; });

                if (confirmPop == null)
                {
                    yield break;
                }

                SimpleFlexibleQuestionButtonModel[] buttons =
                {
                new SimpleFlexibleQuestionButtonModel
                {
                    DefaultSelected = true,
                    OnSelected = () => { Validate(); },
                    AnswerValue = "Button.Yes"
                },
                new SimpleFlexibleQuestionButtonModel
                {
                    OnSelected = () => { Destroy(gameObject); },
                    AnswerValue ="Button.No"
                },
                new SimpleFlexibleQuestionButtonModel
                {
                    AnswerValue = "Button.Cancel",
                    OnSelected = () => { FocusBack();
                    }
                }
            };

                confirmPop.Init(buttons, _messageBeforeQuitTitle, _messageBeforeQuitDisclaimer, confirmPop.DestroyThis);

                confirmPop.GetComponent<ViewComponent>().OnCancel.AddListener(FocusBack);
                yield break;
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// Gives focus back to the picker's view after the question popup closes.
        /// </summary>
        private void FocusBack()
        {
            gameObject.GetComponent<ViewComponent>().FocusIn();
        }

        private void Cancel()
        {
            Destroy(gameObject);
        }

        void OnDestroy()
        {
            _isDisposed = true;
        }

        public string GetImageSelected()
        {
            return _imageSelected;
        }

        public IEnumerator WaitForClose()
        {
            while (!_isDisposed)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Listeners run before Destroy is requested, so they can still read GetImageSelected and
        /// GetIdsSelected.
        /// </summary>
        public void Validate()
        {
            if (OnSubmit != null)
            {
                OnSubmit.Invoke();
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// Programmatic selections (byUser false) only record the icon, and only normal mode
        /// unselects the previous element or validates.
        /// </summary>
        public void SetImageSelectedSingle(ImagePickerSubElementComponent source, bool byUser)
        {
            _imageSelected = source.IconName;

            if (_behaviour == ImagePickerBehaviour.NormalSelectionMode)
            {
                DeselectLastButton();
            }

            _lastImagePickerElementSelected = source;
            if (byUser && _behaviour == ImagePickerBehaviour.NormalSelectionMode)
            {
                Validate();
            }
        }

        private void DeselectLastButton()
        {
            if (_lastImagePickerElementSelected == null)
            {
                return;
            }

            _lastImagePickerElementSelected.Unselect();
        }

        /// <summary>
        /// Keeps the text after the last '/', so "icons/star.png" becomes "star.png" and a name
        /// without '/' is kept whole; nothing is selected on screen.
        /// </summary>
        public void PreActivateByIconName(string previousIcon)
        {
            var fileName = previousIcon.Split('/').LastOrDefault();

            _imageSelected = fileName;
        }

        /// <summary>
        /// Calls Select on each descendant sub-element whose Id is in the list; the parameterless
        /// GetComponentsInChildren skips inactive objects.
        /// </summary>
        public void PreActivateById(List<Guid> categoriesIdsAlreadyLinkedToThisMedia)
        {

            var childrens = GetComponentsInChildren<Transform>();

            foreach (var t in childrens)
            {
                var imagePickerElementComponent = t.GetComponent<ImagePickerSubElementComponent>();

                if (imagePickerElementComponent != null && categoriesIdsAlreadyLinkedToThisMedia.Contains(imagePickerElementComponent.Id))
                {
                    imagePickerElementComponent.Select();
                }
            }
        }

        /// <summary>
        /// Returns the list itself, so changes made by the caller change the picker's selection.
        /// </summary>
        public List<Guid> GetIdsSelected()
        {
            return _idsSelected;
        }

        public void RemoveId(Guid id)
        {
            if (_idsSelected.Contains(id))
            {
                _idsSelected.Remove(id);
            }
        }

        /// <summary>
        /// An id already in the list is not added twice.
        /// </summary>
        public void AddNewId(Guid id)
        {
            if (!_idsSelected.Contains(id))
            {
                _idsSelected.Add(id);
            }
        }

        public bool IsMyIdOnYourList(Guid id)
        {
            return _idsSelected.Contains(id);
        }

        /// <summary>
        /// sizeDelta.x equals the width only when the anchors do not stretch horizontally.
        /// </summary>
        public float GetWidth()
        {
            var rectTransform = ImagePickerScrollList.GetComponent<RectTransform>();

            return rectTransform.sizeDelta.x;
        }
    }

    /// <summary>
    /// One row of buttons passed to the scroll list.
    /// </summary>
    public class ImagePickerElementBundle
    {
        public ImagePickerElementBundle(ImagePickerElementButton[] list)
        {
            this.List = list;
        }

        public ImagePickerElementButton[] List { get; private set; }
    }

    /// <summary>
    /// Data for one image cell: the id used in multiple mode and the icon name used in single mode.
    /// </summary>
    public class ImagePickerElementButton
    {
        public Guid Id { get; set; }
        public string IconName { get; set; }
        public string Name { get; set; }
        public Sprite Sprite { get; set; }
    }
}
