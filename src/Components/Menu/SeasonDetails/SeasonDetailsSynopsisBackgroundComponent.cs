/*
 * Refreshes the synopsis background from the first element of the menu's current ordering each
 * time the BaseMenuComponent on the same object reports a refresh. It subscribes in Awake and
 * unsubscribes in OnDestroy, so that component must be present on this object for both.
 */
using System.Linq;
using UnityEngine;
using Assets.Scripts.Components;

namespace Assets.Scripts.Components.Menu.SeasonDetails
{
	public class SeasonDetailsSynopsisBackgroundComponent : SynopsisBackgroundComponent
	{
        private BaseMenuComponent menu;

        private void Awake()
        {
            menu = GetComponent<BaseMenuComponent>();
            menu.OnMenuHasBeenRefreshed += OnMenuRefreshed;
        }

        private void OnMenuRefreshed() 
        {
            // Extraire le lien du premier episode
            UpdateSynopsisBackground(menu.CurrentOrdering.FirstOrDefault());
        }

        private void OnDestroy()
        {
            GetComponent<BaseMenuComponent>().OnMenuHasBeenRefreshed -= OnMenuRefreshed;
        }
	}
}
