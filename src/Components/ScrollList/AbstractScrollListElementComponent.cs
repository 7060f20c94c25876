/*
 * Base for the rows of a generic scroll list. Init stores the model, its index and the owning
 * list, then calls the subclass's Refresh to draw the model before placing the row from its index.
 * SetNavigation adds neighbouring selectables to every DynamicNavigation under the row without
 * duplicating entries. Row size for placement comes from a GridElement cell size when one is
 * present, otherwise from the RectTransform size.
 */
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Components.Layout;

namespace Assets.Scripts.Components.ScrollList
{
	public abstract class AbstractScrollListElementComponent<T, TDataContext> : MonoBehaviour
	{
		public int Index { get; set; }
		public ScrollListComponent<T, TDataContext> ScrollListParent { get; set; }
		public T Model { get; set; }

		public abstract void Refresh();
		public abstract void Unfocused();
		public abstract void Focused();

		/// <summary>
		/// Refresh runs before SetPosition, so a subclass may change the row's size in Refresh and
		/// the new size is used for placement.
		/// </summary>
		public void Init(T model, int index, ScrollListComponent<T, TDataContext> parent)
		{
			Model = model;
			Index = index;
			ScrollListParent = parent;
			Refresh();
			SetPosition(Index);
		}

		public void SetNavigation(Selectable up, Selectable down, Selectable left, Selectable right)
		{
			// Passing true also collects DynamicNavigation components on inactive children.
			var dynamicNavigations = GetComponentsInChildren<DynamicNavigation>(true);
			if (dynamicNavigations == null)
			{
				return;
			}
			foreach (var dynamicNavigation in dynamicNavigations)
			{
				// The Contains checks keep repeated calls from adding the same neighbour twice.
				if (!dynamicNavigation.OnTop.Contains(up))
				{
					dynamicNavigation.OnTop.Add(up);
				}
				if (!dynamicNavigation.OnDown.Contains(down))
				{
					dynamicNavigation.OnDown.Add(down);
				}
				if (!dynamicNavigation.OnLeft.Contains(left))
				{
					dynamicNavigation.OnLeft.Add(left);
				}
				if (!dynamicNavigation.OnRight.Contains(right))
				{
					dynamicNavigation.OnRight.Add(right);
				}
			}
		}

		/// <summary>
		/// Here x holds the vertical offset and y the horizontal one, which is why the vector is
		/// built as (y, x). Example: a vertical list with index 3, row height 100, spacing 10 and
		/// top padding 20 gives x = -3 * 110 - 20 = -350, while the horizontal position is kept as
		/// it was.
		/// </summary>
		private void SetPosition(int index)
		{
			// A row with no parent list is left where it is.
			if (ScrollListParent == null)
			{
				return;
			}

			var element = GetComponent<GridElement>();
			var rectTransform = GetComponent<RectTransform>();
			var x = 0f;
			var y = 0f;

			if (element == null)
			{
				if (ScrollListParent.IsVertical)
				{
					x = -index * (rectTransform.sizeDelta.y + ScrollListParent.SpacingInPixel) - ScrollListParent.PaddingInPixel.top;
					y = rectTransform.anchoredPosition.x;
				}
				else
				{
					x = rectTransform.anchoredPosition.y;
					y = (index * (rectTransform.sizeDelta.x + ScrollListParent.SpacingInPixel)) + ScrollListParent.PaddingInPixel.left;
				}
			}
			else
			{
				if (ScrollListParent.IsVertical)
				{
					x = -index * (element.CellSizeY * element.RelativeSize.y + ScrollListParent.SpacingInPixel) - ScrollListParent.PaddingInPixel.top;
					y = rectTransform.anchoredPosition.x;
				}
				else
				{
					x = rectTransform.anchoredPosition.y;
					y = (index * (element.CellSizeX * element.RelativeSize.x + ScrollListParent.SpacingInPixel)) + ScrollListParent.PaddingInPixel.left;
				}
			}

			rectTransform.anchoredPosition = new Vector2(y, x);
		}
	}
}
