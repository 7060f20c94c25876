/*
 * Builds the showcase scroll list from the owning menu's current button ordering and keeps the
 * synopsis in step with the selection. Awake hooks selection changes so that each change refreshes
 * the menu's global synopsis. Init sets up the scroll with the element prefab and sizes its
 * padding and spacing from the grid container. It then picks the header title and turns each
 * ordered button into a ShowcaseModuleElement, replacing the list's contents. The owning
 * ShowcaseMenuComponent calls Init on every menu refresh.
 */
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common;
using Button = Rvolution.Api.Common.Button;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Menu.Showcase
{
    public class ShowcaseComponent : MonoBehaviour
    {
        public ScrollListShowcaseModule ScrollShowcase;

        [SerializeField]
        private GameObject _showcaseElementPrefab;

        [SerializeField]
        private Text _showcaseTitle;

        [SerializeField]
        private ShowcaseMenuComponent _showcaseMenuComponent;

        public Rvolution.Api.Common.Menu MenuInShowcase
        {
            get
            {
                return _showcaseMenuComponent.MenuModel;
            }
        }

        private void Awake()
        {
            ScrollShowcase.OnSelectionChanged += TriggerButtonSelectedChanged;
        }

        private void TriggerButtonSelectedChanged(AbstractScrollListElementComponent<ShowcaseModuleElement, ShowcaseMenuComponent> showcaseModuleElement)
        {
            if (_showcaseMenuComponent != null)
            {
                _showcaseMenuComponent.RefreshGlobalSynopsisComponent();
            }
        }

        public void SetSpecificEntranceTriggerNavigation(NavDirection navDirection, Selectable selectable)
        {
            ScrollShowcase.ChangeEntranceTriggerNavigation(navDirection, selectable);
        }

        public void Init()
        {
            // The scroll must be initialised with the prefab and menu before Replace fills it.
            ScrollShowcase.Init(_showcaseElementPrefab, _showcaseMenuComponent);
            ApplyPaddingValuesToShowcaseScroll();

            // Only the main menu shows its own title; other menus clear the header.
            if (_showcaseMenuComponent.MenuModel.Code == MenuCode.MainMenu)
            {
                SetShowcaseTitle(MenuInShowcase.Title);
            }
            else
            {
                SetShowcaseTitle("");
            }
            
            List<ShowcaseModuleElement> showcaseModuleElements = new List<ShowcaseModuleElement>();

            // With no ordering, an empty array still goes to Replace, so the list is emptied
            // rather than left stale.
            if (_showcaseMenuComponent.CurrentOrdering != null)
            {
                foreach (Button button in _showcaseMenuComponent.CurrentOrdering)
                {
                    string title;

                    if (!string.IsNullOrEmpty(button.Episode))
                    {
                        // Buttons that carry an episode are titled "episode : text", for example
                        // "1x03 : Pilot".
                        title = $"{button.Episode} : {button.Text}";
                    }
                    else
                    {
                        title = button.Text;
                    }

                    showcaseModuleElements.Add(new ShowcaseModuleElement { Button = button, Title = title, Image = button.Icon });
                }
            }

            ScrollShowcase.Replace(showcaseModuleElements.ToArray());
        }

        /// <summary>
        /// Padding on both sides and the spacing use the same value: a quarter of the container's
        /// calculated width divided by its relative width. A width of 800 with a relative size of 4
        /// gives 0.25 × 800 / 4 = 50 pixels, truncated to an int.
        /// </summary>
        private void ApplyPaddingValuesToShowcaseScroll()
        {
            GridElement containerInformations = ScrollShowcase.GetComponent<GridElement>();
            ScrollShowcase.PaddingInPixel.left = ScrollShowcase.PaddingInPixel.right = (int)((0.25f * containerInformations.GetCalculatedSize().x) / containerInformations.RelativeSize.x);
            ScrollShowcase.SpacingInPixel = (int)((0.25f * containerInformations.GetCalculatedSize().x) / containerInformations.RelativeSize.x);
        }

        /// <summary>
        /// Does nothing when no title Text is assigned. After setting the text, any
        /// LocalizationComponent on it is asked to translate, so a localisation key set here is
        /// replaced by its translation.
        /// </summary>
        public void SetShowcaseTitle(string text)
        {
            if (_showcaseTitle == null)
            {
                return;
            }

            _showcaseTitle.text = text;
            LocalizationComponent localization = _showcaseTitle.GetComponent<LocalizationComponent>();
            if (localization != null)
            {
                localization.Translate(true);
            }
        }
    }
}
