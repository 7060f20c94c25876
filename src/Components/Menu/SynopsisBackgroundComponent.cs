/*
 * Shows a button's background image as the screen background after a short delay. Each new request
 * stops the previous one. UpdateSynopsisBackground stops the running StoppableCoroutine, then
 * starts LoadBackground, which clears the cached texture and wraps the loader in a new
 * StoppableCoroutine. The loader waits for NavigationController's heavy-request delay first, so a
 * quick change of selection cancels a load before any download starts.
 */
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework;
using Rvolution.Api.Common;
using UnityEngine;

namespace Assets.Scripts.Components.Menu
{
    public class SynopsisBackgroundComponent : MonoBehaviour
    {
        protected string _backgroundId;
        protected Sprite _backgroundTexture;
        protected StoppableCoroutine _loadBackgroundCoroutine;

        public void UpdateSynopsisBackground(Button button)
        {
            if (_loadBackgroundCoroutine != null)
            {
                _loadBackgroundCoroutine.Stop();
                _loadBackgroundCoroutine = null;
            }
            StartCoroutine(LoadBackground(button));
        }

        public IEnumerator LoadBackground(Button button)
        {
            _backgroundTexture = null;

            _loadBackgroundCoroutine = new StoppableCoroutine(this, LoadBackgroundCoroutine(button));
            yield return _loadBackgroundCoroutine.WaitFor();
        }

        private IEnumerator LoadBackgroundCoroutine(Button button)
        {
            yield return new WaitForSeconds(NavigationController.DelayInSecondBeforeHeavyRequest);

            // A null button leaves the current background as it is.
            if(button == null)
                yield break;

            // A button without a background clears the image instead of keeping the previous one.
            if (button.Background == null)
            {
                RvolutionController.Instance.BackgroundManager.SetImage(null, null);
                yield break;
            }

            yield return RvolutionBusiness.Instance.GetSprite(button.Background, Business.Pictures.PictureTypeEnum.Background, 1920, 1080, result => {
                _backgroundTexture = result;
            }, true);

            // A failed download leaves the current background unchanged and skips the
            // animated-background check.
            if (_backgroundTexture == null)
                yield break;

            RvolutionController.Instance.BackgroundManager.SetImage(button.Background, _backgroundTexture);
            yield return RvolutionController.Instance.AnimatedBackgroundManager.CheckAnimatedBackgroundCoroutine(button);
        }
    }
}
