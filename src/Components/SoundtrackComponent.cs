using System;
using System.Collections;
using System.IO;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;
using Button = Rvolution.Api.Common.Button;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// The window that gives an item a soundtrack of the user's own: an audio file is chosen,
    /// sent to the server for the item, the buttons the server names are refreshed, and the window
    /// closes.
    /// </summary>
    public class SoundtrackComponent : MonoBehaviour
    {
        /// <summary>
        /// Asks for the audio file of the item behind this button and sends it. Closing the file
        /// dialog without a file closes the window.
        /// </summary>
        public void AddButtonSource(Button source)
        {
            StartCoroutine(AddSoundtrackCoroutine(source));
        }

        private IEnumerator AddSoundtrackCoroutine(Button source)
        {
            var path = SFB.StandaloneFileBrowser.OpenFilePanel("Soundtrack", "", new[] { new SFB.ExtensionFilter("Audio file", "mp3", "ogg", "wav") }, false).FirstOrDefault();
            if (!string.IsNullOrEmpty(path))
            {
                path = Uri.UnescapeDataString(path.Replace("file://", ""));
                if (File.Exists(path))
                {
                    var result = null as AddSoundtrackToItemResult;
                    using (new LoadingItem())
                    {
                        yield return VelmeLin.AddSoundtrackToItem(source.Id, source.Type, Convert.ToBase64String(File.ReadAllBytes(path)), null, k => result = k);
                    }

                    if (result != null && result.ErrorCode == ErrorCode.Success)
                    {
                        NotificatorComponent.Instance.Show("Soundtrack.AddDone", NotificationType.Information);
                        yield return RvolutionController.Instance.ApplyButtonRefresh(result.ButtonsToRefresh);
                        RvolutionController.Instance.SoundtrackHelper.FindIdAndLaunchSoundtrack();
                    }
                    else
                    {
                        NotificatorComponent.Instance.Show("Soundtrack.FailedToAdd", NotificationType.Error);
                    }
                }
            }

            Destroy(gameObject);
        }
    }
}
