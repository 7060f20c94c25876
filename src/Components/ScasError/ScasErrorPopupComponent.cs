/*
 * Drives a popup that lists media Scas errors. Start wires the Identify button and begins a reload
 * coroutine. The reload fetches the error count, pages the list into a scroll list in blocks of
 * 100, and then restores a selection. Identify requests a scan and destroys the popup, and
 * ClearList asks VelmeLin to clear the stored errors.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.ScrollList;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rvolution.Api.Common;
using Button = UnityEngine.UI.Button;
using Rvolution.Api.Common.Results;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Components.NavigationHelpers;

namespace Assets.Scripts.Components.ScasError
{
	public class ScasErrorPopupComponent : MonoBehaviour
	{
		[SerializeField]
		private GameObject _autoScrapContainer;
		public GameObject ScasErrorElemPrefab;
		public ScrollListScasMediaError ScasErrElemContainer;
		public Button Identify;
		private ViewComponent _view;
		private bool _isShowingPage;

		public Text TextInfoAboutButtonSelected;

		private void Start()
		{
			_view = GetComponent<ViewComponent>();
			Identify.onClick.AddListener(OnIdentify);
			Reload();
			_autoScrapContainer.SetActive(true);
		}

		public void Reload()
		{
			StartCoroutine(ReloadCoroutine());
		}

		public IEnumerator ReloadCoroutine()
		{
			CountMediaScasErrorResult count = null;
			yield return VelmeLin.CountScasMediaError((result =>
			{
				count = result;
			}));
			if (count == null || !count.ErrorCode.Equals(ErrorCode.Success))
			{
				yield break;
			}
			// _isShowingPage stops reloads from overlapping: a Reload started while another is
			// still paging exits after its count call, so the container is not initialised twice.
			if (_isShowingPage)
				yield break;
			ScasErrElemContainer.Init(ScasErrorElemPrefab, this);
			_isShowingPage = true;

			ScasMediaErrorListResult errorList = null;
			int loaded = 0;
			// Requests pages until the loaded total reaches the count. For example, a count of 250
			// requests offsets 0, 100 and 200.
			while (loaded < count.CountMedias)
			{
				yield return VelmeLin.GetScasMediaErrorList(loaded, 100, (result) =>
				{
					errorList = result;
				});
				if (errorList == null || !errorList.ErrorCode.Equals(ErrorCode.Success))
				{
					Debug.LogError("Cannot load media Scas Error : ScasMediaErrorListResult is null or error code failed");
					// A failed page clears what was added so far and releases the guard, so a
					// later Reload can start over.
					ScasErrElemContainer.Clear(false);
					_isShowingPage = false;
					yield break;
				}

				ScasErrElemContainer.Add(errorList.MediaScasErrors.ToArray());

				// An empty page ends the loop even if fewer items than the count arrived, so a
				// shrinking list cannot keep it requesting forever.
				if (errorList.MediaScasErrors.Count == 0)
					break;
				loaded += errorList.MediaScasErrors.Count;
			}
			if (!ScasErrElemContainer.IsEmpty)
			{
				// Keeps the earlier selection index but clamps it to the last element. For
				// example, index 7 with 5 models selects index 4.
				int index = Math.Min(ScasErrElemContainer.IndexSelected, ScasErrElemContainer.GetModelsCount() - 1);
				ScasErrElemContainer.SelectElementAtIndex(index, true, false);
			}
			else if (NavigationController.Instance.HasFocus(_view))
				EventSystem.current.SetSelectedGameObject(null);
			_isShowingPage = false;
		}

		private void OnIdentify()
		{
			RvolutionController.Instance.Scan(false, true);
			// Destroying the popup right after the scan request also stops any coroutine still
			// running on it.
			Destroy(gameObject);
		}

		public void ClearListCoroutine()
		{
			StartCoroutine(ClearList());
		}

		public IEnumerator ClearList()
		{
			ErrorCodeResult errorCode;
			yield return VelmeLin.ClearMediaScasError((result) =>
			{
				errorCode = result;
			});
		}

		public void Close()
		{
			Destroy(gameObject);
		}
	}
}
