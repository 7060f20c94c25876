/*
 * Scroll rect that ignores dragging and throttles wheel scrolling by a frame delay taken from the
 * user's scroll sensitivity setting. Each accepted wheel event raises OnScrolled and turns off a
 * sibling ScrollFollowSelection, and LateUpdate turns it back on once more than two frames have
 * passed without an accepted scroll. Start and OnDestroy attach and detach handlers on
 * InputsController; these show an overlay object on navigation keys and hide it on mouse movement.
 */
using System;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.ScrollList
{
	public class ExtendedScrollRect : ScrollRect
	{
		public event Action<PointerEventData, bool> OnScrolled;

		[SerializeField] private bool _scrollLineByLine = false;
		[SerializeField] private bool _allowScrollSensivityModification = false;
		[SerializeField] private GameObject _cachePreventMouseInteraction = null;

		private ScrollFollowSelection _scrollFollowSelection;
		private int _lastFrameScrolled;

		/// <summary>
		/// The three empty drag overrides keep the base ScrollRect from moving content by dragging.
		/// </summary>
		public override void OnBeginDrag(PointerEventData eventData)
		{

		}

		public override void OnDrag(PointerEventData eventData)
		{

		}

		public override void OnEndDrag(PointerEventData eventData)
		{

		}

		protected override void Start()
		{
			_scrollFollowSelection = GetComponent<ScrollFollowSelection>();
			InputsController.Instance.OnMouseMove += HideCachePreventMouseInteraction;
			InputsController.Instance.OnAnyNavigationKeyPressed += ShowCachePreventMouseInteraction;
		}

		/// <summary>
		/// In line-by-line mode the base scroll is skipped, so any movement is left to OnScrolled
		/// subscribers. Otherwise the base scroll runs even for events the throttle then drops.
		/// </summary>
		public override void OnScroll(PointerEventData data)
		{
			if (!_scrollLineByLine)
			{
				base.OnScroll(data);
			}

			var delayFrame = GetScrollSensivityFrameDelay();
			// Example: with a delay of 5 and the last accepted scroll at frame 100, events at
			// frames 101 to 104 are dropped and frame 105 is accepted.
			if (Time.frameCount < _lastFrameScrolled + delayFrame)
			{
				return;
			}
			OnScrolled?.Invoke(data, _scrollLineByLine);
			_lastFrameScrolled = Time.frameCount;

			if (_scrollFollowSelection != null)
			{
				_scrollFollowSelection.enabled = false;
			}
		}

		protected override void LateUpdate()
		{
			base.LateUpdate();

			if (_scrollFollowSelection == null)
			{
				return;
			}

			// Two frames after the last accepted scroll, selection following resumes.
			if (Time.frameCount > _lastFrameScrolled + 2)
			{
				_scrollFollowSelection.enabled = true;
			}
		}

		protected override void OnDestroy()
		{
			InputsController.Instance.OnMouseMove -= HideCachePreventMouseInteraction;
			InputsController.Instance.OnAnyNavigationKeyPressed -= ShowCachePreventMouseInteraction;
		}

		/// <summary>
		/// The enum member parsed from the settings string supplies the delay; its integer value is
		/// the number of frames. Medium is used when the settings or the value are missing.
		/// </summary>
		private int GetScrollSensivityFrameDelay()
		{
			var defaultValue = ScrollSensivityEnum.Medium;
			if (RvolutionBusiness.Instance?.Settings?.ScrollSensivity != null)
			{
				defaultValue = (ScrollSensivityEnum)Enum.Parse(typeof(ScrollSensivityEnum), RvolutionBusiness.Instance.Settings.ScrollSensivity);
			}
			return (int)defaultValue;
		}

		private void ShowCachePreventMouseInteraction()
		{
			if(_cachePreventMouseInteraction == null)
			{
				return;
			}
			_cachePreventMouseInteraction.SetActive(true);
		}

		private void HideCachePreventMouseInteraction()
		{
			if(_cachePreventMouseInteraction == null)
			{
				return;
			}
			_cachePreventMouseInteraction.SetActive(false);
		}
	}
}
