using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.Popups;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Popups
{
    /// <summary>
    /// A question popup with any number of answers. Init creates one button per answer model, sets
    /// the texts and an optional cancel listener, and chains up/down navigation between consecutive
    /// buttons. Start then focuses the first answer marked DefaultSelected. Choosing any answer
    /// closes the popup, and WaitForClose yields until it is destroyed.
    /// </summary>
    public class SimpleFlexibleQuestionPopupComponent : MonoBehaviour
    {
        [SerializeField] private Text _titleText;
        [SerializeField] private Text _disclaimerText;
        [SerializeField] private GameObject _answerContainer;
        [SerializeField] private GameObject _answerPrefab;
        private SimpleFlexibleQuestionButtonComponent[] _answers;

        private bool _isDisposed;

        /// <summary>
        /// Init must have run before Start, because RefreshSelection reads _answers.
        /// </summary>
        void Start()
        {
            RefreshSelection();
        }

        /// <summary>
        /// If no answer is marked DefaultSelected, the ViewComponent keeps whatever element it
        /// already had selected.
        /// </summary>
        private void RefreshSelection()
        {
            var firstSelected = _answers.Where(k => k.Model.DefaultSelected).FirstOrDefault();

            if (firstSelected != null)
            {
                GetComponent<ViewComponent>().SelectedElement = firstSelected.Button.gameObject;
            }
        }

        public void Init(SimpleFlexibleQuestionButtonModel[] answers, string title, string disclaimer, UnityAction onCancel = null)
        {

            _answers = InstanciateAnswers(answers).ToArray();

            _titleText.text = title;
            _disclaimerText.text = disclaimer;
            if (onCancel != null)
            {
                GetComponent<ViewComponent>().OnCancel.AddListener(onCancel);
            }

            SetNavigation();
        }

        /// <summary>
        /// Links the buttons in creation order. With answers A, B and C: A gets a null top
        /// neighbour, B's top is A, and C's top is B. A's down is B and B's down is C, while C gets
        /// no down entry.
        /// </summary>
        private void SetNavigation()
        {
            SimpleFlexibleQuestionButtonComponent last = null;


            foreach (var child in _answers)
            {

                child.DynamicNavigation.OnTop.Add(last != null ? last.Button.GetComponent<Selectable>() : null);
                if (last != null)
                {
                    last.DynamicNavigation.OnDown.Add(child.Button.GetComponent<Selectable>());
                }

                last = child;
            }
        }

        /// <summary>
        /// Keeps the model order. Each GridElement is laid out against the container's
        /// RectTransform, and Init links the button to this popup so that a click closes it.
        /// </summary>
        private List<SimpleFlexibleQuestionButtonComponent> InstanciateAnswers(SimpleFlexibleQuestionButtonModel[] answers)
        {
            var list = new List<SimpleFlexibleQuestionButtonComponent>();

            foreach (SimpleFlexibleQuestionButtonModel answer in answers)
            {
                var gObj = GUIHelper.Instanciate(_answerPrefab, _answerContainer);
                var component = gObj.GetComponent<SimpleFlexibleQuestionButtonComponent>();

                component.GetComponent<Layout.GridElement>().Parent = _answerContainer.GetComponent<RectTransform>();
                component.Init(answer, this);
                list.Add(component);
            }

            return list;
        }

        public void DestroyThis()
        {
            Destroy(gameObject);
        }

        void OnDestroy()
        {
            _isDisposed = true;
        }

        public IEnumerator WaitForClose()
        {
            while (!_isDisposed)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Returns the first answer's button in creation order, ignoring DefaultSelected, or null
        /// when there are no answers.
        /// </summary>
        public Selectable DefaultAnswer
        {
            get
            {
                var selected = _answers.FirstOrDefault();
                return selected == null ? null : selected.Button;
            }
        }
    }

}
