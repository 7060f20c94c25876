/*
 * Keeps the synopsis background in step with the menu on the same object: after each menu refresh
 * it shows the first button of the current ordering, or the default when the ordering is empty.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Components.Menu
{
	class MovieSynopsisBackgroundComponent : SynopsisBackgroundComponent
	{
		BaseMenuComponent menu;
		void Awake()
		{
			menu = GetComponent<BaseMenuComponent>();
			menu.OnMenuHasBeenRefreshed += OnMenuRefreshed;
		}

		void OnMenuRefreshed()
		{
			UpdateSynopsisBackground(menu.CurrentOrdering.FirstOrDefault());
		}

		void OnDestroy()
		{
			GetComponent<BaseMenuComponent>().OnMenuHasBeenRefreshed -= OnMenuRefreshed;
		}
	}
}
