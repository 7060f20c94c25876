/*
 * Sets a fixed background when the parent menu finishes loading with no buttons. The parent menu
 * is found in Start, and OnEnable is then called by hand. Unity runs OnEnable before Start, so the
 * first automatic call finds no menu and returns early. On each enable, a coroutine waits for the
 * menu to become not ready and then ready again. That is one full reload, and the ordering it
 * checks is the one that reload produced.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers.Applications;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Components.Menu.Showcase
{
    public class ShowcaseIsEmptyComponent : IsEmptyComponent
    {
        [SerializeField]
        private Sprite _emptyBackgroundTexture = null;

        private BaseMenuComponent _menuBinded;

        private void Start()
        {
            _menuBinded = GetComponentInParent<BaseMenuComponent>();
            OnEnable();
        }

        protected override void OnEnable()
        {
            if (_menuBinded == null)
            {
                return;
            }

            StartCoroutine(ApplyEmptyBackground());
        }

        private IEnumerator ApplyEmptyBackground()
        {
            // If the menu is already not ready, this first wait passes at once.
            yield return new WaitUntil(() => !_menuBinded.IsReady);
            yield return new WaitUntil(() => _menuBinded.IsReady);

            if (_menuBinded.CurrentOrdering == null || !_menuBinded.CurrentOrdering.Any())
            {
                RvolutionController.Instance.BackgroundManager.SetImage(_emptyBackgroundTexture.name, _emptyBackgroundTexture);
            }
        }
    }
}
