using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.Helpers.PlayerHelpers;
using Assets.Scripts.Models.Playback;
using UnityEngine;
using Button = Rvolution.Api.Common.Button;

namespace Assets.Scripts.Components.Synopsis
{
    /// <summary>
    /// The play overlay: plays Media, or every media of GroupPlaylist in turn, through the
    /// platform's player helper, then goes away. Only one exists at a time. The fields are set
    /// just after the overlay is made, before its first frame.
    /// </summary>
    public class SynopsisVideoLauncherComponent : MonoBehaviour
    {
        public Rvolution.Api.Common.Media Media;
        public Button MediaButton;
        public GroupPlaylist GroupPlaylist;

        /// <summary>
        /// The menu the overlay was opened from.
        /// </summary>
        public BaseMenuComponent Parent;

        private IEnumerator Start()
        {
            if (GroupPlaylist != null)
            {
                foreach (var button in GroupPlaylist.MediasToPlay)
                {
                    Rvolution.Api.Common.Results.MediaResult media = null;
                    yield return VelmeLin.GetMedia(button.Id, result => media = result);
                    if (media?.MediaInfo != null)
                    {
                        yield return Play(media.MediaInfo);
                    }
                }
            }
            else if (Media != null)
            {
                yield return Play(Media);
            }

            DestroyVideoLauncherComponent();
        }

        private IEnumerator Play(Rvolution.Api.Common.Media media)
        {
            using (var mountResult = new MountResult())
            {
                yield return AbstractPathHelper.Instance.GetContextualMediaPathCoroutine(media.Path, true, result => mountResult.CopyFrom(result));
                if (mountResult.MountErrorCode != MountErrorCode.Mounted || string.IsNullOrEmpty(mountResult.MountedPath))
                {
                    NotificatorComponent.Instance.Show(LocalizationComponent.TranslateText("MountErrorCode." + mountResult.MountErrorCode), NotificationType.Error);
                    yield break;
                }

                var playResult = PlayErrorCode.None;
                yield return AbstractPlayerHelper.Instance.PlayVideo(new PlayBackOptions(), mountResult.MountedPath, media, result => playResult = result);
                if (playResult != PlayErrorCode.None)
                {
                    NotificatorComponent.Instance.Show(LocalizationComponent.TranslateText("PlayErrorCode." + playResult), NotificationType.Error);
                }
            }
        }

        /// <summary>
        /// Removes the overlay, for example when the player reports that playback is over.
        /// </summary>
        public void DestroyVideoLauncherComponent()
        {
            Destroy(gameObject);
        }
    }
}
