/*
 * Base for menu button visuals tied to a parent StageComponent. A caller runs Init to bind stage,
 * button and settings, InitVisual so the subclass picks its main image and localizer, then
 * RefreshVisual to start the subclass coroutine. SetTexture fills the main image, and visual
 * changes report to the stage through SetDirty.
 */
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Models;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.UI;
using Button = Rvolution.Api.Common.Button;
using Image = UnityEngine.UI.Image;
using Text = UnityEngine.UI.Text;

namespace Assets.Scripts.Components.Menu.Buttons
{
    /// <summary>
    ///     Permet de s'initialiser en récupérant les informations :
    ///     - du bouton actuel
    ///     - des settings du menu
    ///     - du composant parent
    /// </summary>
    public abstract class ModelButtonComponent : MonoBehaviour
    {
        protected Image _mainTexture;
        protected Sprite _spriteToDisplay;
        protected AspectRatioFitter _mainTextureAspectRatioFitter;
        protected LocalizationComponent _localizationComponent;
        /// <summary>
        /// Starts true, so a first SetActive(true) is a no-op.
        /// </summary>
        private bool _isActive = true;
        public StageComponent ParentStage { get; private set; }
        public Button Button { get; private set; }
        public MenuSettings MenuSettings { get; private set; }

        public bool IsTextureAlreadySet { get; private set; }

        private void Start()
        {
            // Flags the stage on the first frame only if Init ran before Start.
            if (ParentStage != null)
            {
                ParentStage.SetDirty(true);
            }
        }

        public abstract void InitVisual();

        public void Init(StageComponent parentStage, Button button, MenuSettings menuSettings)
        {
            ParentStage = parentStage;
            Button = button;
            MenuSettings = menuSettings;
        }

        protected abstract IEnumerator RefreshVisualCoroutine();

        public void RefreshVisual()
        {
            // StartCoroutine needs an active GameObject; SetActive below keeps the root active for
            // this reason by toggling only children.
            StartCoroutine(RefreshVisualCoroutine());
        }

        public void SetTexture(Sprite sprite)
        {
            // Does nothing until InitVisual has chosen _mainTexture and Init has bound a Button.
            if (_mainTexture == null || Button == null)
            {
                return;
            }

            _spriteToDisplay = sprite;

            // A null sprite hides the image and clears IsTextureAlreadySet, so subclasses treat
            // the button as having no picture.
            if (_spriteToDisplay == null)
            {
                _mainTexture.enabled = false;
                ParentStage.SetDirty(false);
                IsTextureAlreadySet = false;
                return;
            }

            _mainTexture.enabled = true;
            _mainTexture.sprite = _spriteToDisplay;

            if (_mainTextureAspectRatioFitter != null)
            {
                // The float cast avoids integer division; a 1000x1500 texture gives 0.667 rather
                // than 0.
                _mainTextureAspectRatioFitter.aspectRatio = (float)_spriteToDisplay.texture.width / _spriteToDisplay.texture.height;
            }

            ParentStage.SetDirty(false);
            IsTextureAlreadySet = true;
        }

        public void SetActive(bool val)
        {
            if (_isActive == val)
            {
                return;
            }

            _isActive = val;

            // Only children are toggled, so this component stays alive and can still run
            // coroutines while hidden.
            for (var i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(val);
            }
        }
    }
}
