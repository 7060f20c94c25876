using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Components.FoldersManager;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.PinCode;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.PutInCache;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Client.Tests
{
    /// <summary>
    /// The popups that jobs open first and stop without, given to the Resources stand-in as the
    /// prefabs a build holds at their paths (Fields.Prefab), with the components and serialized
    /// fields their code reads. A test answers one as a user would: through the handler its
    /// button calls.
    /// </summary>
    internal static class HostViews
    {
        public static void LoadingOverlay()
        {
            Fields.Prefab<LoadingOverlayComponent>("ContextualViews/PopupWindows/LoadingOverlay").gameObject.AddComponent<Animator>();
        }

        /// <summary>The question popup, and its answer button's prefab beside it.</summary>
        public static void QuestionPopup()
        {
            var popup = Fields.Prefab<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup");
            View(popup.gameObject);
            Fields.Set(popup, "_titleText", Fields.Child<Text>(popup.gameObject, "title"));
            Fields.Set(popup, "_disclaimerText", Fields.Child<Text>(popup.gameObject, "disclaimer"));
            Fields.Set(popup, "_answerContainer", Fields.Child<RectTransform>(popup.gameObject, "answers").gameObject);
            var answer = Fields.Child<SimpleFlexibleQuestionButtonComponent>(popup.transform.parent.gameObject, "answer");
            answer.gameObject.AddComponent<RectTransform>();
            answer.gameObject.AddComponent<GridElement>();
            answer.Button = answer.gameObject.AddComponent<CustomButton>();
            answer.DynamicNavigation = answer.gameObject.AddComponent<DynamicNavigation>();
            answer.DynamicNavigation.OnTop = new List<Selectable>();
            answer.DynamicNavigation.OnDown = new List<Selectable>();
            Fields.Set(answer, "_buttonText", Fields.Child<Text>(answer.gameObject, "text"));
            Fields.Set(popup, "_answerPrefab", answer.gameObject);
        }

        /// <summary>The choices popup, and its entry's prefab beside it.</summary>
        public static void ChoicesPopup()
        {
            var popup = Fields.Prefab<OutlinedChoicesPopupComponent>("ContextualViews/FoldersManager/OutlinedChoicesPopup");
            View(popup.gameObject);
            Fields.Set(popup, "_titleText", Fields.Child<Text>(popup.gameObject, "title"));
            Fields.Set(popup, "_content", Fields.Child<RectTransform>(popup.gameObject, "content"));
            Fields.Set(popup, "_viewport", Fields.Child<RectTransform>(popup.gameObject, "viewport"));
            var entry = Fields.Child<OutlinedChoicesPopupEntryComponent>(popup.transform.parent.gameObject, "choice");
            entry.gameObject.AddComponent<RectTransform>();
            entry.gameObject.AddComponent<GridElement>();
            entry.Button = entry.gameObject.AddComponent<CustomButton>();
            Fields.Set(entry.Button, "_text", Fields.Child<Text>(entry.gameObject, "text"));
            entry.ButtonImage = entry.gameObject.AddComponent<Image>();
            Fields.Set(popup, "_outlinedChoicesPopupEntryPrefab", entry);
        }

        /// <summary>The code popup: its four-digit panel, and the digit's prefab beside it.</summary>
        public static void PinCodePopup()
        {
            var popup = Fields.Prefab<SimpleFlexiblePinCodeComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexiblePinCodePopup");
            View(popup.gameObject);
            Fields.Set(popup, "_titleText", Fields.Child<Text>(popup.gameObject, "title"));
            Fields.Set(popup, "_disclaimerText", Fields.Child<Text>(popup.gameObject, "disclaimer"));
            popup._actionButton = Fields.Child<CustomButton>(popup.gameObject, "action");
            Fields.Set(popup._actionButton, "_text", Fields.Child<Text>(popup._actionButton.gameObject, "text"));
            var panel = Fields.Child<PinCodeComponent>(popup.gameObject, "pins");
            panel.gameObject.AddComponent<RectTransform>();
            panel.PinContainer = Fields.Child<RectTransform>(panel.gameObject, "container").gameObject;
            Fields.Set(popup, "_pinPanel", panel);
            var digit = Fields.Child<PinDisplayerComponent>(popup.transform.parent.gameObject, "digit");
            digit.gameObject.AddComponent<GridElement>();
            Fields.Set(digit, "_toggleLogo", digit.gameObject.AddComponent<Image>());
            panel.PinDisplayerPrefab = digit.gameObject;
        }

        /// <summary>The one-line input popup (a name, an address).</summary>
        public static void InputPopup()
        {
            var popup = Fields.Prefab<SimpleNamer>("ContextualViews/PopupWindows/PopupInputFieldSingle");
            popup.Title = Fields.Child<Text>(popup.gameObject, "title");
            popup.PlaceHolder = Fields.Child<Text>(popup.gameObject, "placeholder");
            popup.Input = Fields.Child<InputField>(popup.gameObject, "input");
            popup.OnSubmit = new UnityEvent();
        }

        /// <summary>Types a code into the code popup as the remote's number keys, one a frame.</summary>
        public static void TypeCode(string code)
        {
            foreach (var digit in code)
            {
                EngineLoop.RunFrame();
                CrossBarTests.Raise("OnNumKeyPressed", Enum.Parse<InputEnum>("key_" + digit));
            }
        }

        /// <summary>Clicks the answer with this text (a key) once the question popup shows it.</summary>
        public static void Answer(string answer)
        {
            Click<SimpleFlexibleQuestionButtonComponent>(k => k.Model?.AnswerValue == answer, k => k.Button.onClick.Invoke());
        }

        /// <summary>Clicks the choice with this label once the choices popup shows it.</summary>
        public static void Choose(string label)
        {
            Click<OutlinedChoicesPopupEntryComponent>(k => k.GetComponentInChildren<Text>().text == label, k => k.Button.Click());
        }

        private static void Click<T>(Func<T, bool> shown, Action<T> click) where T : Component
        {
            T button = null;
            StandIn.Until(() => (button = RvolutionController.Instance.PopupSection.GetComponentsInChildren<T>().FirstOrDefault(shown)) != null);
            click(button);
        }

        /// <summary>The view's component, with the events Unity's serializer makes.</summary>
        internal static ViewComponent View(GameObject popup)
        {
            var view = popup.AddComponent<ViewComponent>();
            view.OnCancel = new UnityEvent();
            view.OnCurrentlySelectedChangedAction = new UnityEvent();
            return view;
        }
    }
}
