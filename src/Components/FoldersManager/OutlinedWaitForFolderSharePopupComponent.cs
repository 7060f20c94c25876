/*
 * Runs a folder-share request behind a waiting popup. StartShareProcess stores the folder and
 * starts a coroutine that disables Retry, shows the waiting message and waits for
 * ShareFolderBusiness.DoWorkShareFolder, which reports a UNC path through a callback. A null or
 * empty path counts as failure: the error message is shown and Retry is enabled again, and Retry
 * repeats the request for the same stored folder. On success ShareResult is filled with the path
 * and its host, OnConfirm is raised and then the popup destroys itself.
 */
using Assets.Scripts.Framework;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common;
using Button = UnityEngine.UI.Button;
using Rvolution.Api.Common.Results;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.FoldersManager
{
    public class OutlinedWaitForFolderSharePopupComponent : MonoBehaviour
    {
        #region Members

        [SerializeField] private Button _retryButton;
        [SerializeField] private Text _messageText;

        /// <summary>
        /// Event triggered when validation button is pressed.
        /// </summary>
        public event Action OnConfirm;

        /// <summary>
        /// The result of the share operation.
        /// </summary>
        public ShareFolderResult ShareResult { get; private set; }
        private Folder FolderToShare;
        #endregion

        #region Methods

        #region Events Handlers

        /// <summary>
        /// Handles the Retry button clicked event.
        /// </summary>
        public void OnRetryPress()
        {
            // Uses the folder stored by StartShareProcess.
            StartCoroutine(TryToShareFolder());
        }

        /// <summary>
        /// Method called when user click on back button.
        /// </summary>
        public void OnBack()
        {
            // Close popup
            Destroy(gameObject);
        }
        public void StartShareProcess(Folder folderToShare)
        {
            FolderToShare = folderToShare;
            StartCoroutine(TryToShareFolder());
        }

        #endregion
        /// <summary>
        /// Try to share a folder on the network path.
        /// </summary>
        /// <returns></returns>
        private IEnumerator TryToShareFolder()
        {
            // Deactivate the buttons during the process
            _retryButton.interactable = false;
            _messageText.text = LocalizationComponent.TranslateText("WaitForFolderSharePopup.WaitMessage");

            yield return ShareFolderFromUnityClient();
        }

        private IEnumerator ShareFolderFromUnityClient()
        {
            ShareFolderBusiness sfb = new ShareFolderBusiness();
            // The callback passes the UNC path, or null or empty on failure, to CompleteProcess.
            yield return sfb.DoWorkShareFolder(FolderToShare, (result) => { CompleteProcess(result); });
        }

        private void CompleteProcess(string uncPath)
        {
            if (string.IsNullOrEmpty(uncPath))
            {
                //Error occured
                _messageText.text = LocalizationComponent.TranslateText("WaitForFolderSharePopup.ErrorMessage"); ;
                _retryButton.interactable = true;
            }
            else
            {
                // Set before OnConfirm, so handlers can read the result.
                ShareResult = new ShareFolderResult()
                {
                    UncPath = uncPath,
                    Host = GetHost(uncPath)
                };

                if (OnConfirm != null)
                {
                    OnConfirm();
                }
                // Closes the popup only after success; on failure it stays open for a retry.
                OnBack();
            }
        }

        private string GetHost(string uncPath)
        {
            // Takes the first non-empty segment when split on either slash: \\server\share\dir
            // gives "server", and a path with no segments gives null.
            return uncPath.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
        }
        #endregion
    }
}
