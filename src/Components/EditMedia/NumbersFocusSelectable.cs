/*
 * Makes the assigned number texts blink while this selectable is selected, by driving their alpha
 * from a per-frame timer.
 */
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.EditMedia
{
    public class NumbersFocusSelectable : Selectable
    {
		[SerializeField]
		Text[] _numbersToBlink;

		public bool isBlinkingAllowed = true;

		float timer;


		public void Update()
		{
			if (currentSelectionState == SelectionState.Selected && isBlinkingAllowed)
			{
				timer += Time.deltaTime;

				// Within each one-second cycle, alpha stays full for the first half, drops to half
				// from 0.5 s, and returns to full when the timer restarts at 1 s.
				if(timer >= 0.5f && timer < 1f)
				{
					ChangeNumbersAlpha(0.5f);
				} else if(timer >= 1f)
				{
					ChangeNumbersAlpha(1f);
					timer = 0;
				}
			} else
			{
				ChangeNumbersAlpha(1f);
				timer = 0;
			}
		}

		void ChangeNumbersAlpha(float alpha)
		{
			foreach (Text _numberToBlink in _numbersToBlink)
			{
				if(_numberToBlink.color.a != alpha)
				{
					Color color = _numberToBlink.color;
					color.a = alpha;

					_numberToBlink.color = color;
				}
			}
		}
	}
}
