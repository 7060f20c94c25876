using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Models;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Synopsis
{
    /// <summary>
    /// Poster component
    /// </summary>
    public class PosterComponent : MonoBehaviour
    {
        #region Attribut
        /// <summary>
        /// Image of the poster
        /// </summary>
        [SerializeField]
        private Image _posterImage;
        /// <summary>
        /// Aspect ratio fitter
        /// </summary>
        private AspectRatioFitter _aspectRatioFitter;
        /// <summary>
        /// The synopsis settings
        /// </summary>
        private SynopsisSettings _synopsisSettings;
        /// <summary>
        /// The media
        /// </summary>
        private Media _media;
        /// <summary>
        /// The poster sprite
        /// </summary>
        private Sprite _posterSprite;
        /// <summary>
        /// Used to know if the user quickly switched series
        /// </summary>
        private bool _isSwitchingSynopsis;
        /// <summary>
        /// Determine if the show poster step is completed
        /// </summary>
        private bool _isShowPosterCompleted;
        /// <summary>
        /// Determine if the fade in complete of synopsis step is completed
        /// </summary>
        private bool _isSynopsisFadeInCompleted;
        #endregion

        /// <summary>
        /// Awake call when the current object instantiated
        /// </summary>
        void Awake()
        {
            // The poster image must carry an AspectRatioFitter, since the finally block in
            // LoadPosterCoroutine writes to it.
            this._aspectRatioFitter = this._posterImage.GetComponent<AspectRatioFitter>();
        }

        /// <summary>
        /// Called when the current object destroyed
        /// </summary>
        void OnDestroy()
        {
            // Only the sprite loaded by this component is destroyed. It is detached from the image
            // first.
            if (this._posterSprite != null)
            {
                this._posterImage.sprite = null;
                Destroy(this._posterSprite);
                this._posterSprite = null;
            }
        }

        /// <summary>
        /// Set switching synopsis state
        /// </summary>
        /// <param name="state">State</param>
        private void SetSwitchingSynopsisState(bool state)
        {
            this._isSwitchingSynopsis = state;
        }

        /// <summary>
        /// Set show poster completed state
        /// </summary>
        /// <param name="state">State</param>
        private void SetShowPosterCompletedState(bool state)
        {
            this._isShowPosterCompleted = state;
        }

        /// <summary>
        /// Set fadein completed state
        /// </summary>
        /// <param name="state">State</param>
        private void SetFadeInCompletedState(bool state)
        {
            this._isSynopsisFadeInCompleted = state;
        }

        /// <summary>
        /// Load the synopsis poster
        /// </summary>
        /// <param name="media">Media</param>
        /// <param name="synopsisSettings">Synopsis settings</param>
        private void LoadSynopsisPoster(Media media, SynopsisSettings synopsisSettings)
        {
            this._media = media;
            this._synopsisSettings = synopsisSettings;
            this.StartCoroutine(this.LoadPosterCoroutine());
        }

        /// <summary>
        /// Coroutine that load poster image 
        /// </summary>
        /// <returns>Coroutine</returns>
        private IEnumerator LoadPosterCoroutine()
        {
            // Once a poster step has completed, later loads do nothing, including aborted ones,
            // because the finally block sets the flag.
            if (this._isShowPosterCompleted)
            {
                yield break;
            }

            // A load started while a switch is in progress ends at once.
            if (this._isSwitchingSynopsis)
            {
                yield break;
            }

            // A cached poster is fetched right away. An uncached one waits until the fade-in
            // completed flag is set.
            if (!RvolutionBusiness.Instance.IsPictureInCache(this._media.Poster, PictureTypeEnum.Poster, this._synopsisSettings.PosterWidth, this._synopsisSettings.PosterHeight))
            {
                yield return new WaitUntil(() => this._isSynopsisFadeInCompleted);
            }

            try
            {
                // The LoadingItem is disposed on every exit from this block, including the early
                // break below.
                using (new LoadingItem())
                {
                    yield return RvolutionBusiness.Instance.GetSprite(this._media.Poster, PictureTypeEnum.Poster, this._synopsisSettings.PosterWidth, this._synopsisSettings.PosterHeight, result => this._posterSprite = result, true);
                    // A switch may have started during the fetch. In that case the sprite is kept
                    // in _posterSprite but not shown, and OnDestroy still destroys it.
                    if (this._posterSprite == null || this._isSwitchingSynopsis)
                    {
                        yield break;
                    }

                    this._posterImage.sprite = this._posterSprite;
                }
            }
            finally
            {

                // This runs on every exit from the try, including the early breaks. The ratio is
                // width over height, so a 1000x1500 texture gives about 0.667.
                if (this._posterImage.sprite != null)
                {
                    this._aspectRatioFitter.aspectRatio = this._posterImage.sprite.texture.width / (float)this._posterImage.sprite.texture.height;
                }

                // Marked completed even when the load was aborted, so later calls return at the
                // first check.
                this._isShowPosterCompleted = true;
            }
        }
    }
}
