using System;
using System.Collections;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models.MenuBar;
using UnityEngine;
using UnityEngine.UI;
using Button = Rvolution.Api.Common.Button;

namespace Assets.Scripts.Components.Synopsis
{
    /// <summary>
    /// The synopsis screen of one media, stacked on the menus like any menu. Its menu model holds
    /// the single button it was opened from; the details are drawn by the GlobalSynopsisComponent
    /// on the same object.
    /// </summary>
    public class SynopsisComponent : BaseMenuComponent
    {
        [SerializeField]
        private Selectable _entranceSelectable;

        /// <summary>
        /// The media shown, set by the menu manager before the first frame.
        /// </summary>
        public Rvolution.Api.Common.Media Media { get; set; }

        /// <summary>
        /// The direction the synopsis came in from, if it replaced another one.
        /// </summary>
        public string SynopsisAnimationDirection { get; set; }

        public override bool CanOrderButtons => false;
        public override bool CanFilterButtons => false;

        public override bool IsSortBarAllowed()
        {
            return false;
        }

        public override Button GetCurrentlySelectedButton()
        {
            return MenuModel?.Buttons?.FirstOrDefault();
        }

        /// <summary>
        /// Redraws the details, for example after the media's seen state changed.
        /// </summary>
        public void Refresh()
        {
            if (GlobalSynopsisComponent != null)
            {
                GlobalSynopsisComponent.Refresh();
            }
        }

        /// <summary>
        /// Leaves for the synopsis of another button: this one fades out, the next one is shown,
        /// then this one is taken off the stack and destroyed if asked.
        /// </summary>
        public void AnimateOut(AnimationDirection direction, Button nextButton, bool destroyAfter, string animationdirection)
        {
            StartCoroutine(AnimateOutCoroutine(nextButton, destroyAfter, animationdirection));
        }

        private IEnumerator AnimateOutCoroutine(Button nextButton, bool destroyAfter, string animationdirection)
        {
            yield return FadeOutCoroutine();
            yield return MenuManagerComponent.Instance.ShowMediaCoroutine(nextButton, animationdirection);
            if (destroyAfter)
            {
                DestroyMe();
            }
        }

        /// <summary>
        /// Plays the media once the synopsis has finished loading.
        /// </summary>
        public void LaunchWhenReady()
        {
            StartCoroutine(LaunchWhenReadyCoroutine());
        }

        private IEnumerator LaunchWhenReadyCoroutine()
        {
            yield return new WaitUntil(() => IsReady);
            OnPlayPress();
        }

        public void ShowFavouriteScenes()
        {
            RvolutionController.Instance.StartCoroutine(ShowFavouriteScenesCoroutine());
        }

        /// <summary>
        /// Over a synopsis the favourite scenes menu waits off-screen once loaded; it is brought
        /// in here.
        /// </summary>
        private IEnumerator ShowFavouriteScenesCoroutine()
        {
            FavouriteScenesMenuComponent favouriteScenes = null;
            yield return MenuManagerComponent.Instance.LoadFavouriteScenesMenu(GetCurrentlySelectedButton(), k => favouriteScenes = k);
            yield return favouriteScenes.Show();
        }

        /// <summary>
        /// Takes this synopsis off the menu stack and destroys it.
        /// </summary>
        public void DestroyMe()
        {
            MenuManagerComponent.Instance.CloseSynopsis(this);
        }

        /// <summary>
        /// Gives the synopsis its menu-bar context, as the list elements give theirs: the bar
        /// opened on it acts on the item it shows.
        /// </summary>
        protected override IEnumerator InitMenuCoroutine()
        {
            var context = gameObject.AddComponent<MenuBarContextHolder>();
            context.Source = GetCurrentlySelectedButton();
            switch (GetCurrentlySelectedButton()?.Type)
            {
                case Rvolution.Api.Common.ButtonType.TvshowEpisode:
                    context.ContextType = MenuBarContextsEnum.TVShowEpisodeSynopsis;
                    break;
                case Rvolution.Api.Common.ButtonType.Custom:
                    context.ContextType = MenuBarContextsEnum.CustomSynopsis;
                    break;
                default:
                    context.ContextType = MenuBarContextsEnum.MovieSynopsis;
                    break;
            }
            yield break;
        }

        protected override IEnumerator OnFadeInCoroutine()
        {
            var canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                canvasGroup.alpha = 1f;
            }
            yield break;
        }

        protected override IEnumerator OnActionBeforeFadeOutCoroutine()
        {
            yield break;
        }

        protected override IEnumerator OnFadeOutCoroutine()
        {
            var canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                canvasGroup.alpha = 0f;
            }
            yield break;
        }

        /// <summary>
        /// Fetches the media again; a failed fetch keeps the media already shown.
        /// </summary>
        protected override IEnumerator OnMenuRequestFromServer()
        {
            yield return VelmeLin.GetMedia(MenuModel.Id, result =>
            {
                if (result?.MediaInfo != null)
                {
                    Media = result.MediaInfo;
                }
            });
        }

        protected override IEnumerator OnRefreshMenuCoroutine()
        {
            Refresh();
            yield break;
        }

        protected override IEnumerator OnRefreshButtonCoroutine(Button btn)
        {
            if (btn != null && btn.Id == GetCurrentlySelectedButton()?.Id)
            {
                Refresh();
            }
            yield break;
        }

        public override void SetActive(bool value)
        {
        }

        protected override Selectable GetEntranceSelectable()
        {
            return _entranceSelectable;
        }

        protected override StageComponent[] GetMenuStages()
        {
            return new StageComponent[0];
        }

        public override bool SimulateClickOnButton(Guid buttonId)
        {
            return GetCurrentlySelectedButton()?.Id == buttonId;
        }
    }
}
