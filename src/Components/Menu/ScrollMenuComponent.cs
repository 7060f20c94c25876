/*
 * Drives a menu whose buttons sit in a scroll rect, with an optional sort bar. Init wires the sort
 * bar, input events and grid layout, and OnDestroy unhooks the same handlers. Poster downloads are
 * queued in CurrentDownloadsAsked and then drained from OnUpdate, a few at a time and only while
 * the list is not scrolling. Refreshing either shows the empty state or marks the stages dirty and
 * waits for them to be ready. Background sprites and button posters are read from the
 * RvolutionController sprite buffer first and downloaded only on a miss.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.UI;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;

namespace Assets.Scripts.Components.Menu
{
    public class ScrollMenuComponent : BaseMenuComponent
    {
        public TriggerSelectableComponent EntranceMenuTrigger;

        [SerializeField] private GameObject _cachePreventMouseInteraction;

        public ScrollRectComponent ScrollRectComponent;

        public bool IsActive = true;
        [SerializeField] private GameObject _background;

        /// <summary>
        /// Number of queued downloads that have started but not finished. PlayEnumerator decrements
        /// it when a download ends.
        /// </summary>
        private int _runningDownRequest;

        private const int _maxRunningRequest = 4;

        private Coroutine _showPageCoroutine;
        /// <summary>
        /// Created in InitMenuCoroutine and null before that. ControlDownloadCoroutines checks for
        /// null so it does nothing until then.
        /// </summary>
        public Queue<IEnumerator> CurrentDownloadsAsked;

        public override bool CanOrderButtons
        {
            get { return MenuModel.Code != MenuCode.LivesAndEventsList; }
        }

        public override bool CanFilterButtons
        {
            get { return true; }
        }

        public override WatermarkMode WatermarkMode
        {
            get
            {
                // Any theme variation containing "3x" switches to the condensed watermark. Every
                // other theme keeps the base mode.
                if (RvolutionBusiness.Instance.Configuration.ThemeVariation.Contains("3x"))
                    return WatermarkMode.Condensed;
                return base.WatermarkMode;
            }
        }

        public override void SetActive(bool value)
        {
            if (_background)
                _background.SetActive(value);
            ScrollRectComponent.gameObject.SetActive(value);

            // The sort bar is shown only when this menu allows it and the user setting is on.
            // Hiding the menu always hides it.
            if (IsSortBarAllowed())
            {
                if (SortBarComponent?.gameObject != null)
                {
                    SortBarComponent.gameObject.SetActive(value && RvolutionBusiness.Instance.Settings.IsSortBarActivated);
                }
            }
        }

        protected override IEnumerator InitMenuCoroutine()
        {
            // OnDestroy removes this handler and both input handlers, so the subscriptions last
            // for this component's lifetime.
            this.SortBarComponent.OnGoToIndex += this.ScrollRectComponent.GoToIndex;
            this._needStageDirector = true;
            this.CurrentDownloadsAsked = new Queue<IEnumerator>();
            // ScrollRectComponent.Init runs only after the grid cell values are set and one frame
            // has passed.
            yield return InitScrollRectSizeAndPosition();
            // Moving the mouse hides the blocking overlay and any navigation key shows it again,
            // so only one input style drives the list at a time.
            InputsController.Instance.OnMouseMove += HideCachePreventMouseInteraction;
            InputsController.Instance.OnAnyNavigationKeyPressed += ShowCachePreventMouseInteraction;
            this.ScrollRectComponent.Init();
        }

        protected override UnityEngine.UI.Selectable GetEntranceSelectable()
        {
            return null;
        }

        public bool IsScrollRectMoving()
        {
            // The list counts as moving for half a second after its last scroll movement. A scroll
            // 0.3 s ago counts as moving, one 0.6 s ago does not.
            return (DateTime.Now - this.ScrollRectComponent.LastScrollMovementDateTime).TotalSeconds < 0.5;
        }

        protected override IEnumerator OnRefreshSortBar()
        {
            yield return SortBarComponent.Refresh();
        }

        public override Button GetCurrentlySelectedButton()
        {
            return ScrollRectComponent.GetCurrentSelectedButton();
        }

        protected override void OnUpdate()
        {
            ControlDownloadCoroutines();
        }

        private void ControlDownloadCoroutines()
        {
            // The guard lets a new download start while the counter is 4 or below, so up to five
            // can run at once.
            if (this.CurrentDownloadsAsked == null || !this.CurrentDownloadsAsked.Any() || _runningDownRequest > _maxRunningRequest) return;
            // Downloads are held back while the user scrolls, so the queue keeps growing until
            // scrolling stops.
            if (IsScrollRectMoving()) return;
            this.StartCoroutine(this.PlayEnumerator(this.CurrentDownloadsAsked.Dequeue()));
            _runningDownRequest++;
            // The count is taken after the dequeue, so assets are unloaded when 12, 24 or 0 items
            // are left waiting, including the moment the queue empties.
            if (this.CurrentDownloadsAsked.Count % 12 == 0)
            {
                RootController.Instance.UnloadUnusedAssets();
            }
        }

        private IEnumerator PlayEnumerator(IEnumerator methodToCoroutine)
        {
            using (new LoadingItem())
            {
                yield return methodToCoroutine;
                // The counter is decremented after the nested download finishes and before the
                // LoadingItem is disposed.
                _runningDownRequest--;
            }
        }

        protected override IEnumerator OnFadeInCoroutine()
        {
            _isUnloading = false;
            foreach (ActorButtonComponent b in this.ScrollRectComponent.ActorButtons)
            {
                b.FadeIn();
            }
            this.gameObject.GetComponent<CanvasGroup>().alpha = 1f;

            // The view jumps back to the stored position only when there is something to order. An
            // empty menu skips the jump.
            if (CurrentOrdering.Any())
            {
                this.ScrollRectComponent.GoToCurrentPosition();
            }
            yield break;
        }

        protected override IEnumerator OnActionBeforeFadeOutCoroutine()
        {
            yield break;
        }

        protected override IEnumerator OnFadeOutCoroutine()
        {
            _isUnloading = true;
            foreach (ActorButtonComponent b in this.ScrollRectComponent.ActorButtons)
            {
                b.FadeOut();
            }
            yield break;
        }

        /// <summary>
        /// Does nothing when the button has no icon or the download returns null. Otherwise the
        /// sprite is stored in the buffer under the icon and texture size, then applied to the
        /// button.
        /// </summary>
        public IEnumerator LoadButtonPoster(ModelButtonComponent buttonComponent)
        {
            if (buttonComponent.Button.Icon != null)
            {
                yield return RvolutionBusiness.Instance.GetSprite(buttonComponent.Button.Icon,
                    Business.Pictures.PictureTypeEnum.Poster,
                    this._menuSettings.TextureSizeInPixel.x,
                    this._menuSettings.TextureSizeInPixel.y, result =>
                {
                    if (result != null)
                    {
                        RvolutionController.Instance.AddSpriteToBuffer(buttonComponent.Button.Icon, result,
                            this._menuSettings.TextureSizeInPixel.x,
                            this._menuSettings.TextureSizeInPixel.y);
                        buttonComponent.SetTexture(result);
                        buttonComponent.RefreshVisual();
                    }
                }, false);
            }
        }

        protected override IEnumerator OnRefreshButtonCoroutine(Button button)
        {
            foreach (ModelButtonComponent component in this.ScrollRectComponent.ModelButtons)
            {
                // Only the first model button with a matching Id is updated, because the loop ends
                // with yield break after it.
                if (component.Button == null || component.Button.Id != button.Id) continue;
                // The icon is compared before FillFrom, because FillFrom copies the new icon and
                // would hide the change.
                var isDirty = component.Button.Icon != button.Icon;
                component.Button.FillFrom(button);
                if (isDirty)
                {
                    var texture = RvolutionController.Instance.GetSpriteFromBuffer(component.Button.Icon, this._menuSettings.TextureSizeInPixel.x, this._menuSettings.TextureSizeInPixel.y);
                    component.SetTexture(texture);
                    // On a buffer miss the button keeps a null texture until the queued poster
                    // download runs through ControlDownloadCoroutines.
                    if (texture == null)
                        this.CurrentDownloadsAsked.Enqueue(this.LoadButtonPoster(component));
                }
                component.RefreshVisual();
                yield break;
            }
        }

        protected override StageComponent[] GetMenuStages()
        {
            return this.ScrollRectComponent.GetStages();
        }

        private IEnumerator InitScrollRectSizeAndPosition()
        {
            // Copies the grid subdivision and the scroll content position and size from the menu
            // settings, then forces the grid element to recompute.
            GridElement gridElement = this.ScrollRectComponent.gameObject.GetComponent<GridElement>();
            gridElement.HorizontalCells = this._menuSettings.ScreenGridCellSubDivision.x;
            gridElement.VerticalCells = this._menuSettings.ScreenGridCellSubDivision.y;
            gridElement.RelativePosition = this._menuSettings.ScrollMenuSettings.ScrollContentGridPositionInCell;
            gridElement.RelativeSize = this._menuSettings.ScrollMenuSettings.ScrollContentGridSizeInCell;
            gridElement.ForceUpdate = true;
            yield return null;
        }

        public IEnumerator ApplyBackgroundCoroutine()
        {
            // Once a sprite has been cached on this menu, it is only reapplied, and only when this
            // menu is the last one shown.
            if (this.BackgroundSprite != null)
            {
                if (MenuManagerComponent.Instance.LastMenuComponent == this)
                    RvolutionController.Instance.BackgroundManager.SetImage(this.BackgroundSprite.name, this.BackgroundSprite);
                yield break;
            }

            // When the model has no background, the lookup key falls back to an empty string.
            var background = string.Empty;
            if (!string.IsNullOrEmpty(MenuModel.Background))
                background = MenuModel.Background;
            
            Sprite sprite = RvolutionController.Instance.GetSpriteFromBuffer(background, 1920, 1080);
            if (sprite == null) {
                yield return RvolutionBusiness.Instance.GetSprite(background, Business.Pictures.PictureTypeEnum.Background, 1920, 1080, result => {
                    sprite = result;
                }, true);
            }
            // The sprite is buffered at 1920x1080 and kept on the menu even when another menu is
            // current. It is displayed only if this menu is still the last one.
            if(sprite != null)
            {
                RvolutionController.Instance.AddSpriteToBuffer(background, sprite, 1920, 1080);
                this.BackgroundSprite = sprite;
                if (MenuManagerComponent.Instance.LastMenuComponent == this)
                    RvolutionController.Instance.BackgroundManager.SetImage(background, this.BackgroundSprite);
            }
        }

        protected override IEnumerator OnMenuRequestFromServer()
        {
            MenuResult result = null;
            // The fetched model replaces MenuModel completely.
            yield return VelmeLin.GetMenu(this.MenuModel.Id, this.MenuType, RvolutionBusiness.Instance.IsParentalControlActive, r => result = r);
            this.MenuModel = result.Menu;
        }

        protected override IEnumerator OnRefreshMenuCoroutine()
        {
            ((GameObject)SortBarComponent.gameObject).SetActive(IsSortBarAllowed());
            this.ScrollRectComponent.ComputeLayout(this._menuSettings);
            IsEmpty.SetActive(false);
            // No ordering means nothing to show. Active stages are cleared, the list and sort bar
            // still refresh, and the empty notice is shown last.
            if (CurrentOrdering == null || !CurrentOrdering.Any())
            {
                RvolutionController.Instance.StageDirector.SetCurrentActiveStages(null);
                yield return this.ScrollRectComponent.Refresh();
                if (IsSortBarAllowed())
                {
                    yield return SortBarComponent.Refresh();
                }
                IsEmpty.SetActive(true);
            }
            else
            {
                yield return this.ScrollRectComponent.Refresh();
                if (IsSortBarAllowed())
                {
                    yield return SortBarComponent.Refresh();
                }
                // With content, every stage is marked dirty and the coroutine waits until they are
                // ready before it ends.
                foreach (StageComponent stageComponent in this.GetMenuStages())
                    stageComponent.SetDirty(true);
                yield return this.WaitStageReady();
            }
        }

        public override bool IsSortBarAllowed()
        {
            // Both conditions must hold. The menu code must be one of the five listed, and the
            // sort method must start with one of the five prefixes. For example, a MovieList
            // sorted "ByRatingDesc" qualifies, but LivesAndEventsList never does.
            return (MenuModel.Code == MenuCode.Episodes || MenuModel.Code == MenuCode.Extras || MenuModel.Code == MenuCode.ShowSeasonList || MenuModel.Code == MenuCode.MovieList || MenuModel.Code == MenuCode.SearchResult) &&
                   (this.SortMethod.StartsWith("ByName") ||
                    this.SortMethod.StartsWith("ByAired") ||
                    this.SortMethod.StartsWith("ByRating") ||
                    this.SortMethod.StartsWith("ByDuration") ||
                    this.SortMethod.StartsWith("ByAddDate"));
        }

        public override bool SimulateClickOnButton(Guid buttonId)
        {
            try
            {
                // First throws when no actor button has this Id. The catch then turns that into
                // false.
                this.ScrollRectComponent.ActorButtons.Where(k => k.Button.Id == buttonId).First().OnSelect();
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void ShowCachePreventMouseInteraction()
        {
            _cachePreventMouseInteraction.SetActive(true);
        }

        private void HideCachePreventMouseInteraction()
        {
            _cachePreventMouseInteraction.SetActive(false);
        }

        /// <summary>
        /// Detaches the handlers added in InitMenuCoroutine so the singletons stop calling into a
        /// destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            InputsController.Instance.OnMouseMove -= HideCachePreventMouseInteraction;
            InputsController.Instance.OnAnyNavigationKeyPressed -= ShowCachePreventMouseInteraction;
            this.SortBarComponent.OnGoToIndex -= this.ScrollRectComponent.GoToIndex;
        }
    }
}
