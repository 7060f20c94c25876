/*
 * Wraps a vertical scroll list of search results behind a title text. Init must pass the row
 * prefab and the parent menu to the list before Replace fills it. Access to the entrance trigger
 * and to its navigation is passed straight through to the list.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Search
{
	public class VerticalSearchResultsComponent : MonoBehaviour
	{
		[SerializeField] private Text _titleText;
		[SerializeField] private GameObject _verticalSearchResultElementPrefab;
		[SerializeField] private ScrollListVerticalSearchResults _resultsList;

		public void SetTitle(string text)
		{
			_titleText.text = text;
		}

		public GameObject GetEntranceListTrigger()
		{
			return _resultsList.EntranceListTrigger.gameObject;
		}

		public void Init(SearchMenuComponent parent)
		{
			_resultsList.Init(_verticalSearchResultElementPrefab, parent);
		}

		public void Replace(List<VerticalSearchResultModel> results)
		{
			// A null or empty result set is replaced by one translated "no results" row, so the
			// list is never left empty.
			if (results == null || !results.Any())
			{
				_resultsList.Replace(new[] { new VerticalSearchResultModel { Name = LocalizationComponent.TranslateText("Search.NoResults") } });
				return;
			}
			_resultsList.Replace(results.ToArray());
		}

		public void SetSpecificEntranceTriggerNavigation(NavDirection navDirection, Selectable selectable)
		{
			_resultsList.ChangeEntranceTriggerNavigation(navDirection, selectable);
		}
	}
}
