/*
 * Auth step that checks the collection's database on the server and guides the user through
 * version errors and migrations. DoWork stores the context in a field, because CheckDatabase and
 * the popup button delegates all write CurrentConnectError through it. It then calls CheckDatabase
 * without forcing migration, and calls it again with forcing on for as long as a button leaves
 * ForceMigrationAsked. CheckDatabase maps the server's error code to a connect error. It shows a
 * question popup for a collection that is too new or a migration that failed. For a migration in
 * progress it shows a task list and then checks again.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Components.TaskList;
using Assets.Scripts.Components.Popups;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using System.Collections;

using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.Popups;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Assets.Scripts.Controllers;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class CheckAndMigrateDatabaseAuthStep : IAuthStep
    {
        /// <summary>
        /// Set by DoWork before anything else runs; CheckDatabase and the button delegates all
        /// depend on it, so DoWork must be the entry point.
        /// </summary>
        private AuthSequenceContext _context;
        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            _context = context;
            yield return CheckDatabase(false);
            // Only the Retry button of the migration-failure popup sets ForceMigrationAsked. Each
            // pass forces the migration, and a new failure shows the popup again. The loop
            // therefore ends once the user cancels, closes the popup without a button, or a check
            // ends with another code.
            while (context.CurrentConnectError == ConnectErrorEnum.ForceMigrationAsked)
            {
                yield return CheckDatabase(true);
            }
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return string.Format(Components.LocalizationComponent.TranslateText("AuthView.CheckDatabase"), RvolutionBusiness.Instance.Configuration.LastCollectionUsedAlias);
        }

        public IEnumerator CheckDatabase(bool forceMigration)
        {
            // The callback stores the server's answer in the context; when it stays null, the step
            // ends with CheckDatabaseFailed and no popup.
            yield return VelmeLin.CheckDatabase(forceMigration, delegate (CheckDatabaseResult result) { _context.CheckDatabaseResult = result; });
            if (_context.CheckDatabaseResult == null)
            {
                _context.CurrentConnectError = ConnectErrorEnum.CheckDatabaseFailed;
                yield break;
            }
            TaskNotificatorComponent taskNotificator = null;
            switch (_context.CheckDatabaseResult.ErrorCode)
            {
                case ErrorCode.CollectionVersionTooHigh:
                    // An empty minimum version from the server falls back to the fixed "1.0.3".
                    // The fallback is both shown in the message and passed to the update
                    // controller.
                    string versionString = string.IsNullOrEmpty(_context.CheckDatabaseResult.MinimumClientVersion) ? "1.0.3" : _context.CheckDatabaseResult.MinimumClientVersion;
                    SimpleFlexibleQuestionButtonModel[] incompatibleVersionActions = ActionForIncompatibleDatabaseVersionPopUp(versionString);
                    // Set before the popup, so closing it without a button leaves
                    // CollectionVersionTooHigh. Cancel or Update overwrite it from their delegates
                    // while the popup is open.
                    _context.CurrentConnectError = ConnectErrorEnum.CollectionVersionTooHigh;
                    yield return ShowErrorCoroutine(incompatibleVersionActions, ConnectErrorEnum.CollectionVersionTooHigh, versionString);
                    break;
                case ErrorCode.MigrationFail:
                    SimpleFlexibleQuestionButtonModel[] actionSetLocal = ActionForMigrationFail();
                    _context.CurrentConnectError = ConnectErrorEnum.MigrationFail;
                    yield return ShowErrorCoroutine(actionSetLocal, ConnectErrorEnum.MigrationFail);
                    break;
                case ErrorCode.MigrationBase:
                case ErrorCode.MigrationCloud:
                    // Both migration codes show the task list for the current collection; the
                    // callback hands back the notificator that the next lines configure and wait
                    // on.
                    yield return RvolutionController.Instance.ShowTaskListCoroutine(RvolutionBusiness.Instance.Collection, delegate (TaskNotificatorComponent component) { taskNotificator = component; });
                    taskNotificator.CheckDestroyModal = new System.Func<List<TaskItemModel>, bool>(TaskNotificatorComponent.IsRequiredTaskOver);
                    yield return new WaitUntil(() => taskNotificator.IsClosed());
                    // A finished migration shows a success notice for its kind and checks again
                    // without forcing. This recursion continues until a code other than the two
                    // migration codes comes back. An unfinished migration sends the user to manual
                    // connection.
                    if (taskNotificator.TaskFinished)
                    {
                        if (_context.CheckDatabaseResult.ErrorCode == ErrorCode.MigrationBase)
                        {
                            NotificatorComponent.Instance.Show("MigrationBase.Success", NotificationType.Information);
                        }
                        else if (_context.CheckDatabaseResult.ErrorCode == ErrorCode.MigrationCloud)
                        {
                            NotificatorComponent.Instance.Show("MigrationCloud.Success", NotificationType.Information);
                        }
                        yield return CheckDatabase(false);
                    }
                    else
                    {
                        _context.CurrentConnectError = ConnectErrorEnum.GoToManualConnect;
                    }
                    break;
                // Success clears the error; any code not listed above counts as a failed check.
                case ErrorCode.Success:
                    _context.CurrentConnectError = ConnectErrorEnum.None;
                    break;
                default:
                    _context.CurrentConnectError = ConnectErrorEnum.CheckDatabaseFailed;
                    yield break;
            }
        }

        /// <summary>
        /// Shows the shared question popup with the given buttons and waits until it closes; if the
        /// popup cannot be created it returns at once and the error set by the caller stands.
        /// Without additionalMessage the key is passed on as is, built from the enum name:
        /// MigrationFail gives "Connect.MigrationFailMsg". With it, the key is translated here and
        /// used as a format string for the extra text.
        /// </summary>
        IEnumerator ShowErrorCoroutine(SimpleFlexibleQuestionButtonModel[] possibleActions, ConnectErrorEnum errorHandler, string additionalMessage = null)
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup", delegate (SimpleFlexibleQuestionPopupComponent result) { confirmPop = result; });

            if (confirmPop == null)
            {
                yield break;
            }
            if (additionalMessage == null)
            {
                confirmPop.Init(possibleActions, "Connect.AutoConnectError", string.Format("Connect.{0}Msg", errorHandler));
            }
            else
            {
                confirmPop.Init(possibleActions, "Connect.AutoConnectError", string.Format(Components.LocalizationComponent.TranslateText(string.Format("Connect.{0}Msg", errorHandler)), additionalMessage));
            }
            yield return confirmPop.WaitForClose();
        }

        /// <summary>
        /// Cancel always sends the user to manual connection. On the listed platforms an update
        /// button is put first, which opens the update controller for the required version and asks
        /// the sequence to stop.
        /// </summary>
        SimpleFlexibleQuestionButtonModel[] ActionForIncompatibleDatabaseVersionPopUp(string versionString)
        {
            List<SimpleFlexibleQuestionButtonModel> actions = new List<SimpleFlexibleQuestionButtonModel>();
            actions.Add(new SimpleFlexibleQuestionButtonModel
            {
                AnswerValue = "Button.Cancel",
                OnSelected = delegate
                {
                    _context.CurrentConnectError = ConnectErrorEnum.GoToManualConnect;
                }
            });
            switch (PlatformHelper.Platform)
            {
                case "Windows":
                case "OSX":
                case "Player4K":
                case "PlayerHDR":
                case "PlayerDolbyVision":
                case "PlayerAmLogic":
                case "PlayerZidoo":
                    {
                        actions.Insert(0, new SimpleFlexibleQuestionButtonModel
                        {
                            AnswerValue = "Update.NowButton",
                            OnSelected = delegate
                            {
                                RootController.Instance.InstanciateUpdateController(new VersionInfo
                                {
                                    ApplicationPlatform = PlatformHelper.Platform,
                                    Version = versionString
                                });
                                _context.CurrentConnectError = ConnectErrorEnum.HasToStopSequence;

                            }
                        });
                        break;
                    }
            }

            return actions.ToArray();
        }

        /// <summary>
        /// Retry makes DoWork loop with forced migration; Cancel sends the user to manual
        /// connection.
        /// </summary>
        SimpleFlexibleQuestionButtonModel[] ActionForMigrationFail()
        {
            return new[]
            {
                new SimpleFlexibleQuestionButtonModel
                {
                    AnswerValue = "Button.Retry",
                    OnSelected = delegate
                    {
                        _context.CurrentConnectError = ConnectErrorEnum.ForceMigrationAsked;
                    }
                },
                new SimpleFlexibleQuestionButtonModel
                {
                    AnswerValue = "Button.Cancel",
                    OnSelected = delegate
                    {
                        _context.CurrentConnectError = ConnectErrorEnum.GoToManualConnect;
                    }
                }
            };
        }
    }
}
