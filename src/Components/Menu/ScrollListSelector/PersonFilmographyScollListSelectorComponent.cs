/*
 * Highlight selector bound to showcase elements of the person filmography menu, adding nothing to
 * the base.
 */
using Assets.Scripts.Components.Menu.PersonFilmography;
using Assets.Scripts.Components.Menu.Showcase;
using UnityEngine;

namespace Assets.Scripts.Components.Menu.ScrollListSelector
{
	public class PersonFilmographyScollListSelectorComponent : AbstractScrollListSelectorComponent<ShowcaseModuleElement, PersonFilmographyMenuComponent>
	{
	}
}
