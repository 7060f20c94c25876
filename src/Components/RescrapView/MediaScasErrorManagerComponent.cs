/*
 * Keeps a cached count of media Scas errors. A coroutine fetches the count from VelmeLin on Start
 * and again after each removal, and stores it only when the call succeeds.
 */
using Assets.Scripts.Business;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;

namespace Assets.Scripts.Components.RescrapView
{
	public class MediaScasErrorManagerComponent : MonoBehaviour
	{
		public int MediaScasErrorCount { get; private set; }

		public IEnumerator Start()
		{
			// First time initialisation
			yield return UpdateMediaScasErrorCount(null);
		}

		public IEnumerator UpdateMediaScasErrorCount(Action<bool> onResult = null)
		{
			CountMediaScasErrorResult countMediaScasErrorResult = null;
			yield return VelmeLin.CountScasMediaError((result =>
			{
				countMediaScasErrorResult = result;
			}));
			// A missing or failed result leaves MediaScasErrorCount at its previous value (zero
			// before any success) and reports false to the caller.
			if (countMediaScasErrorResult == null || countMediaScasErrorResult.ErrorCode != ErrorCode.Success)
			{
				onResult?.Invoke(false);
				yield break;
			}
			MediaScasErrorCount = countMediaScasErrorResult.CountMedias;
			onResult?.Invoke(true);
		}

		public IEnumerator RemoveListOfMediaScasError(List<MediaScas> mediaScasErrorToDelete)
		{
			ErrorCodeResult removeMediaScasErrorCodeResult = null;
			yield return VelmeLin.RemoveListOfMediaScasError(mediaScasErrorToDelete, e => removeMediaScasErrorCodeResult = e);
			// The count is refreshed once the removal call finishes, whatever that removal
			// returned.
			yield return UpdateMediaScasErrorCount(null);
		}
	}
}
