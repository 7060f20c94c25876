/*
 * Drives an actor button in a scroll menu as a Unity Selectable bound to an API Button. Keyboard
 * or hover selection zooms the button and shows its Selector overlay, deselection reverses it, and
 * submit or left click opens the media through MenuManagerComponent when IsClickable allows.
 * Visibility goes through the cached CanvasGroup, and Refresh attaches a MenuBarContextHolder so
 * the menu bar knows what kind of item is focused. MenuSettings and Button must be set before
 * selection or refresh, since both are read without checks.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models;
using Assets.Scripts.Models.MenuBar;
using CrossBarEnums = Assets.Scripts.Business.CrossBarEnums;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Menu.Buttons
{
    public class ActorButtonComponent : UnityEngine.UI.Button
    {
        public const string PrefabName = "ActorButton";

        public RawImage Image;

        public BaseMenuComponent ParentMenu;

        /// <summary>
        /// Gate checked before any opening action; the default lets every click through and callers
        /// swap it to block input.
        /// </summary>
        public Func<bool> IsClickable = delegate { return true; };

        private MenuBarContextHolder _ctxHolder;

        private CanvasGroup _cvsGroup;

        private bool _isInit;

        private bool _isSelected;

        /// <summary>
        /// Optional overlay whose CanvasGroup alpha is switched between 1 and 0 to mark selection.
        /// </summary>
        public GameObject Selector;

        public Rvolution.Api.Common.Button Button { get; set; }

        public MenuSettings MenuSettings { get; set; }

        /// <summary>
        /// Scales the whole button by ZoomSelected and reveals the Selector; for example
        /// ZoomSelected 1.2 makes the button 20% larger on every axis.
        /// </summary>
        public void ChangeAspectWhenSelected()
        {
            transform.localScale = Vector3.one * MenuSettings.ZoomSelected;

            if (Selector != null)
            {
                CanvasGroup cvs = Selector.GetComponent<CanvasGroup>();

                if (cvs != null)
                {
                    cvs.alpha = 1;
                }
            }
        }

        /// <summary>
        /// Mirror of ChangeAspectWhenSelected, restoring ZoomUnselected and hiding the Selector.
        /// </summary>
        public void ChangeAspectWhenDeSelected()
        {
            transform.localScale = Vector3.one * MenuSettings.ZoomUnselected;

            if (Selector != null)
            {
                CanvasGroup cvs = Selector.GetComponent<CanvasGroup>();

                if (cvs != null)
                {
                    cvs.alpha = 0;
                }
            }
        }

        protected override void Awake()
        {
            // This CanvasGroup is what FadeOut, FadeIn and SetActive change, so the prefab needs
            // one for those calls to work.
            _cvsGroup = GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// Only marks the button as initialised once a Button is bound; later calls, or calls while
        /// Button is null, do nothing.
        /// </summary>
        public void Init()
        {
            if (_isInit || Button == null)
            {
                return;
            }

            _isInit = true;
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);

            ChangeAspectWhenSelected();

            _isSelected = true;
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);

            ChangeAspectWhenDeSelected();

            _isSelected = false;
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            base.OnSubmit(eventData);

            // Submit and left click both open the media through the coroutine once IsClickable
            // allows it; child mode browses the menus the server has already filtered.
            if (IsClickable.Invoke())
            {
                StartCoroutine(OnSelectCouroutine());
            }
        }

        /// <summary>
        /// Left click reuses OnSubmit so it obeys IsClickable; right and middle clicks call the
        /// base Selectable.OnSelect, not this class's override, so they neither zoom nor open
        /// anything.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            switch (eventData.button)
            {
                case PointerEventData.InputButton.Left: //Begin Click
                    OnSubmit(eventData);
                    break;
                case PointerEventData.InputButton.Right: //Begin Right Click
                case PointerEventData.InputButton.Middle: //Begin Middle Click
                    base.OnSelect(eventData);
                    break;
            }
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            // Setting the EventSystem selection raises the select handlers, so hovering zooms this
            // button and deselects whichever one was selected before.
            EventSystem.current.SetSelectedGameObject(gameObject);

            base.OnSelect(eventData);

            // Keeps the scroll view in step with the mouse by scrolling to this button's entry.
            if (ParentMenu is ScrollMenuComponent)
            {
                (ParentMenu as ScrollMenuComponent).ScrollRectComponent.SelectFromButton(Button);
            }
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            // Clears the selection only if it still points here, so a selection already moved
            // elsewhere by keyboard is left alone; clearing it raises the deselect handler and
            // unzooms.
            if (EventSystem.current.currentSelectedGameObject == gameObject)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }

            base.OnDeselect(eventData);
        }

        public void FadeOut()
        {
            _cvsGroup.alpha = 0;
        }

        public void FadeIn()
        {
            // A button with no data hides its GameObject instead of fading in.
            if (Button == null)
            {
                SetActive(false);
                return;
            }

            if (_cvsGroup != null)
            {
                _cvsGroup.alpha = 1;
            }
        }

        public void OnContextualSelect()
        {
            if (!IsClickable.Invoke())
            {
                return;
            }
        }

        public void OnSelect()
        {
            if (!IsClickable.Invoke())
            {
                return;
            }

            // With parental control on, choosing an item plays or navigates directly instead of
            // opening the media page.
            if (RvolutionBusiness.Instance.IsParentalControlActive)
            {
                SelectAsChildren();
            }
            else
            {
                SelectAsParent();
            }
        }

        private void SelectAsParent()
        {
            MenuManagerComponent.Instance.ShowMedia(Button);
        }

        private void SelectAsChildren()
        {
            // Playable types start playback at once; every other type fades out the last menu
            // instead.
            switch (Button.Type)
            {
                case ButtonType.Movie:
                case ButtonType.Episode:
                case ButtonType.Custom:
                    RvolutionController.Instance.PlaySelected(Button);
                    break;

                default:
                    StartCoroutine(MenuManagerComponent.Instance.FadeOutLastMenu(false));
                    break;
            }
        }

        /// <summary>
        /// Opens the media page and finishes in the same frame; OnSubmit runs it as a coroutine.
        /// </summary>
        public IEnumerator OnSelectCouroutine()
        {
            MenuManagerComponent.Instance.ShowMedia(Button);

            yield break;
        }

        public void Refresh()
        {
            // The holder is added once and reused by later refreshes.
            if (_ctxHolder == null)
            {
                _ctxHolder = gameObject.AddComponent<MenuBarContextHolder>();
            }

            // Maps the button type to the menu-bar context; a type not listed leaves the holder
            // with whatever it held before.
            switch (Button.Type)
            {
                case ButtonType.Movie:
                    _ctxHolder.Source = Button;
                    _ctxHolder.ContextType = CrossBarEnums.MenuBarContextsEnum.MovieButton;
                    break;

                case ButtonType.Episode:
                    _ctxHolder.Source = Button;
                    _ctxHolder.ContextType = CrossBarEnums.MenuBarContextsEnum.TVShowEpisodeButton;
                    break;

                case ButtonType.Series:
                    _ctxHolder.ContextType = CrossBarEnums.MenuBarContextsEnum.TvShowButton;
                    _ctxHolder.Source = Button;
                    break;

                case ButtonType.Season:
                    _ctxHolder.ContextType = CrossBarEnums.MenuBarContextsEnum.TvShowSeasonButton;
                    _ctxHolder.Source = Button;
                    break;

                case ButtonType.Custom:
                    _ctxHolder.ContextType = CrossBarEnums.MenuBarContextsEnum.CustomButton;
                    _ctxHolder.Source = Button;
                    break;

                case ButtonType.CustomFolder:
                    _ctxHolder.ContextType = CrossBarEnums.MenuBarContextsEnum.CustomGroupButton;
                    _ctxHolder.Source = Button;
                    break;

                case ButtonType.SessionCategory:
                    _ctxHolder.ContextType = CrossBarEnums.MenuBarContextsEnum.MenuButton;
                    _ctxHolder.Source = Button;
                    break;

                case ButtonType.BonusVideo:
                    _ctxHolder.ContextType = CrossBarEnums.MenuBarContextsEnum.BonusVideoButton;
                    _ctxHolder.Source = Button;
                    break;

                case ButtonType.BonusCategory:
                    _ctxHolder.ContextType = CrossBarEnums.MenuBarContextsEnum.BonusCategoryButton;
                    _ctxHolder.Source = Button;
                    break;

                case ButtonType.Category:
                    _ctxHolder.ContextType = CrossBarEnums.MenuBarContextsEnum.CategoryButton;
                    _ctxHolder.Source = Button;
                    break;

                case ButtonType.FirstLetter:
                    _ctxHolder.ContextType = CrossBarEnums.MenuBarContextsEnum.FirstLetterMenu;
                    _ctxHolder.Source = Button;
                    break;
            }
        }

        public void SetActive(bool val)
        {
            // Unity's overloaded equality makes this true once the object has been destroyed, so
            // calls arriving after destruction are ignored.
            if (this == null) {
                return;
            }

            // A button without data hides its GameObject, yet the alpha and interactable values
            // below are still applied.
            if (Button == null)
            {
                gameObject.SetActive(false);
            }

            _cvsGroup.alpha = val ? 1 : 0;

            _cvsGroup.interactable = val;
        }

        public void SetTexture(RenderTexture renderTexture, Rect uvRect)
        {
            // A null texture keeps the current one, but the UV rect is still applied and the image
            // enabled.
            if (renderTexture != null)
            {
                Image.texture = renderTexture;
            }

            Image.uvRect = uvRect;
            Image.enabled = true;
        }
    }
}
