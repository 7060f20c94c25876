/*
 * Renders a category button: InitVisual makes the logo the main image that the base SetTexture
 * fills and caches the name's localizer, and the refresh coroutine writes the name, shows the
 * video badge from IsVideoType, then translates.
 */
using System.Collections;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Models;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using Text = UnityEngine.UI.Text;

namespace Assets.Scripts.Components.Menu.Buttons
{
    public class CategoryModelComponent : ModelButtonComponent
    {
        [SerializeField] private Image _categoryVideoTypeLogo;
        [SerializeField] private Image _logo;
        [SerializeField] private Text _categoryName;

        public override void InitVisual()
        {
            _mainTexture = _logo;

            _localizationComponent = _categoryName.GetComponent<LocalizationComponent>();
        }

        protected override IEnumerator RefreshVisualCoroutine()
        {
            _categoryName.text = Button.Text;

            // On affiche le logo si la catégorie est de type video
            _categoryVideoTypeLogo.enabled = Button.IsVideoType;
            _localizationComponent.Translate(true);

            yield break;
        }

    }
}
