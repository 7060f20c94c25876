/*
 * Option row button. It shows its selected state by moving its grid container to x = 0 and showing
 * a background. It shows its idle state by offsetting the container to 0.01 and hiding the
 * background. It can also load its icon from a bundle.
 */
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class EditMediaOptionButton : CustomButton
    {
        [SerializeField]
        private GridElement _containerGridElement;

        [SerializeField]
        private Image _backgroundImage;

        [SerializeField]
        private Image _image;

        public void SetImage(string source)
        {
            // The coroutine runs on RootController.Instance, not on this button.
            RootController.Instance.StartCoroutine(SetImageCoroutine(source));
        }
        public void SetOptionTitleAndValue(string text)
        {
            SetText(text);
        }

        private IEnumerator SetImageCoroutine(string source) 
        {
            yield return RvolutionBusiness.Instance.GetSpriteFromBundle(source, sprite =>
            {
                _image.sprite = sprite;
            });
            // Set only after the bundle request has yielded back.
            _image.preserveAspect = true;
        }

        public override void OnSelect(BaseEventData eventData)
        {
            // The layout changes before base.OnSelect, so OnSelected subscribers see the selected
            // layout.
            _containerGridElement.RelativePosition.x = 0;
            _containerGridElement.Recalculate();
            _backgroundImage.enabled = true;

            base.OnSelect(eventData);
        }
        public override void OnDeselect(BaseEventData eventData)
        {
            _containerGridElement.RelativePosition.x = 0.01f;
            _containerGridElement.Recalculate();
            _backgroundImage.enabled = false;

            base.OnDeselect(eventData);
        }

        public void InitOption()
        {
            // Gives the same idle look as OnDeselect without raising OnDeselected.
            _containerGridElement.RelativePosition.x = 0.01f;
            _containerGridElement.Recalculate();
            _backgroundImage.enabled = false;
        }
    }
}
