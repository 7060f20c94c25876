/*
 * Runs the parental-control check during sign-in. When no parental code is set, control is
 * switched off at once. Otherwise a PIN popup is shown, and the step waits until it closes before
 * applying the result. The popup callbacks and the final ActiveParentalControl call share the
 * local activeParentalControl flag, so the outcome is applied once, after the wait. Resuming skips
 * the popup and reapplies the flag held in the resume data.
 */
using System.Collections;
using Assets.Scripts.Components;
using Assets.Scripts.Components.PinCode;
using Assets.Scripts.Models.Buttons;
using UnityEngine;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class CheckParentalControlAuthStep : IAuthStep
    {
        /// <summary>
        /// Set by DoWork so that the popup callbacks, which run later, can write
        /// CurrentConnectError.
        /// </summary>
        private AuthSequenceContext _context;

        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            RvolutionBusiness.Instance.ActiveParentalControl(context.ResumingAuthStepData.ActiveParentalControl);
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            _context = context;
            yield return CheckParentalControl();
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.ParentalControl");
        }

        private IEnumerator CheckParentalControl()
        {
            if (string.IsNullOrEmpty(RvolutionBusiness.Instance.Settings.ParentalControlCode))
            {
                // With no code configured, the check always passes and control stays off.
                RvolutionBusiness.Instance.ActiveParentalControl(false);
                _context.CurrentConnectError = ConnectErrorEnum.None;
                yield break;
            }

            SimpleFlexiblePinCodeComponent pin = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexiblePinCodeComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexiblePinCodePopup", result =>
            {
                pin = result;
            });

            // If the popup could not be created, the step ends without calling
            // ActiveParentalControl or setting CurrentConnectError.
            if (pin == null)
            {
                yield break;
            }

            // Starts true. A correct code and cancel set it false; the action button leaves it
            // true. It is applied only after the popup closes.
            var activeParentalControl = true;
            // A 10 second countdown labelled with the "connect as child" text, which any button
            // press cancels.
            pin.ButtonTimerModel = new ButtonTimerModel
            {
                TimerValue = 10.0f,
                CancelOnAnyButtonPress = true,
                CountDownLabel = LocalizationComponent.TranslateText("ParentalControl.ConnectAsChildTimer"),
                CountDownTarget = null
            };

            pin.Init("ParentalControl.EnterPin", "ParentalControl.UnlockParentalControlDisclaimer", "ParentalControl.ConnectAsChild", result =>
            {
                // A wrong code keeps the popup open and resets it with an error key, so the user
                // can try again without limit.
                if (RvolutionBusiness.Instance.CheckParentalCode(result))
                {
                    activeParentalControl = false;
                    _context.CurrentConnectError = ConnectErrorEnum.None;
                    pin.DestroyThis();
                }
                else
                {
                    pin.Reset("ParentalControl.WrongCode");
                }
            });

            // Enables control straight away; the flag is still true, so the call after the wait
            // enables it again.
            pin.OnActionButtonPress += () =>
            {
                RvolutionBusiness.Instance.ActiveParentalControl(true);
                _context.CurrentConnectError = ConnectErrorEnum.None;
                pin.DestroyThis();
            };

            // Cancel sends the sequence to manual connect and leaves parental control off.
            pin.OnCancel += () =>
            {
                _context.CurrentConnectError = ConnectErrorEnum.GoToManualConnect;
                activeParentalControl = false;
                pin.DestroyThis();
            };

            yield return pin.WaitForClose();

            // Runs once the popup has closed through any of the handlers above.
            RvolutionBusiness.Instance.ActiveParentalControl(activeParentalControl);
        }
    }
}
