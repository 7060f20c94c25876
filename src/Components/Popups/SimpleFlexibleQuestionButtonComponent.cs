/*
 * One answer button of a flexible question popup. Init stores the answer model, shows its text,
 * and wires a click to run the model's OnSelected and then close the parent popup.
 */
using Assets.Scripts.Models.Popups;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Popups
{
    public class SimpleFlexibleQuestionButtonComponent : MonoBehaviour
    {
        public CustomButton Button;
        public DynamicNavigation DynamicNavigation;

        [SerializeField] private Text _buttonText;
        public SimpleFlexibleQuestionButtonModel Model { get; private set; }

        private SimpleFlexibleQuestionPopupComponent _parent;


        public void Init(SimpleFlexibleQuestionButtonModel model, SimpleFlexibleQuestionPopupComponent parent)
        {
            Model = model;
            _parent = parent;

            // An event is created only when none exists. Listener order makes OnSelected run
            // before the popup is destroyed.
            if (Button.onClick == null)
            {
                Button.onClick = new UnityEngine.UI.Button.ButtonClickedEvent();
            }

            if (Model.OnSelected != null)
            {
                Button.onClick.AddListener(Model.OnSelected);
            }

            Button.onClick.AddListener(_parent.DestroyThis);

            _buttonText.text = Model.AnswerValue;
        }
    }

}
