/*
 * Shows an update button only when a newer version exists. On start it fetches all versions and
 * picks the latest for the configured channel, then either destroys itself shortly after or wires
 * the button to open a download page through the operating system.
 */
namespace Assets.Scripts.Components.Demo
{
	using System;
	using System.Collections;
	using System.Diagnostics;
	using Assets.Scripts.Business;
	using Assets.Scripts.Helpers.UpdateHelpers;
	using Rvolution.Api.Common.Results;
	using UnityEngine;
	using UnityEngine.UI;

	public class GetRvolutionComponent : MonoBehaviour {
		public Button UpdateButton;
		
		private IEnumerator Start ()
		{
			AvailableVersionResult allVersions = null;
			// Waits for the fetch coroutine; allVersions is set only inside its callback.
			yield return UpdateHelper.Instance.GetAllVersions((s) =>
			{
				allVersions = s;
			});

			var availableUpdate = UpdateHelper.Instance.GetLastVersion(RvolutionBusiness.Instance.Configuration.VersionChannel, allVersions);

			if (string.IsNullOrEmpty(availableUpdate.Version))
				Destroy(gameObject, 0.1f);
			else
			{
				UpdateButton.onClick.AddListener(() => GotoRvolutionGeneralPage());
			}
		}

		public void GotoRvolutionGeneralPage()
		{
			string website;

			// The French culture gets its localized page, and every other culture gets the default
			// one.
			if (RvolutionBusiness.Instance.Configuration.LastCultureUsed == "fr-FR")
				website = "http://www.media-player-vendor.example/FR/telechargement.html";
			else
				website = "http://www.media-player-vendor.example/download.html";

			Process p = new Process();
			p.StartInfo = new ProcessStartInfo("\"" + website + "\"");
			try
			{
				p.Start();
			} catch (Exception ex)
			{
				UnityEngine.Debug.LogError(ex);
			}
		}
	}
}
