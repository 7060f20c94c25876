/*
 * A generic Unity list that shows many models in a ScrollRect, vertically or horizontally, through
 * a small pool of recycled element components. Init stores the prefab and data context and calls
 * Clear, which creates the empty model list. Replace, Add, Remove and Edit change the models and
 * then call Refresh, which resizes the pool, sizes the content, scrolls to the remembered index
 * and binds each pool element to one index in a window around the viewport centre. Wheel scrolling
 * and each selection call CheckDisplayedElements, which moves elements that left that window onto
 * indices not yet shown. Keyboard navigation runs through tagged trigger selectables found in
 * Awake: they step the selection or hand focus, through NavigationController, to the entrance
 * trigger's explicit neighbours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.ScrollList
{
	/// <summary>
	/// Awake reads the ScrollRect from this same GameObject, so the attribute guarantees that it
	/// exists.
	/// </summary>
	[RequireComponent(typeof(ScrollRect))]
	public class ScrollListComponent<T, TDataContext> : MonoBehaviour, IScrollHandler
	{
		/// <summary>
		/// True before Clear has ever created the model list, as well as when the list is empty.
		/// </summary>
		public bool IsEmpty => _models == null || !_models.Any();

		public ViewComponent View;
		public TriggerSelectableComponent EntranceListTrigger { get; private set; }
		public IsEmptyComponent EmptyMessage;

		/// <summary>
		/// SpacingInPixel is the gap between consecutive items along the scroll axis and is part of
		/// every stride (item size plus spacing). AdditionalMarginInViewportInPixel adds room when
		/// an item is scrolled into view: top and bottom in vertical mode, left and right in
		/// horizontal mode.
		/// </summary>
		public int SpacingInPixel;       public RectOffset AdditionalMarginInViewportInPixel;
		/// <summary>
		/// Added to the content size on both axes; top (vertical) or left (horizontal) also offsets
		/// each item's position in the scroll math.
		/// </summary>
		public RectOffset PaddingInPixel;
		/// <summary>
		/// Read only in GiveFocus, and only while _firstRefresh is set.
		/// </summary>
		public bool FocusOnInit;
		public bool IsVertical;

		/// <summary>
		/// When true and View is set, SelectIndexWithPercent is subscribed to View's number-key
		/// event in Awake and removed in OnDestroy. Subclasses override this to opt out.
		/// </summary>
		protected virtual bool IsListeningNumberShortcut => true;

		/// <summary>
		/// Model indices inside the current window that no pool element holds yet, rebuilt on each
		/// CheckDisplayedElements call.
		/// </summary>
		private List<int> _indexToDisplay;
		/// <summary>
		/// Null until Clear runs with a ScrollRect and content present; Replace and Add do nothing
		/// while it is null.
		/// </summary>
		private List<T> _models;

		private GameObject _itemPrefab;
		/// <summary>
		/// Cleared after the first FocusOnInit auto-selection, so that selection happens at most
		/// once.
		/// </summary>
		private bool _firstRefresh = true;

		private RectTransform _rectTransform;
		private RectTransform _itemPrefabRectTransform;
		/// <summary>
		/// Tags of the navigation triggers. Update ignores selected objects carrying these
		/// exact-case tags, so the remembered selectable stays one inside an item.
		/// </summary>
		private List<string> _triggersTags = new List<string> { "Entrance", "TriggerUp", "TriggerDown", "TriggerLeft", "TriggerRight" };

		/// <summary>
		/// Empty virtual hook for subclasses.
		/// </summary>
		public virtual void SimulateClickElement(Guid elementId) { }

		public ScrollRect ScrollRect { get; set; }
		public TriggerSelectableComponent OnUp { get; set; }
		public TriggerSelectableComponent OnDown { get; set; }
		public TriggerSelectableComponent OnLeft { get; set; }
		public TriggerSelectableComponent OnRight { get; set; }

		public TDataContext DataContext { get; private set; }
		/// <summary>
		/// Scrollable distance along the axis, floored at 0. For example, content 1000 high in a
		/// 400-high viewport gives 600. Zero means everything fits, and JumpToIndex then pins the
		/// scroll to the start.
		/// </summary>
		private float _totalLength
		{
			get
			{
				if (IsVertical)
				{
					return Mathf.Max(0, ScrollRect.content.sizeDelta.y - _rectTransform.sizeDelta.y);
				}

				return Mathf.Max(0, ScrollRect.content.sizeDelta.x - _rectTransform.sizeDelta.x);
			}
		}

		/// <summary>
		/// Read from the prefab's RectTransform, which UpdatePrefabSize overwrites: Init writes the
		/// GridElement size and Refresh writes the first pool element's size.
		/// </summary>
		private float PrefabHeightInPixel => _itemPrefabRectTransform.sizeDelta.y;
		private float PrefabWidthInPixel => _itemPrefabRectTransform.sizeDelta.x;
		/// <summary>
		/// Element instances, never more than the model count, each bound to one model index at a
		/// time.
		/// </summary>
		private List<AbstractScrollListElementComponent<T, TDataContext>> _pool;

		public void UpdatePrefabSize(Vector2 newSizeDelta) => _itemPrefabRectTransform.sizeDelta = newSizeDelta;
		private AbstractScrollListElementComponent<T, TDataContext> _selectedItem;
		/// <summary>
		/// Last selected Selectable not tagged as a trigger, tracked in Update. SetCloserSelectable
		/// uses its position to pick the matching child in the next item.
		/// </summary>
		private Selectable _lastSelectableInItemSelected;

		/// <summary>
		/// Invoked on every assignment of SelectedItem, including null.
		/// </summary>
		public Action<AbstractScrollListElementComponent<T, TDataContext>> OnSelectionChanged { get; set; }

		/// <summary>
		/// -1 when nothing is selected. LastIndexSelected survives unselection, so OnEntrance and
		/// GiveFocus can restore it.
		/// </summary>
		public int IndexSelected => _selectedItem?.Index ?? -1;
		public int LastIndexSelected { get; private set; }
		public AbstractScrollListElementComponent<T, TDataContext> SelectedItem
		{
			get
			{
				return _selectedItem;
			}

			// Unfocuses the previous item first. A null value clears View's selection, with View
			// null-checked. A non-null value needs View assigned; it records the index, focuses
			// the item and then notifies.
			private set
			{
				if (_selectedItem != null)
				{
					_selectedItem.Unfocused();
				}

				if (value == null)
				{
					_selectedItem = null;
					if (View) View.SelectedElement = null;
					OnSelectionChanged?.Invoke(_selectedItem);
					return;
				}

				_selectedItem = value;
				View.SelectedElement = value.gameObject;
				LastIndexSelected = _selectedItem.Index;
				_selectedItem.Focused();
				OnSelectionChanged?.Invoke(_selectedItem);
			}
		}

		public bool IsCurrentlyFocused() => _selectedItem != null;

		public List<AbstractScrollListElementComponent<T, TDataContext>> GetPool() => _pool;
		public List<T> GetModels() => _models;

		/// <summary>
		/// Sets the scroll axis from IsVertical and negates the scroll sensitivity for horizontal
		/// lists, which reverses the direction wheel deltas move the content.
		/// </summary>
		public void Awake()
		{
			ScrollRect = gameObject.GetComponent<ScrollRect>();
			ScrollRect.horizontal = !IsVertical;
			ScrollRect.vertical = IsVertical;
			if (!IsVertical)
			{
				ScrollRect.scrollSensitivity *= -1;
			}

			_rectTransform = gameObject.GetComponent<RectTransform>();

			// Triggers are matched by tag case-insensitively; if two share a tag, the later one
			// found wins.
			var components = GetComponentsInChildren<TriggerSelectableComponent>();

			foreach (var component in components)
			{
				switch (component.tag.ToLowerInvariant())
				{
					case "entrance":
						EntranceListTrigger = component;
						break;

					case "triggerup":
						OnUp = component;
						break;

					case "triggerdown":
						OnDown = component;
						break;

					case "triggerleft":
						OnLeft = component;
						break;

					case "triggerright":
						OnRight = component;
						break;

					default:
						break;
				}
			}

			// Must follow the tag loop, since only the triggers found there get callbacks.
			SetNavigationActions();
		}

		public void UnfocusAll()
		{
			SelectedItem = null;
		}

		/// <summary>
		/// Unsubscribes under the same condition that Awake used to subscribe.
		/// </summary>
		void OnDestroy()
		{
			if (View != null && IsListeningNumberShortcut)
			{
				View.OnNumKeyPressedAction.RemoveListener(SelectIndexWithPercent);
			}
		}

		private void SetNavigationActions()
		{
			if (EntranceListTrigger != null)
			{
				EntranceListTrigger.OnSelected = OnEntrance;
			}

			if (IsVertical)
			{
				SetVerticalNavigationActions();
			}
			else
			{
				SetHorizontalNavigationActions();
			}

			if (View != null && IsListeningNumberShortcut)
			{
				View.OnNumKeyPressedAction.AddListener(SelectIndexWithPercent);
			}
		}

		/// <summary>
		/// Horizontal lists step with left and right and leave the list with up and down.
		/// </summary>
		private void SetHorizontalNavigationActions()
		{
			if (OnUp != null)
			{
				OnUp.OnSelected = OnExitFromScrollOnUp;
			}

			if (OnDown != null)
			{
				OnDown.OnSelected = OnExitFromScrollOnDown;
			}

			if (OnLeft != null)
			{
				OnLeft.OnSelected = GoToPreviousIndex;
			}

			if (OnRight != null)
			{
				OnRight.OnSelected = GoToNextIndex;
			}
		}

		/// <summary>
		/// Vertical lists step with up and down and leave the list with left and right.
		/// </summary>
		private void SetVerticalNavigationActions()
		{
			if (OnUp != null)
			{
				OnUp.OnSelected = GoToPreviousIndex;
			}

			if (OnDown != null)
			{
				OnDown.OnSelected = GoToNextIndex;
			}

			if (OnLeft != null)
			{
				OnLeft.OnSelected = OnExitFromScrollOnLeft;
			}

			if (OnRight != null)
			{
				OnRight.OnSelected = OnExitFromScrollOnRight;
			}
		}

		/// <summary>
		/// Runs when the entrance trigger is selected and does nothing until the pool holds
		/// elements. Otherwise it restores the remembered index, or the first element when that
		/// index is -1.
		/// </summary>
		public void OnEntrance()
		{
			if (_pool == null || _pool.Count < 1)
			{
				return;
			}

			if (LastIndexSelected == -1)
			{
				SelectFirstElement();
				return;
			}

			SelectElementAtIndex(LastIndexSelected, ignorePreviousPosition: true);
		}

		/// <summary>
		/// If the prefab has a GridElement, its calculated size overrides the prefab RectTransform
		/// size, and the prefab itself is changed. Clear then creates the model list.
		/// </summary>
		public void Init(GameObject itemPrefab, TDataContext datacontext)
		{
			_itemPrefab = itemPrefab;
			_itemPrefabRectTransform = _itemPrefab.GetComponent<RectTransform>();

			var gridElementComponent = _itemPrefab.GetComponent<GridElement>();

			if (gridElementComponent != null)
			{
				UpdatePrefabSize(gridElementComponent.GetCalculatedSize());
			}

			DataContext = datacontext;

			Clear();
		}

		/// <summary>
		/// Ignored until the model list exists. Clear destroys the items and empties the models, so
		/// null gives an empty list and Refresh shows the empty message. LastIndexSelected is kept,
		/// so the scroll returns near the previous index, clamped.
		/// </summary>
		public void Replace(T[] models)
		{
			if (_models == null)
			{
				return;
			}

			Clear();

			if (models != null)
			{
				_models.AddRange(models);
			}

			Refresh();
		}

		/// <summary>
		/// Ignored for null or empty input; otherwise appends and rebinds.
		/// </summary>
		public void Add(T[] models)
		{
			if (_models == null || models == null || !models.Any())
			{
				return;
			}

			_models.AddRange(models);

			Refresh();
		}

		/// <summary>
		/// List.Remove drops the first equal entry, and Refresh runs only if one was found.
		/// </summary>
		public void Remove(T model)
		{
			if (model == null)
			{
				return;
			}

			if (_models.Remove(model))
			{
				Refresh();
			}
		}

		/// <summary>
		/// modelToReplace must be in the list. IndexOf returns -1 otherwise, and the indexer throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public void Edit(T modelToReplace, T newModel)
		{
			_models[_models.IndexOf(modelToReplace)] = newModel;

			Refresh();
		}

		public int GetModelsCount()
		{
			return _models.Count;
		}

		/// <summary>
		/// Counts how many items fit the viewport, rounds up and adds 6 spares, capped at the model
		/// count. For example, viewport 400, item 90 and spacing 10 give ceil(4) + 6 = 10, or 7
		/// with 7 models. Any exception is logged and 0 is returned.
		/// </summary>
		private int GetPoolSize()
		{
			int poolSize = 0;
			try
			{
				var poolSizeFloat = IsVertical
					? Mathf.Ceil(_rectTransform.sizeDelta.y / (PrefabHeightInPixel + SpacingInPixel)) + 6
					: Mathf.Ceil(_rectTransform.sizeDelta.x / (PrefabWidthInPixel + SpacingInPixel)) + 6;

				poolSize = (int)Mathf.Min(poolSizeFloat, _models.Count);
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}

			return poolSize;
		}

		/// <summary>
		/// Returns early, before touching the models, when the ScrollRect or its content is
		/// missing. Otherwise it unselects, destroys every content child (Unity defers this to the
		/// end of the frame), drops the pool, replaces the models and collapses the content along
		/// the scroll axis.
		/// </summary>
		public void Clear(bool resetCurrentIndex = false)
		{
			if (ScrollRect == null || ScrollRect.content == null)
			{
				return;
			}

			if (resetCurrentIndex)
			{
				LastIndexSelected = 0;
			}

			SelectedItem = null;
			foreach (Transform child in ScrollRect.content.transform)
			{
				Destroy(child.gameObject);
			}

			_pool?.Clear();
			_models = new List<T>();
			ScrollRect.content.sizeDelta = IsVertical ? new Vector2(ScrollRect.content.sizeDelta.x, 0) : new Vector2(0, ScrollRect.content.sizeDelta.y);
		}

		/// <summary>
		/// Touches all five triggers, so each one must have been found in Awake.
		/// </summary>
		private void ActivateSelectables(bool status)
		{
			EntranceListTrigger.Selectable.interactable = status;
			OnUp.Selectable.interactable = status;
			OnDown.Selectable.interactable = status;
			OnLeft.Selectable.interactable = status;
			OnRight.Selectable.interactable = status;
		}

		/// <summary>
		/// The pool is sized first because each later step reads its count. On an empty list it
		/// shows the empty message and disables the triggers. The content is sized before
		/// JumpToIndex because the jump reads _totalLength. The jump runs before binding because
		/// the bound window is derived from the scroll position.
		/// </summary>
		public void Refresh()
		{
			UpdatePrefabsPool();

			if (_models.Count == 0 || _pool.Count == 0)
			{
				EmptyMessage?.gameObject?.SetActive(true);
				ActivateSelectables(false);
				return;
			}
			ActivateSelectables(true);

			EmptyMessage?.gameObject?.SetActive(false);

			// Takes the first element's live size, which a GridElement may have recalculated after
			// instantiation.
			UpdatePrefabSize(_pool.FirstOrDefault().GetComponent<RectTransform>().sizeDelta);

			ForceRecalculateContent();

			JumpToIndex(LastIndexSelected);

			PreparePrefabPoolWithModels();

			if (IsCurrentlyFocused())
			{
				GiveFocus();
			}

			SetCloserSelectable(SelectedItem, true);
		}

		/// <summary>
		/// Recycles pool elements. Those outside [min, max) are rebound, in pool order, to the
		/// missing indices. For example, a pool of 10 holding 0–9 whose window moves to 3–12
		/// rebinds elements 0, 1 and 2 to indices 10, 11 and 12.
		/// </summary>
		public void CheckDisplayedElements()
		{
			if (_models == null || _models.Count == 0)
			{
				return;
			}

			if (_pool == null || !_pool.Any())
			{
				return;
			}

			int indexMin = 0, indexMax = 0;

			ComputeIndexRangeForPrefabPool(out indexMin, out indexMax);

			_indexToDisplay = GetIndexNotYetInPrefabPool(indexMin);

			int i = 0;

			foreach (var item in _pool.Where(k => k.Index >= indexMax || k.Index < indexMin))
			{
				if (i < _indexToDisplay.Count())
				{
					if (_indexToDisplay[i] < indexMax)
					{
						item.Init(_models[_indexToDisplay[i]], _indexToDisplay[i], this);
					}

					i++;
				}
			}
		}

		/// <summary>
		/// Binds pool element i to index min + i. Since min never exceeds models minus pool size,
		/// every index stays in range. Each element's navigation points at the four triggers.
		/// </summary>
		private void PreparePrefabPoolWithModels()
		{
			int index, indexMax;

			ComputeIndexRangeForPrefabPool(out index, out indexMax);

			for (int i = 0; i < _pool.Count; i++)
			{
				_pool[i].Init(_models[index], index, this);
				_pool[i].SetNavigation(OnUp.Selectable, OnDown.Selectable, OnLeft.Selectable, OnRight.Selectable);
				_pool[i].Unfocused();
				index++;
			}
		}

		/// <summary>
		/// Restores the remembered index, clamped to the current model range. Otherwise, on the
		/// first refresh with FocusOnInit set and the mouse disabled, it selects the first element.
		/// </summary>
		private void GiveFocus()
		{
			if (LastIndexSelected != -1)
			{
				LastIndexSelected = Mathf.Clamp(LastIndexSelected, 0, _models.Count - 1);
				SelectElementAtIndex(LastIndexSelected, ignorePreviousPosition: true);
				return;
			}

			if (_firstRefresh && FocusOnInit && !NavigationController.Instance.IsMouseEnabled)
			{
				SelectFirstElement();
				_firstRefresh = false;
				return;
			}
		}

		/// <summary>
		/// Trims surplus elements, then instantiates until GetPoolSize is reached.
		/// </summary>
		private void UpdatePrefabsPool()
		{
			if (_pool == null)
			{
				_pool = new List<AbstractScrollListElementComponent<T, TDataContext>>();
			}

			// i is decremented and incremented on each pass, so it stays at the model count while
			// RemoveAt shifts later elements down. The loop ends once the pool is no larger than
			// the model list.
			for (int i = _models.Count; i < _pool.Count; i--, i++)
			{
				Destroy(_pool[i].gameObject);
				_pool.RemoveAt(i);
			}

			for (var i = _pool.Count; i < GetPoolSize(); i++)
			{
				AbstractScrollListElementComponent<T, TDataContext> item = null;
				item = GUIHelper.Instanciate<AbstractScrollListElementComponent<T, TDataContext>>(_itemPrefab, ScrollRect.content.gameObject);
				var grid = item.GetComponent<GridElement>();
				if (grid != null)
				{
					grid.Parent = _rectTransform;
					grid.Recalculate();
				}
				_pool.Add(item);
			}
		}
		/// <summary>
		/// The content length is the items plus the gaps between them plus padding. For example, 5
		/// items 90 high with spacing 10 and vertical padding 20 give 450 + 40 + 20 = 510. Refresh
		/// calls this only for non-empty lists.
		/// </summary>
		public void ForceRecalculateContent()
		{
			if (IsVertical)
			{
				ScrollRect.content.sizeDelta = new Vector2(PrefabWidthInPixel + PaddingInPixel.horizontal, ((_models.Count * PrefabHeightInPixel) + ((_models.Count - 1) * SpacingInPixel) + PaddingInPixel.vertical));
			}
			else
			{
				ScrollRect.content.sizeDelta = new Vector2(((_models.Count * PrefabWidthInPixel) + ((_models.Count - 1) * SpacingInPixel) + PaddingInPixel.horizontal), PrefabHeightInPixel + PaddingInPixel.vertical);
			}
		}
		/// <summary>
		/// The Lerp maps the normalized position to the content coordinate of the viewport centre.
		/// Vertical uses 1 minus the position because 1 is the top. The window is then centred on
		/// that item and clamped to [0, models - pool]. For example, viewport 400, content 2000,
		/// position 0.5 and stride 100 give centre 1000, which is index 10; a pool of 10 then gives
		/// [5, 15).
		/// </summary>
		private void ComputeIndexRangeForPrefabPool(out int min, out int max)
		{
			int index;

			if (IsVertical)
			{
				var minLength = _rectTransform.sizeDelta.y / 2;

				var maxLength = Mathf.Max(ScrollRect.content.sizeDelta.y - (_rectTransform.sizeDelta.y / 2), _rectTransform.sizeDelta.y / 2);

				index = Mathf.FloorToInt((Mathf.Lerp(minLength, maxLength, 1 - ScrollRect.verticalNormalizedPosition) - PaddingInPixel.top) / (PrefabHeightInPixel + SpacingInPixel));
			}
			else
			{
				var minLength = _rectTransform.sizeDelta.x / 2;

				var maxLength = Mathf.Max(ScrollRect.content.sizeDelta.x - (_rectTransform.sizeDelta.x / 2), _rectTransform.sizeDelta.x / 2);
				index = Mathf.FloorToInt((Mathf.Lerp(minLength, maxLength, ScrollRect.horizontalNormalizedPosition) - PaddingInPixel.left) / (PrefabWidthInPixel + SpacingInPixel));
			}

			min = _pool.Count == _models.Count ? 0 : Math.Min(_models.Count - _pool.Count, Math.Max(0, Mathf.RoundToInt(index - (_pool.Count / 2f))));
			max = Mathf.Min(_models.Count, min + _pool.Count);
		}

		/// <summary>
		/// Indices in min..min+pool-1 that no element holds, in ascending order.
		/// </summary>
		private List<int> GetIndexNotYetInPrefabPool(int min)
		{
			return Enumerable.Range(min, _pool.Count).Except(_pool.Select(k => k.Index)).ToList();
		}

		/// <summary>
		/// Works only while an item is selected. For example, 101 models at 50 percent select index
		/// floor(100 * 0.5) = 50. It then shows a localized notification formatted with the
		/// percent.
		/// </summary>
		public void SelectIndexWithPercent(int percent)
		{
			if (_models == null)
			{
				return;
			}

			if (!IsCurrentlyFocused())
			{
				return;
			}

			SelectElementAtIndex(Mathf.FloorToInt((_models.Count - 1) * ((float)percent / 100)));

			NotificatorComponent.Instance.Show(string.Format(LocalizationComponent.TranslateText("Messages.GotoPage"), percent), NotificationType.Information);
		}

		public void JumpToIndex(int index)
		{
			index = Mathf.Clamp(index, 0, _models.Count - 1);

			if (IsVertical)
			{
				JumpToIndexInVerticalScroll(index);
			}
			else
			{
				JumpToIndexInHorizontalScroll(index);
			}
		}

		/// <summary>
		/// Vertical content coordinates grow negative downward, hence the negated offset.
		/// </summary>
		private void JumpToIndexInVerticalScroll(int index)
		{
			if (Mathf.Approximately(_totalLength, 0))
			{
				ScrollRect.verticalNormalizedPosition = 1;
				return;
			}

			var newPosition = -SpaceUsedByElementsWithSpacing(index) - PaddingInPixel.top;
			AdjustButtonPositionInViewport(newPosition, index);
		}

		private void JumpToIndexInHorizontalScroll(int index)
		{
			if (Mathf.Approximately(_totalLength, 0))
			{
				ScrollRect.horizontalNormalizedPosition = 0;
				return;
			}

			var newPosition = SpaceUsedByElementsWithSpacing(index) + PaddingInPixel.left;
			AdjustButtonPositionInViewport(newPosition, index);
		}

		/// <summary>
		/// Scrolls only when the item is not fully visible. An item above the viewport goes to the
		/// top, leaving spacing plus margin; an item below goes to the bottom edge, less margin.
		/// For example, stride 100 and viewport 400 at offset 0: item 5 spans 500–600, so the
		/// position becomes -500 + 400 - 100 = -200, offset 200, showing 200–600.
		/// </summary>
		private void AdjustButtonPositionInViewport(float currentPos, int index)
		{
			if (IsVertical)
			{
				var min = -_rectTransform.sizeDelta.y / 2;
				var max = -Mathf.Max(ScrollRect.content.sizeDelta.y - (_rectTransform.sizeDelta.y / 2), _rectTransform.sizeDelta.y / 2);

				var currentPosInVertical = Mathf.Lerp(min, max, 1 - ScrollRect.verticalNormalizedPosition);

				if (currentPosInVertical + (_rectTransform.sizeDelta.y / 2) < (-SpaceUsedByElementsWithSpacing(index) - PaddingInPixel.top))
				{
					currentPos += SpacingInPixel + AdditionalMarginInViewportInPixel.top;
				}
				else if (currentPosInVertical - (_rectTransform.sizeDelta.y / 2) > (-SpaceUsedByElementsWithSpacing(index + 1) - PaddingInPixel.top))
				{
					currentPos += _rectTransform.sizeDelta.y - (PrefabHeightInPixel + SpacingInPixel) - AdditionalMarginInViewportInPixel.bottom;
				}
				else
				{
					return;
				}
			}
			else
			{
				var min = _rectTransform.sizeDelta.x / 2;
				var max = Mathf.Max(ScrollRect.content.sizeDelta.x - (_rectTransform.sizeDelta.x / 2), _rectTransform.sizeDelta.x / 2);
				var currentPosInScroll = Mathf.Lerp(min, max, ScrollRect.horizontalNormalizedPosition);

				if (currentPosInScroll - (_rectTransform.sizeDelta.x / 2) > (SpaceUsedByElementsWithSpacing(index) + PaddingInPixel.left))
				{
					currentPos -= SpacingInPixel + AdditionalMarginInViewportInPixel.left;
				}
				else if (currentPosInScroll + (_rectTransform.sizeDelta.x / 2) < (SpaceUsedByElementsWithSpacing(index + 1) + PaddingInPixel.left))
				{
					currentPos -= _rectTransform.sizeDelta.x - (PrefabWidthInPixel + SpacingInPixel) - AdditionalMarginInViewportInPixel.right;
				}
				else
				{
					return;
				}
			}

			MoveScrollRect(currentPos);
		}

		/// <summary>
		/// Turns a content offset into a normalized position, clamped to [0, 1]. For example,
		/// offset 200 over a total length of 600 gives 0.333, or 0.667 vertically since 1 is the
		/// top.
		/// </summary>
		private void MoveScrollRect(float position)
		{
			if (IsVertical)
			{
				ScrollRect.verticalNormalizedPosition = 1 - (Mathf.Clamp(-position / _totalLength, 0, 1));
			}
			else
			{
				ScrollRect.horizontalNormalizedPosition = (Mathf.Clamp(position / _totalLength, 0, 1));
			}
		}

		/// <summary>
		/// Offset of an item's leading edge, excluding padding: index times the stride.
		/// </summary>
		private float SpaceUsedByElementsWithSpacing(int index)
		{
			if (IsVertical)
			{
				return index * (PrefabHeightInPixel + SpacingInPixel);
			}

			return index * (PrefabWidthInPixel + SpacingInPixel);

		}

		/// <summary>
		/// With nothing selected, it reselects the remembered index and stops. At the first item,
		/// it leaves the list upward or leftward. Otherwise it keeps the previous child position,
		/// so the child aligned with it is chosen.
		/// </summary>
		public void GoToPreviousIndex()
		{
			if (_selectedItem == null)
			{
				if (LastIndexSelected != -1)
				{
					SelectElementAtIndex(LastIndexSelected, ignorePreviousPosition: false);
				}

				return;
			}

			if (_selectedItem.Index == 0)
			{
				if (IsVertical)
				{
					OnExitFromScrollOnUp();
				}
				else
				{
					OnExitFromScrollOnLeft();
				}

				return;
			}

			SelectElementAtIndex(_selectedItem.Index - 1, ignorePreviousPosition: false);
		}

		/// <summary>
		/// Mirrors GoToPreviousIndex, leaving downward or rightward at the last model.
		/// </summary>
		public void GoToNextIndex()
		{
			if (_selectedItem == null)
			{
				if (LastIndexSelected != -1)
				{
					SelectElementAtIndex(LastIndexSelected, ignorePreviousPosition: false);
				}

				return;
			}

			if (_selectedItem.Index == (_models.Count - 1))
			{
				if (IsVertical)
				{
					OnExitFromScrollOnDown();
				}
				else
				{
					OnExitFromScrollOnRight();
				}

				return;
			}

			SelectElementAtIndex(_selectedItem.Index + 1, ignorePreviousPosition: false);
		}

		/// <summary>
		/// Null when no pool element is currently bound to that index.
		/// </summary>
		public GameObject GetGameObjectFromPoolByIndex(int index)
		{
			return _pool.FirstOrDefault(k => k.Index == index)?.gameObject;
		}

		/// <summary>
		/// With a DynamicNavigation component, puts the selectable first in that direction's list.
		/// Otherwise it rewrites the entrance Selectable's explicit navigation, changing one
		/// direction and keeping the others. The exit methods read that navigation to decide where
		/// leaving the list goes.
		/// </summary>
		public void ChangeEntranceTriggerNavigation(NavDirection navDirection, Selectable selectable)
		{
			var dynamicNavigation = EntranceListTrigger.GetComponent<DynamicNavigation>();
			if (dynamicNavigation)
			{
				switch (navDirection)
				{
					case Helpers.NavDirection.UP:
						dynamicNavigation.OnTop.Insert(0, selectable);
						break;

					case Helpers.NavDirection.LEFT:
						dynamicNavigation.OnLeft.Insert(0, selectable);
						break;

					case Helpers.NavDirection.DOWN:
						dynamicNavigation.OnDown.Insert(0, selectable);
						break;

					case Helpers.NavDirection.RIGHT:
						dynamicNavigation.OnRight.Insert(0, selectable);
						break;

				}
			}
			else
			{
				EntranceListTrigger.Selectable.navigation = new Navigation()
				{
					mode = Navigation.Mode.Explicit,
					selectOnDown = navDirection == Helpers.NavDirection.DOWN ? selectable : EntranceListTrigger.Selectable.navigation.selectOnDown,
					selectOnUp = navDirection == Helpers.NavDirection.UP ? selectable : EntranceListTrigger.Selectable.navigation.selectOnUp,
					selectOnLeft = navDirection == Helpers.NavDirection.LEFT ? selectable : EntranceListTrigger.Selectable.navigation.selectOnLeft,
					selectOnRight = navDirection == Helpers.NavDirection.RIGHT ? selectable : EntranceListTrigger.Selectable.navigation.selectOnRight,
				};
			}
		}

		/// <summary>
		/// With no neighbour in that direction, focus stays in the list on the closest child of the
		/// current item. Otherwise the selection is cleared before the neighbour is activated.
		/// </summary>
		private void ExitFromScroll(Selectable entranceListTriggerSelectable)
		{
			if (entranceListTriggerSelectable == null)
			{
				SetCloserSelectable(SelectedItem);
				return;
			}

			SelectedItem?.Unfocused();
			SelectedItem = null;

			NavigationController.Instance.SetCurentlyActive(View, entranceListTriggerSelectable.gameObject);
		}

		public void OnExitFromScrollOnLeft()
		{
			ExitFromScroll(EntranceListTrigger.Selectable.navigation.selectOnLeft);
		}

		public void OnExitFromScrollOnRight()
		{
			ExitFromScroll(EntranceListTrigger.Selectable.navigation.selectOnRight);
		}

		public void OnExitFromScrollOnUp()
		{
			ExitFromScroll(EntranceListTrigger.Selectable.navigation.selectOnUp);
		}

		public void OnExitFromScrollOnDown()
		{
			ExitFromScroll(EntranceListTrigger.Selectable.navigation.selectOnDown);
		}

		/// <summary>
		/// Picks which child Selectable of an item to activate. The reference point is the list's
		/// top-left world corner, or the centre of the last selected child unless
		/// ignorePreviousPosition is set. The candidates are the children whose vertical centre is
		/// nearest, with near-equal ties kept. The method returns without selecting if any child
		/// lacks a RectTransform.
		/// </summary>
		public void SetCloserSelectable(AbstractScrollListElementComponent<T, TDataContext> element, bool ignorePreviousPosition = false)
		{
			if (element == null)
			{
				return;
			}

			GameObject firstOrEntranceSelectableGameObject = null;

			var selectables = element.GetComponentsInChildren<Selectable>();

			if (!selectables.Any())
			{
				return;
			}

			if (selectables.Length == 1)
			{
				NavigationController.Instance.SetCurentlyActive(View, selectables[0].gameObject);
				return;
			}

			var currentPosition = Vector3.zero;
			var worldCorners = new Vector3[4];
			if (_rectTransform != null)
			{
				_rectTransform.GetWorldCorners(worldCorners);
				currentPosition = worldCorners[1];
			}

			RectTransform lastSelectableInChoice = null;

			if (_lastSelectableInItemSelected != null && !ignorePreviousPosition)
			{
				lastSelectableInChoice = _lastSelectableInItemSelected.GetComponent<RectTransform>();
				currentPosition = lastSelectableInChoice.TransformPoint(lastSelectableInChoice.rect.center);
			}

			List<Selectable> nearestSelectables = null;
			var minimumDistanceY = float.MaxValue;
			foreach (var selectable in selectables)
			{
				var rectTransform = selectable.GetComponent<RectTransform>();
				if (rectTransform == null)
				{
					return;
				}

				var distance = Mathf.Abs(currentPosition.y - rectTransform.TransformPoint(rectTransform.rect.center).y);

				if (distance < minimumDistanceY)
				{
					minimumDistanceY = distance;
					nearestSelectables = new List<Selectable>() { selectable };
				}
				else if (Mathf.Approximately(distance, minimumDistanceY))
				{
					nearestSelectables.Add(selectable);
				}
			}

			// With no previous child to align to, the first nearest candidate wins.
			if (lastSelectableInChoice == null || ignorePreviousPosition)
			{
				firstOrEntranceSelectableGameObject = nearestSelectables.FirstOrDefault() == null ? null : nearestSelectables.FirstOrDefault().gameObject;
				NavigationController.Instance.SetCurentlyActive(View, firstOrEntranceSelectableGameObject);
				return;
			}

			// Among the nearest, the widest horizontal overlap with the previous child wins. For
			// example, previous 100–200 against a candidate at 150–300 hits the last case: 200 -
			// 150 = 50. The null check makes the first candidate the default when every overlap is
			// 0.
			var lastCurrentPositions = new Vector3[4];
			lastSelectableInChoice.GetWorldCorners(lastCurrentPositions);
			var maxIntersectionX = 0f;
			foreach (var sel in nearestSelectables)
			{
				var intersectionX = 0f;
				var cornersWorld = new Vector3[4];
				sel.GetComponent<RectTransform>().GetWorldCorners(cornersWorld);
				if (lastCurrentPositions[0].x >= cornersWorld[0].x && lastCurrentPositions[2].x <= cornersWorld[2].x)
				{
					intersectionX += Mathf.Abs(lastCurrentPositions[2].x - lastCurrentPositions[0].x);
				}
				else if (lastCurrentPositions[0].x <= cornersWorld[0].x && lastCurrentPositions[2].x >= cornersWorld[2].x)
				{
					intersectionX += Mathf.Abs(cornersWorld[2].x - cornersWorld[0].x);
				}
				else if (lastCurrentPositions[0].x >= cornersWorld[0].x && lastCurrentPositions[0].x <= cornersWorld[2].x)
				{
					intersectionX += Mathf.Abs(cornersWorld[2].x - lastCurrentPositions[0].x);
				}
				else if (lastCurrentPositions[2].x >= cornersWorld[0].x && lastCurrentPositions[2].x <= cornersWorld[2].x)
				{
					intersectionX += Mathf.Abs(lastCurrentPositions[2].x - cornersWorld[0].x);
				}

				if (intersectionX > maxIntersectionX || firstOrEntranceSelectableGameObject == null)
				{
					maxIntersectionX = intersectionX;
					firstOrEntranceSelectableGameObject = sel.gameObject;
				}
			}

			NavigationController.Instance.SetCurentlyActive(View, firstOrEntranceSelectableGameObject);
		}

		/// <summary>
		/// Each frame, remembers the selected object's Selectable if it isn't tagged as a trigger,
		/// whether or not it belongs to this list. The memory is cleared when nothing is selected.
		/// </summary>
		private void Update()
		{
			var eventSystem = EventSystem.current;

			var gameObject = eventSystem.currentSelectedGameObject;

			if (!gameObject)
			{
				_lastSelectableInItemSelected = null;
				return;
			}

			Selectable selectable = gameObject.GetComponent<Selectable>();

			if (_lastSelectableInItemSelected == selectable)
			{
				return;
			}

			if (_triggersTags.Contains(gameObject.tag))
			{
				return;
			}

			_lastSelectableInItemSelected = selectable;
		}

		public void SelectFirstElement()
		{
			SelectElementAtIndex(0);
		}

		public void SelectLastElement()
		{
			SelectElementAtIndex(_models.Count - 1);
		}
		/// <summary>
		/// Direction is down or right when nothing is selected or the index doesn't decrease.
		/// Jumping and then recycling ensures an element is bound to the target index before Find.
		/// Mouse selections stop after flagging NavigationController. An item with no Selectable is
		/// skipped in the movement direction, and the list is left at either end.
		/// </summary>
		public void SelectElementAtIndex(int index, bool ignorePreviousPosition = true, bool isSelectedByMouse = false)
		{
			if (_models == null || !_models.Any() || _pool == null || !_pool.Any())
			{
				return;
			}

			index = Mathf.Clamp(index, 0, _models.Count - 1);

			var state = MoveDirection.None;

			if (SelectedItem == null || SelectedItem.Index <= index)
			{
				state = IsVertical ? MoveDirection.Down : MoveDirection.Right;
			}
			else
			{
				state = IsVertical ? MoveDirection.Up : MoveDirection.Left;
			}

			JumpToIndex(index);

			CheckDisplayedElements();

			SelectedItem = _pool.Find(k => k.Index == index);

			if (SelectedItem.GetComponentInChildren<Selectable>() != null)
			{
				NavigationController.Instance.MustForceSelectionChanged = true;
				if (isSelectedByMouse)
				{
					return;
				}
				SetCloserSelectable(SelectedItem, ignorePreviousPosition);
				return;
			}

			if (state == MoveDirection.Down || state == MoveDirection.Right)
			{
				GoToNextIndex();
				return;
			}

			GoToPreviousIndex();
		}

		public void UnselectAnyElement()
		{
			SelectedItem = null;
		}

		/// <summary>
		/// Swaps only the Index of two bound elements; each keeps its model. First throws
		/// InvalidOperationException if either index isn't bound.
		/// </summary>
		public void SwitchOnlyPoolElements(int sourceIndex, int destinationIndex)
		{
			var source = _pool.First(k => k.Index == sourceIndex);
			var destination = _pool.First(k => k.Index == destinationIndex);

			var sourceOldIndex = source.Index;

			source.Init(source.Model, destination.Index, source.ScrollListParent);
			destination.Init(destination.Model, sourceOldIndex, destination.ScrollListParent);
		}

		/// <summary>
		/// Swaps two model entries and rebinds any pool elements currently showing those indices.
		/// Unbound indices pick up their new models when recycled.
		/// </summary>
		public void SwitchModels(int sourceIndex, int destinationIndex)
		{
			var tempSource = _models[sourceIndex];
			var tempDest = _models[destinationIndex];
			var tempDestSave = _models[destinationIndex];

			_models[destinationIndex] = tempSource;
			_models[sourceIndex] = tempDestSave;

			var sourceElement = _pool.FirstOrDefault(k => k.Index == sourceIndex);
			var destinationElement = _pool.FirstOrDefault(k => k.Index == destinationIndex);

			if (sourceElement != null)
			{
				sourceElement.Init(_models[sourceIndex], sourceIndex, sourceElement.ScrollListParent);
			}
			if (destinationElement != null)
			{
				destinationElement.Init(_models[destinationIndex], destinationIndex, destinationElement.ScrollListParent);
			}

			sourceElement?.Unfocused();
			destinationElement?.Unfocused();
		}

		/// <summary>
		/// Runs the same recycling check on wheel scroll events delivered to this object.
		/// </summary>
		public void OnScroll(PointerEventData eventData)
		{
			CheckDisplayedElements();
		}
	}
}
