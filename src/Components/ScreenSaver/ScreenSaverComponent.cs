/*
 * Shows an idle window after 600 seconds with no key press or mouse movement, unless the current
 * navigation view forbids the screensaver. Update runs CheckActivity each frame. Any input resets
 * _lastActionDate; if the window is open, input also hides it and starts an update check
 * coroutine. On showing, the current application's fully opaque canvas groups are set transparent
 * and remembered, and hiding sets those back to alpha 1. Awake publishes Instance so other code
 * can read IsSleeping.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Assets.Scripts.Components.Menu;

namespace Assets.Scripts.Components.ScreenSaver
{
    /// <summary>
    /// Composant représentant le screensaver en Idle
    /// </summary>
    public class ScreenSaverComponent : MonoBehaviour
	{
		/// <summary>
		/// Temps en secondes avant l'activation du screensaver
		/// </summary>
		private const int SLEEP_TRIGGER = 600;

		[SerializeField]
		private GameObject _window;

		/// <summary>
		/// Time of the last input. Awake and resume also reset it, and the idle timeout counts from
		/// it.
		/// </summary>
		private DateTime _lastActionDate;
		/// <summary>
		/// Canvas groups faded when the window opened. The list is rebuilt on each showing and
		/// restored on hiding.
		/// </summary>
		private List<CanvasGroup> _canvasToShowAfterSleep = new List<CanvasGroup>();

		public static ScreenSaverComponent Instance { get; private set; }

		public bool ForbidScreenSaver
		{
			get
			{
				return Controllers.NavigationController.Instance.IsCurrentViewForbidsScreenSaver();
			}
		}

		public bool IsSleeping
		{
			get
			{
				return _window.activeSelf;
			}
		}

		private void Awake()
		{
			Instance = this;
			_lastActionDate = DateTime.Now;
		}

		private void Update()
		{
			if (ForbidScreenSaver == false)
				CheckActivity();
		}

		void OnApplicationPause(bool pause)
		{
			// Only the resume edge is handled; pausing leaves the timestamp unchanged.
			if (!pause)
			{
				// OnResume, screensaver should dissapear
				// resume IDLE counter
				_lastActionDate = DateTime.Now;
			}
		}

		/// <summary>
		/// Détermine le type d'intéraction avec la télécommande
		/// </summary>
		private void CheckActivity()
		{
			// The mouse test is evaluated only when NavigationController.Instance exists, but the
			// flag itself is read from InputsController.Instance.
			if (Input.anyKeyDown ||
				(NavigationController.Instance != null && InputsController.Instance.HasMouseMovedThisFrame))
			{
				_lastActionDate = DateTime.Now;

				if (_window.activeSelf)
				{
					HideScreensaver();
					// Check for update when awaking 
					StartCoroutine(Helpers.UpdateHelpers.UpdateHelper.Instance.CheckUpdateCoroutine());
				}
			}
			else if (DateTime.Now > _lastActionDate.AddSeconds(SLEEP_TRIGGER))
			{
				// If the last input was at time T, this runs on the first frame after T + 600 s.
				// ShowScreensaver returns early once the window is visible, so calling it every
				// later frame changes nothing.
				ShowScreensaver();
			}
		}

		private void HideScreensaver()
		{
			if (_window.activeSelf == false)
				return;

			_window.gameObject.SetActive(false);
			HideApplicationCanvases();
		}

		private void ShowScreensaver()
		{
			if (_window.activeSelf)
				return;

			_window.gameObject.SetActive(true);
			ShowApplicationCanvases();
		}

		private void HideApplicationCanvases()
		{
			// Runs when the screensaver hides and puts each remembered group back to fully opaque.
			foreach (CanvasGroup group in _canvasToShowAfterSleep)
				group.alpha = 1f;
		}

		private void ShowApplicationCanvases()
		{
			// Cleared first so groups from an earlier sleep are not restored again.
			_canvasToShowAfterSleep.Clear();

			if (RootController.Instance.CurrentApplication == null)
				return;

			foreach (Canvas applicationCanvas in RootController.Instance.CurrentApplication.GetComponentsInChildren<Canvas>())
			{
				CanvasGroup group = applicationCanvas.GetComponent<CanvasGroup>();
				// Only fully opaque groups are faded, so groups that were already partly or fully
				// transparent keep their alpha and are not forced to 1 on wake.
				if (group != null && group.alpha >= 1f)
				{
					_canvasToShowAfterSleep.Add(group);
					group.alpha = 0;
				}
			}
		}
	}
}
