/*
 * Handles string callbacks that name a media by its GUID, or that carry a URL. Media ids are
 * looked up as buttons in the last menu's current ordering, then either shown as a synopsis or
 * played. A playback-over message destroys the video launcher found in the children, and a URL is
 * forwarded to RvolutionBusiness.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;
using UnityEngine;

namespace Assets.Scripts.Framework.PluginIOS
{
    public class IOSMessageReceiverComponent : MonoBehaviour
    {
        public void PlayerDismissed(string mediaId)
        {
            // The Guid constructor throws when mediaId is not a valid GUID string.
            var currentMediaid = new Guid(mediaId);
            // First throws when no button in CurrentOrdering has this id.
            var newNavigationAction =
                MenuManagerComponent.Instance.LastMenuComponent.CurrentOrdering.First(k => k.Id == currentMediaid);
            if (newNavigationAction != null)
            {
                StartCoroutine(PlayerDismissedCoroutine(newNavigationAction));
            }
        }

        public void PlaybackOver(string message)
        {
            var messageTarget = GetComponentInChildren<SynopsisVideoLauncherComponent>();

            messageTarget.DestroyVideoLauncherComponent();

        }

        
        public void OnOpenUrl(string url) {
			RvolutionBusiness.Instance.OnOpenUrl(url);
        }

        #region Methods

        private IEnumerator PlayerDismissedCoroutine(Button buttonToOpen)
        {
            SynopsisComponent currentSynopsis = null;
            // The synopsis counts as current only when its game object is the last entry in Menus.
            if (MenuManagerComponent.Instance.CurrentSynopsis.gameObject ==
                MenuManagerComponent.Instance.Menus.LastOrDefault())
            {
                currentSynopsis = MenuManagerComponent.Instance.CurrentSynopsis;
            }

            // When the shown synopsis already belongs to this media, nothing is reopened.
            if (currentSynopsis != null && currentSynopsis.Media.Id == buttonToOpen.Id)
            {
                yield break;
            }

            // The new media is shown before the old synopsis is destroyed, so the old one stays on
            // screen until the new one is up.
            yield return MenuManagerComponent.Instance.ShowMediaCoroutine(buttonToOpen, null);

            if (currentSynopsis != null)
            {
                currentSynopsis.DestroyMe();
            }

            yield break;
        }

        public void PlayMedia(string mediaId)
        {
            StartCoroutine(PlayMediaCoroutine(mediaId));
        }

        private IEnumerator PlayMediaCoroutine(string mediaId)
        {
            var currentMediaid = new Guid(mediaId);
            var newNavigationAction =
                MenuManagerComponent.Instance.LastMenuComponent.CurrentOrdering.First(k => k.Id == currentMediaid);

            // Only the three movie types are played. Any other button type ends the coroutine
            // without action.
            switch (newNavigationAction.Type)
            {
                case ButtonType.MovieCanal:
                case ButtonType.MovieVod:
                case ButtonType.SimpleMovie:
                    RvolutionController.Instance.PlaySelected(newNavigationAction);

                    break;
                default:
                    yield break;
            }
        }



        #endregion
    }
}
