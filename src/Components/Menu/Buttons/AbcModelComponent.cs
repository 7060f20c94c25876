/*
 * Shows a single letter on a menu button: InitVisual caches the letter's localizer, and the
 * refresh coroutine writes the button text then translates it, all in one frame.
 */
using System.Collections;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Models;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace Assets.Scripts.Components.Menu.Buttons
{
    public class AbcModelComponent : ModelButtonComponent
    {
        [SerializeField] private Text _letter;

        public override void InitVisual()
        {
            _localizationComponent = _letter.GetComponent<LocalizationComponent>();
        }

        protected override IEnumerator RefreshVisualCoroutine()
        {
            _letter.text = Button.Text;

            // Relies on InitVisual having run first, or the localizer is null here.
            _localizationComponent.Translate(true);

            yield break;
        }
    }
}
