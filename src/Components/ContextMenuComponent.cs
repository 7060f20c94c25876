/*
 * Builds a right-click style menu for the current selection and tears itself down after one use.
 * On Start the component resolves ButtonSource, falling back through the active menu view, the
 * modules panel and the last menu. It then picks one of three GetMenus overloads by the source's
 * runtime type: a media Button, a ModuleButton or a BaseMenuComponent. Each overload returns
 * MenuItem entries whose IsVisible predicates mostly close over the source and, apart from Play
 * and the showcase entry of the menu-component list, check IsReadOnly. Start evaluates those
 * predicates once, instantiates prefabs for the visible entries and destroys itself if nothing can
 * be shown. A click hides the menu, runs the entry's action and destroys the menu object.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common;
using UnityEngine;
using Button = Rvolution.Api.Common.Button;

namespace Assets.Scripts.Components
{
    public class ContextMenuComponent : MonoBehaviour
    {
        /// <summary>
        /// Holds the MenuItemComponent created for each visible non-separator entry; entries are
        /// only added, during Start, and separators never appear here.
        /// </summary>
        private readonly List<MenuItemComponent> _components = new List<MenuItemComponent>();
        public GameObject MenuItemPrefab;
        public GameObject SeparatorPrefab;
        public GameObject ItemContainer;
        /// <summary>
        /// Set from outside or replaced by PrepareButtonSource; its runtime type (Button,
        /// ModuleButton or BaseMenuComponent) decides which menu is built, and any other value,
        /// including null, leads to self-destruction in Start.
        /// </summary>
        public object ButtonSource;
        public SetAnchroredPositionToMouseCoord PosSetter;
        private void Start()
        {
            // No menu exists for offline or logged-out sessions; the object is destroyed and the
            // method returns before any prefab is instantiated.
            if (RvolutionBusiness.Instance.Configuration.IsOffline || !RvolutionBusiness.Instance.IsLoggedIn)
            {
                Destroy(this.gameObject);
                return;
            }
            // Stays null when ButtonSource matches none of the three handled types, which sends
            // control to the Destroy branch below.
            List<MenuItem> itemSource = null;

            // Must run before the type checks, because it can overwrite whatever ButtonSource the
            // caller assigned when the current view is a menu.
            PrepareButtonSource();
            // The is/as pairs route to the matching GetMenus overload; the order matters only if a
            // source could satisfy more than one check, in which case Button wins.
            if (ButtonSource is Button)
                itemSource = GetMenus(ButtonSource as Button);
            else if (ButtonSource is ModuleButton)
                itemSource = GetMenus(ButtonSource as ModuleButton);
            else if (ButtonSource is BaseMenuComponent)
                itemSource = GetMenus(ButtonSource as BaseMenuComponent);

            if (itemSource == null)
            {
                Destroy(this.gameObject);
                return;
            }

            // Cleared as soon as any entry, separator or not, passes its visibility check.
            // Example: in read-only mode with a ModuleButton source every predicate includes
            // !IsReadOnly(), so all six entries stay hidden and the menu is destroyed.
            bool isAllHidden = true;
            foreach (var item in itemSource)
            {
                // A null predicate means the entry always shows; predicates run once here, so
                // visibility is frozen for the lifetime of this menu even if state changes while
                // it is open.
                if (item.IsVisible == null || item.IsVisible())
                {
                    isAllHidden = false;
                    if (item.IsSeparator)
                    {
                        // Separators get only the prefab under ItemContainer: no
                        // MenuItemComponent, no label, no click handler, and no entry in
                        // _components.
                        var separatorObject = GUIHelper.Instanciate(SeparatorPrefab, ItemContainer);
                    }
                    else
                    {
                        var itemObject = GUIHelper.Instanciate(MenuItemPrefab, ItemContainer);
                        var component = itemObject.AddComponent<MenuItemComponent>();
                        // MenuItem.Label is a translation key, converted to display text here
                        // through TranslateText.
                        component.Label = item.Label.TranslateText();
                        // Entries without an action still get a component and label but no
                        // OnClick, so clicking them does nothing here.
                        if (item.OnClick != null)
                        {
                            // Binds this iteration's item to the closure so each button invokes
                            // its own action.
                            var currentItem = item;
                            component.OnClick =
                                () =>
                                {
                                    // Routed through ClickCoroutine so the menu is hidden before
                                    // the action and destroyed after it.
                                    ClickCoroutine(currentItem.OnClick);
                                };

                        }

                        _components.Add(component);

                    }
                }
            }
            if (isAllHidden)
            {
                Destroy(this.gameObject);
            }
            // Runs PosSetter's repositioning coroutine on this component so the built menu is
            // placed after its items exist.
            StartCoroutine(PosSetter.ResetPosition());
        }

        private void PrepareButtonSource()
        {
            // Outside a menu view ButtonSource keeps the value assigned by whoever created this
            // component.
            if (!NavigationController.Instance.IsCurrentViewAbstractMenu())
                return;

            // First choice is the selected button of a BaseMenuComponent on the active view; the
            // null-conditional yields null when that view has no such component.
            ButtonSource = NavigationController.Instance.CurrentActiveView.GetComponent<BaseMenuComponent>()
                ?.GetCurrentlySelectedButton();

            // Second choice is the button currently selected in the modules panel.
            if (ButtonSource == null)
                ButtonSource = ModulesComponent.Instance.GetCurrentlySelectedButton();

            // Last resort is the most recent menu component; if this is null too, ButtonSource
            // stays null and Start destroys the menu.
            if (ButtonSource == null)
                ButtonSource = MenuManagerComponent.Instance.LastMenuComponent;
        }

        /// <summary>
        /// Menu shown for a menu component itself rather than for one of its buttons: category
        /// create and reset entries appear only inside the custom-category menu, and the showcase
        /// entry follows IsFromShowcaseMenu.
        /// </summary>
        private List<MenuItem> GetMenus(BaseMenuComponent menuComponent)
        {
            var menus = new List<MenuItem>
            {
                new MenuItem
                {
                    Label = "CustomCategory.CreateCategory",
                    OnClick = RvolutionController.Instance.CategoryHelper.CreateCategory,
                    IsVisible = IsFromMenuCategory
                },
                new MenuItem
                {
                    Label = "CustomCategory.ResetCategories",
                    OnClick = RvolutionController.Instance.CategoryHelper.ResetCategories,
                    IsVisible = IsFromMenuCategory
                },
                new MenuItem
                {
                    Label = "Modules.SelectShowcasedModule",
                    OnClick = SelectShowcasedModule,
                    IsVisible = IsFromShowcaseMenu
                }
            };



            return menus;
        }

        /// <summary>
        /// Module menu; every lambda closes over source, so actions act on the module that was
        /// selected when the menu opened.
        /// </summary>
        private List<MenuItem> GetMenus(ModuleButton source)
        {
            var menus = new List<MenuItem>();
            menus.Add(new MenuItem
            {
                Label = "Modules.DisableModule",
                OnClick = () => DisableModule(source),
                IsVisible = () => !source.IsLegacy && !IsReadOnly(),
            });

            menus.Add(new MenuItem
            {
                Label = "Modules.MoveModule",
                OnClick = MoveModule,
                IsVisible = () => !IsReadOnly(),
            });

            menus.Add(new MenuItem
            {
                IsSeparator = true,
                IsVisible = () => source != null && !IsReadOnly(),

            });

            menus.Add(new MenuItem
            {
                Label = "Modules.SelectShowcasedModule",
                OnClick = SelectShowcasedModule,
                IsVisible = () => !IsReadOnly(),

            });

            menus.Add(new MenuItem
            {
                Label = "Modules.Add",
                OnClick = AddModule,
                IsVisible = () => !IsReadOnly(),

            });

            menus.Add(new MenuItem
            {
                Label = "Modules.ResetModules",
                OnClick = ResetModules,
                IsVisible = () => !IsReadOnly(),
            });

            return menus;

        }

        /// <summary>
        /// Media-item menu; entries appear in list order, and each predicate filters by the
        /// button's Type, so a given type shows only its relevant subset.
        /// </summary>
        private List<MenuItem> GetMenus(Button source)
        {
            var menus = new List<MenuItem>();

            menus.Add(new MenuItem
            {
                Label = "ContextMenu.Play",
                OnClick = () => PlaySelected(source),
                IsVisible = () => IsPlayVisible(source),
            });

            menus.Add(new MenuItem
            {
                Label = "ContextMenu.LaunchTrailer",
                OnClick = () => LaunchSelectedTrailer(source),
                IsVisible = () => IsLaunchSelectedTrailerVisible(source),
            });

            menus.Add(new MenuItem
            {
                Label = "ContextMenu.YoutubeBonusContent",
                OnClick = () => ShowYoutubeBonus(source),
                IsVisible = () => IsShowYoutubeBonusVisible(source),
            });

            menus.Add(new MenuItem
            {
                Label = "ContextMenu.Edit",
                OnClick = () => EditSelected(source),
                IsVisible = () => IsEditVisible(source),
            });

            menus.Add(new MenuItem
            {
                Label = "ContextMenu.EditCategoryLinks",
                OnClick = () => EditCategoriesLink(source),
                IsVisible = () => IsEditCategoryVisible(source),
            });

            menus.Add(new MenuItem
            {
                Label = "ContextMenu.Scrap",
                OnClick = () => ReScrapSelected(source),
                IsVisible = () => IsReScrapVisible(source),
            });

            menus.Add(new MenuItem
            {
                Label = "UnscrapedView.ManualScrap",
                OnClick = () => RescrapToEmptySelected(source),
                IsVisible = () => IsReScrapToEmptyVisible(source),
            });

            menus.Add(new MenuItem
            {
                Label = "ContextMenu.ChangePicture",
                OnClick = () => SetPictureSelected(source),
                IsVisible = () => IsSetPictureVisible(source),
            });

            menus.Add(new MenuItem
            {
                Label = GetIsAnimatedBackgroundEnabledLabel(source),
                OnClick = () => SetIsAnimatedBackgroundEnabled(source),
                IsVisible = () => IsSetIsAnimatedBackgroundEnabledVisible(source),
            });

            menus.Add(new MenuItem
            {
                Label = "Groups.GroupItem",
                OnClick = () => GroupSelected(source),
                IsVisible = () => IsGroupVisible(source),
            });

            menus.Add(new MenuItem
            {
                Label = "Groups.RenameGroup",
                OnClick = () => RenameGroupSelected(source),
                IsVisible = () => IsRenameGroupeVisible(source),
            });

            menus.Add(new MenuItem
            {
                Label = "Groups.DeleteFromGroup",
                OnClick = () => DeleteFromGroupSelected(source),
                IsVisible = () => IsDeleteFromGroupVisible(source)
            });

            menus.Add(new MenuItem
            {
                Label = "Groups.SetPictureFromSaga",
                OnClick = () => SetPictureFromSaga(source),
                IsVisible = () => IsSetPictureFromSaga(source)
            });

            menus.Add(new MenuItem
            {
                Label = "Groups.SetThisAsGroupPicture",
                OnClick = () => SetThisAsGroupPicture(source),
                IsVisible = () => IsSetThisAsGroupPicture(source),
            });

            menus.Add(new MenuItem
            {
                Label = "ContextMenu.DownloadSubtitle",
                OnClick = () => DownloadSubtitleSelected(source),
                IsVisible = () => IsDownloadSubtitleVisible(source),
            });

            // Three delete entries share DeleteSelected but differ in label by type: Movie, Serie
            // and Music show Delete; Group shows DeleteGroup; Software, Game, Url and BonusLink
            // show DeleteFromRvolution. The type sets are disjoint, so at most one of the three
            // appears.
            menus.Add(new MenuItem
            {
                Label = "ContextMenu.Delete",
                OnClick = () => DeleteSelected(source),
                IsVisible = () => IsDeleteVisible(source),
            });

            menus.Add(new MenuItem
            {
                Label = "Groups.DeleteGroup",
                OnClick = () => DeleteSelected(source),
                IsVisible = () => IsDeleteGroupVisible(source),
            });

            menus.Add(new MenuItem
            {
                Label = "ContextMenu.DeleteFromRvolution",
                OnClick = () => DeleteSelected(source),
                IsVisible = () => IsDeleteFromRvolutionVisible(source),
            });

            // Visibility depends on the current menu containing the next showcase, not on the
            // button's type.
            menus.Add(new MenuItem
            {
                Label = "Modules.DeleteFromNext",
                OnClick = () => DeleteItemFromNext(source),
                IsVisible = () => IsDeleteFromNextVisible(),
            });

            menus.Add(new MenuItem
            {
                Label = "ContextMenu.AllowForChildren",
                OnClick = () => AllowForChildrenSelected(source),
                IsVisible = () => IsAllowForChildrenVisible(source),
            });

            menus.Add(new MenuItem
            {
                Label = "ContextMenu.AddSoundtrackToItem",
                OnClick = () => ShowSoundtrackHelperWindow(source),
                IsVisible = () => IsAddSoundtrackToItemVisible(source),
            });
            
            menus.Add(new MenuItem
            {
                Label = "ContextMenu.DeletePersonalSoundtrack",
                OnClick = () => DeletePersonalSoundtrack(source),
                IsVisible = () => IsDeletePersonalSountrackVisible(source),
            });
            
            // Shares its predicate with Seen and UnSeen, so the separator appears exactly when
            // those two entries do.
            menus.Add(new MenuItem
            {
                IsSeparator = true,
                IsVisible = () => IsStateVisible(source),
            });

            menus.Add(new MenuItem
            {
                Label = "ContextMenu.Seen",
                OnClick = () => SeenSelected(source),
                IsVisible = () => IsStateVisible(source),
            });

            // Narrower than its neighbours: for Game, Software and Group items Seen and UnSeen
            // show but OnGoing does not.
            menus.Add(new MenuItem
            {
                Label = "ContextMenu.OnGoing",
                OnClick = () => OnGoingSelected(source),
                IsVisible = () => IsStateOngoingVisible(source),
            });

            menus.Add(new MenuItem
            {
                Label = "ContextMenu.UnSeen",
                OnClick = () => UnseenSelected(source),
                IsVisible = () => IsStateVisible(source),
            });

            // These three category entries require the clicked button itself to be a category,
            // unlike the create and reset entries below, which depend on the last menu being the
            // custom-category menu.
            menus.Add(new MenuItem
            {
                Label = "CustomCategory.EditCategory",
                OnClick = () => EditCategory(source),
                IsVisible = () => IsOnAButtonFromMenuCategory(source)
            });

            menus.Add(new MenuItem
            {
                Label = "CustomCategory.MoveCategory",
                OnClick = () => MoveCategory(source),
                IsVisible = () => IsOnAButtonFromMenuCategory(source)
            });
            
            menus.Add(new MenuItem
            {
                Label = "CustomCategory.DeleteCategory",
                OnClick = () => DeleteCategory(source),
                IsVisible = () => IsOnAButtonFromMenuCategory(source)
            });

            menus.Add(new MenuItem
            {
                IsSeparator = true,
                IsVisible = IsFromMenuCategory,
            });

            menus.Add(new MenuItem
            {
                Label = "CustomCategory.CreateCategory",
                OnClick = RvolutionController.Instance.CategoryHelper.CreateCategory,
                IsVisible = IsFromMenuCategory
            });

            menus.Add(new MenuItem
            {
                Label = "CustomCategory.ResetCategories",
                OnClick = RvolutionController.Instance.CategoryHelper.ResetCategories,
                IsVisible = IsFromMenuCategory
            });

            // The separator and the showcase entry use the same condition, so the separator never
            // shows without the entry below it.
            menus.Add(new MenuItem
            {
                IsSeparator = true,
                IsVisible = () => !IsReadOnly() && MainMenuComponent.Instance.IsShowcaseCurrentlyFocused(),
            });

            menus.Add(new MenuItem
            {
                Label = "Modules.SelectShowcasedModule",
                OnClick = SelectShowcasedModule,
                IsVisible = () => !IsReadOnly() && MainMenuComponent.Instance.IsShowcaseCurrentlyFocused(),

            });

            return menus;
        }

        /// <summary>
        /// Returns a translation key describing the opposite of the current state, matching the
        /// toggle done by SetIsAnimatedBackgroundEnabled.
        /// </summary>
        private string GetIsAnimatedBackgroundEnabledLabel(Button source)
        {
            if (source.IsAnimatedBackgroundEnabled)
                return "ContextMenu.DisableAnimatedBackground";
            return "ContextMenu.EnableAnimatedBackground";
        }

        /// <summary>
        /// Only the ReadOnly behaviour mode counts as read-only; every other mode returns false and
        /// lets editing entries show.
        /// </summary>
        private bool IsReadOnly()
        {
            var mode = RvolutionBusiness.Instance.CurrentBehaviour;
            switch (mode)
            {
                case RvolutionBehaviourModeEnum.ReadOnly:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// YouTube bonus content is offered for Movie, Serie, Game and Software items outside
        /// read-only mode.
        /// </summary>
        private bool IsShowYoutubeBonusVisible(Button source)
        {
            if (IsReadOnly())
                return false;
            switch (source.Type)
            {
                case ButtonType.Movie:
                case ButtonType.Serie:
                case ButtonType.Game:
                case ButtonType.Software:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Allow-for-children applies to Movie, Software, Group and Music items.
        /// </summary>
        private bool IsAllowForChildrenVisible(Button source)
        {
            if (IsReadOnly())
                return false;
            switch (source.Type)
            {
                case ButtonType.Movie:
                case ButtonType.Software:
                case ButtonType.Group:
                case ButtonType.Music:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Same type set as the children toggle: Movie, Software, Group and Music.
        /// </summary>
        private bool IsAddSoundtrackToItemVisible(Button source)
        {
            if (IsReadOnly())
                return false;
            switch (source.Type)
            {
                case ButtonType.Movie:
                case ButtonType.Software:
                case ButtonType.Group:
                case ButtonType.Music:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Same types as adding a soundtrack, but only when the item already has a
        /// PersonalSoundtrackId; null or empty hides the entry.
        /// </summary>
        private bool IsDeletePersonalSountrackVisible(Button source)
        {
            if (IsReadOnly())
                return false;
            switch (source.Type)
            {
                case ButtonType.Movie:
                case ButtonType.Software:
                case ButtonType.Group:
                case ButtonType.Music:
                    return !string.IsNullOrEmpty(source.PersonalSoundtrackId);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Toggles the flag by sending the negation of its current value to the controller.
        /// </summary>
        private void AllowForChildrenSelected(Button source)
        {

            RvolutionController.Instance.UpdateAllowForChildrenValue(source, !source.IsAllowedForChildren);

        }
        private void ShowSoundtrackHelperWindow(Button source)
        {

            RvolutionController.Instance.ShowSoundtrackHelperWindow(source);

        }
        private void DeletePersonalSoundtrack(Button source)
        {

            RvolutionController.Instance.DeletePersonalSoundtrack(source);

        }

        /// <summary>
        /// True for a category button outside read-only mode; unlike IsFromMenuCategory it ignores
        /// which menu is open.
        /// </summary>
        private bool IsOnAButtonFromMenuCategory(Button source)
        {
            return !IsReadOnly() && source.Type == ButtonType.Category;
        }

        /// <summary>
        /// The null check on LastMenuComponent comes first so MenuModel is only read when a last
        /// menu exists.
        /// </summary>
        private bool IsFromMenuCategory()
        {
            return !IsReadOnly() && MenuManagerComponent.Instance.LastMenuComponent != null &&
                MenuManagerComponent.Instance.LastMenuComponent.MenuModel.Code == MenuCode.CustomCategory;
        }

        private bool IsFromShowcaseMenu()
        {
            return true;
        }

        private bool IsFromMenuShowCase()
        {
            return !IsReadOnly() && MenuManagerComponent.Instance.LastMenuComponent != null &&
                MenuManagerComponent.Instance.LastMenuComponent.MenuModel.Code == MenuCode.CustomCategory;
        }

        /// <summary>
        /// Ongoing state is offered only for Movie, Serie and Music items.
        /// </summary>
        private bool IsStateOngoingVisible(Button source)
        {
            if (IsReadOnly())
                return false;
            switch (source.Type)
            {
                case ButtonType.Movie:
                case ButtonType.Serie:
                case ButtonType.Music:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// This and the next two group predicates share one condition: the current menu is a group
        /// and the item is a Movie or Music.
        /// </summary>
        private bool IsSetThisAsGroupPicture(Button source)
        {
            return !IsReadOnly() &&
RvolutionController.Instance != null &&
                   MenuManagerComponent.Instance.IsCurrentMenuAGroup &&
                   (source.Type == ButtonType.Movie || source.Type == ButtonType.Music);

        }

        private void SetThisAsGroupPicture(Button source)
        {

            RvolutionController.Instance.SetThisButtonAsGroupPicture(source);

        }

        private bool IsSetPictureFromSaga(Button source)
        {
            return !IsReadOnly() &&
RvolutionController.Instance != null &&
                   MenuManagerComponent.Instance.IsCurrentMenuAGroup &&
                   (source.Type == ButtonType.Movie || source.Type == ButtonType.Music);
        }

        private void SetPictureFromSaga(Button source)
        {
            RvolutionController.Instance.SetPictureFromSagaSelected(source);
        }



        /// <summary>
        /// Removing from a group appears under the same condition as the two group-picture entries.
        /// </summary>
        private bool IsDeleteFromGroupVisible(Button source)
        {
            return !IsReadOnly() &&
RvolutionController.Instance != null &&
                   MenuManagerComponent.Instance.IsCurrentMenuAGroup &&
                   (source.Type == ButtonType.Movie || source.Type == ButtonType.Music);
        }

        private void DeleteFromGroupSelected(Button source)
        {
            RvolutionController.Instance.GroupController.DeleteSelectedFromGroup(source);
        }

        private void RenameGroupSelected(Button source)
        {
            RvolutionController.Instance.GroupController.UpdateSelectedGroup(source);
        }


        private void MoveCategory(Button source)
        {
            RvolutionController.Instance.CategoryHelper.MoveCategory(source);
        }
        private void EditCategory(Button source)
        {
            RvolutionController.Instance.CategoryHelper.EditCategory(source);
        }

        private void DeleteCategory(Button source)
        {
            RvolutionController.Instance.CategoryHelper.DeleteCategory(source.Id);
        }
        /// <summary>
        /// Group rename is offered only when the button itself is a group.
        /// </summary>
        private bool IsRenameGroupeVisible(Button source)
        {
            if (IsReadOnly())
                return false;

            return source.Type == ButtonType.Group;
        }




        /// <summary>
        /// Runs synchronously despite its name. Setting alpha to 0 and interactable to false hides
        /// the menu and blocks its input before the action runs, which matters when the action
        /// opens another window. It expects a CanvasGroup on this object.
        /// </summary>
        private void ClickCoroutine(Action onClick)
        {

            var group = GetComponent<CanvasGroup>();
            group.alpha = 0F;
            group.interactable = false;
            onClick();
            // Calls the parameterless Destroy below, which removes the whole menu object rather
            // than just this component.
            Destroy();
        }



        /// <summary>
        /// Edit is offered for Movie, Serie and Music items.
        /// </summary>
        private bool IsEditVisible(Button source)
        {
            if (IsReadOnly())
                return false;

            switch (source.Type)
            {
                case ButtonType.Movie:
                case ButtonType.Serie:
                case ButtonType.Music:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Category links can be edited for Movie, Game, Serie, Software and Music items; groups
        /// are excluded.
        /// </summary>
        private bool IsEditCategoryVisible(Button source)
        {
            if (IsReadOnly())
                return false;

            switch (source.Type)
            {
                case ButtonType.Movie:
                case ButtonType.Game:
                case ButtonType.Serie:
                case ButtonType.Software:
                case ButtonType.Music:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Rescrape applies to Movie, Serie, Software and Music items.
        /// </summary>
        private bool IsReScrapVisible(Button source)
        {
            if (IsReadOnly())
                return false;

            switch (source.Type)
            {
                case ButtonType.Movie:
                case ButtonType.Serie:
                case ButtonType.Software:
                case ButtonType.Music:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Manual scrape to an empty result is offered only for movies.
        /// </summary>
        private bool IsReScrapToEmptyVisible(Button source)
        {
            if (IsReadOnly())
                return false;

            switch (source.Type)
            {
                case ButtonType.Movie:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Picture change covers every media type plus groups: Movie, Serie, Game, Software, Group
        /// and Music.
        /// </summary>
        private bool IsSetPictureVisible(Button source)
        {
            if (IsReadOnly())
                return false;

            switch (source.Type)
            {
                case ButtonType.Movie:
                case ButtonType.Serie:
                case ButtonType.Game:
                case ButtonType.Software:
                case ButtonType.Group:
                case ButtonType.Music:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Besides the read-only check, the entry needs the synopsis to be open, and applies only
        /// to movies and series.
        /// </summary>
        private bool IsSetIsAnimatedBackgroundEnabledVisible(Button source)
        {
            if (IsReadOnly())
                return false;
            if (!RvolutionController.Instance.IsSynopsisOpened())
                return false;

            switch (source.Type)
            {
                case ButtonType.Movie:
                case ButtonType.Serie:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Grouping is offered only for Movie and Music items, the same types accepted inside group
        /// menus.
        /// </summary>
        private bool IsGroupVisible(Button source)
        {
            if (IsReadOnly())
                return false;
            switch (source.Type)
            {
                case ButtonType.Movie:
                case ButtonType.Music:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Subtitle download is limited to movies and series.
        /// </summary>
        private bool IsDownloadSubtitleVisible(Button source)
        {
            if (IsReadOnly())
                return false;
            switch (source.Type)
            {
                case ButtonType.Movie:
                case ButtonType.Serie:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Trailers are offered for Movie, Game and Serie items.
        /// </summary>
        private bool IsLaunchSelectedTrailerVisible(Button source)
        {
            if (IsReadOnly())
                return false;
            switch (source.Type)
            {
                case ButtonType.Movie:
                case ButtonType.Game:
                case ButtonType.Serie:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The only Button predicate without a read-only check, so Play stays available in
        /// read-only mode for Movie, Serie and Music items.
        /// </summary>
        private bool IsPlayVisible(Button button)
        {
            switch (button.Type)
            {
                case ButtonType.Movie:
                case ButtonType.Serie:
                case ButtonType.Music:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Plain delete covers Movie, Serie and Music; other types use the group or Rvolution
        /// delete entries.
        /// </summary>
        private bool IsDeleteVisible(Button source)
        {
            if (IsReadOnly())
                return false;
            switch (source.Type)
            {
                case ButtonType.Movie:
                case ButtonType.Serie:
                case ButtonType.Music:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// These four types get the DeleteFromRvolution label, although the action is the same
        /// DeleteSelected call.
        /// </summary>
        private bool IsDeleteFromRvolutionVisible(Button source)
        {
            if (IsReadOnly())
                return false;
            switch (source.Type)
            {
                case ButtonType.Software:
                case ButtonType.Game:
                case ButtonType.Url:
                case ButtonType.BonusLink:
                    return true;
                default:
                    return false;
            }
        }

        private bool IsDeleteGroupVisible(Button source)
        {
            if (IsReadOnly())
                return false;
            return source.Type == ButtonType.Group;
        }


        /// <summary>
        /// Takes no button; the entry depends only on the current menu containing the next
        /// showcase.
        /// </summary>
        private bool IsDeleteFromNextVisible()
        {
            if (IsReadOnly())
                return false;
            return MenuManagerComponent.Instance.LastMenuComponent != null &&
                   MenuManagerComponent.Instance.IsCurrentMenuContainsNextShowcase();
        }

        /// <summary>
        /// Controls the seen and unseen entries and their separator for all media types and groups.
        /// </summary>
        private bool IsStateVisible(Button source)
        {
            if (IsReadOnly())
                return false;
            switch (source.Type)
            {
                case ButtonType.Movie:
                case ButtonType.Software:
                case ButtonType.Game:
                case ButtonType.Serie:
                case ButtonType.Music:
                case ButtonType.Group:
                    return true;
                default:
                    return false;
            }
        }

        private void EditSelected(Button source)
        {
            RvolutionController.Instance.EditSelected(source);
        }

        private void EditCategoriesLink(Button source)
        {
            RvolutionController.Instance.CategoryHelper.EditCategoryLinks(source);
        }

        private void ReScrapSelected(Button source)
        {
            RvolutionController.Instance.ReScrapSelected(source);
        }

        private void RescrapToEmptySelected(Button source)
        {
            RvolutionController.Instance.ReScrapToEmptySelected(source);
        }

        /// <summary>
        /// Public, unlike most actions, so it can be called from outside as well as from the menu
        /// entry.
        /// </summary>
        public void SetPictureSelected(Button source)
        {
            RvolutionController.Instance.SetPictureSelected(source);
        }

        /// <summary>
        /// Passes the negated current flag, making each click a toggle between enabled and
        /// disabled.
        /// </summary>
        public void SetIsAnimatedBackgroundEnabled(Button source)
        {
            RvolutionController.Instance.UpdateIsAnimatedBackgroundEnabledValue(source, !source.IsAnimatedBackgroundEnabled);
        }

        private void GroupSelected(Button source)
        {
            RvolutionController.Instance.GroupSelected(source);
        }

        private void DownloadSubtitleSelected(Button source)
        {
            RvolutionController.Instance.DownloadSubtitlesSelected(source);
        }


        private void PlaySelected(Button source)
        {
            RvolutionController.Instance.PlaySelected(source);
        }

        private void LaunchSelectedTrailer(Button source)
        {
            RvolutionController.Instance.LaunchSelectedTrailer(source);
        }
        /// <summary>
        /// Opens the bonus menu through the menu manager instead of RvolutionController.
        /// </summary>
        private void ShowYoutubeBonus(Button source)
        {
            MenuManagerComponent.Instance.InitBonusMenu(source);
        }

        private void DeleteSelected(Button source)
        {
            RvolutionController.Instance.DeleteSelected(source);
        }
        private void DeleteItemFromNext(Button source)
        {
            RvolutionController.Instance.DeleteFromNextModule(source);
        }



        private void SeenSelected(Button source)
        {
            RvolutionController.Instance.ChangeSeenState(source, Rvolution.Api.Common.SeenState.Seen);
        }
        private void OnGoingSelected(Button source)
        {
            RvolutionController.Instance.ChangeSeenState(source, Rvolution.Api.Common.SeenState.Ongoing);
        }

        private void UnseenSelected(Button source)
        {
            RvolutionController.Instance.ChangeSeenState(source, Rvolution.Api.Common.SeenState.NotSeen);
        }

        /// <summary>
        /// The module actions below delegate to the ModulesComponent singleton and ignore the
        /// menu's own state.
        /// </summary>
        public void SelectShowcasedModule()
        {
            ModulesComponent.Instance.ShowListModulesCanBeInShowcase();
        }

        public void AddModule()
        {
            ModulesComponent.Instance.ShowDisabledModulesAvailable();
        }

        /// <summary>
        /// The only module action that receives the ModuleButton, captured when the module menu was
        /// built.
        /// </summary>
        public void DisableModule(ModuleButton source)
        {
            ModulesComponent.Instance.DisableSelectedModule(source);
        }

        public void MoveModule()
        {
            ModulesComponent.Instance.ModuleOrderManagerComponent.StartMovingCurrentModule();
        }

        public void ResetModules()
        {
            ModulesComponent.Instance.ResetModules();
        }

        /// <summary>
        /// Unity's Object.Destroy is deferred to the end of the current frame, so code that runs
        /// after this call in the same frame still sees the object.
        /// </summary>
        public void Destroy()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Plain data for one entry: Label is a translation key, OnClick may be null, a null
        /// IsVisible means always visible, and IsSeparator entries use the separator prefab and
        /// ignore Label and OnClick.
        /// </summary>
        public class MenuItem
        {
            public string Label { get; set; }
            public Action OnClick { get; set; }
            public Func<bool> IsVisible { get; set; }
            public bool IsSeparator { get; set; }
            public string Icon { get; set; }
        }
    }

}
