/*
 * Auth step that stops the application when this build does not suit the device. DoWork first
 * reports no error. When DeviceCompatibilityHelper says the build is incompatible, it shows a
 * popup with a single OK button, waits for it to close, then calls Application.Quit. Resuming
 * skips the check entirely.
 */
using Assets.Scripts.Helpers;
using System.Collections;


using Assets.Scripts.Controllers;

using UnityEngine;
using Assets.Scripts.Components.Popups;
using System.Collections.Generic;
using Assets.Scripts.Models.Popups;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers.DeviceHelpers;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class CheckDeviceCompatibilityAuthStep : IAuthStep
    {

        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            context.CurrentConnectError = ConnectErrorEnum.None;
            if (!DeviceCompatibilityHelper.IsBuildCompatibleWithDevice())
            {
                SimpleFlexibleQuestionPopupComponent popup = null;
                yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup", delegate (SimpleFlexibleQuestionPopupComponent result) { popup = result; });

                // If the popup cannot be created the step ends with no error and the application
                // keeps running.
                if (popup == null)
                {
                    yield break;
                }

                // The OK button and the final close callback both destroy the popup, so either way
                // of dismissing it leads to the same wait and quit below.
                popup.Init(
                    new SimpleFlexibleQuestionButtonModel[]
                    {
                        new SimpleFlexibleQuestionButtonModel
                        {
                            AnswerValue = "Button.Ok",
                            DefaultSelected = true,
                            OnSelected = () => {
                                popup.DestroyThis();
                            }
                        }
                    },
                    "CheckDevicePopup.Title", Components.LocalizationComponent.TranslateText("CheckDevicePopup.Disclaimer"),
                    () =>
                    {
                        popup.DestroyThis();
                    }
                );

                yield return popup.WaitForClose();
                // Reached only after the popup has closed; the step sets no error for this case.
                Application.Quit();
            }
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return Components.LocalizationComponent.TranslateText("AuthView.CheckDeviceCompatibility");
        }

    }
}
