/*
 * Brings the local collection's data up to date by running the migration tasks in list order. Each
 * task runs only when the collection's recorded migration version is below that task's
 * LastMigrationVersion. After each successful task, the version is advanced and the configuration
 * saved, so a later failure leaves the earlier migrations recorded and they are not rerun.
 * Resuming runs no migration.
 */
using System;
using Assets.Scripts.Business.Migration;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using System.Collections;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class ClientMigrationAuthStep : IAuthStep
    {

        public IEnumerator DoResumingWork(AuthSequenceContext context)
        {
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            // Set before the migrations, so a failed one's DatabaseUpgradeFailed stays.
            context.CurrentConnectError = ConnectErrorEnum.None;

            yield return MigrationTask(context);
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.UpdateClient");
        }

        private IEnumerator MigrationTask(AuthSequenceContext context)
        {
            var listMigrationTask = new MigrationTask[]
            {
                new MigrationToV01(),
                new MigrationToV02(),
                new MigrationToV03()
            };

            // The recorded version is stored per collection in the configuration and is mutated in
            // place below.
            var currentCollectionDate = RvolutionBusiness.Instance.Configuration.GetCollectionDate(RvolutionBusiness.Instance.Collection);

            foreach (var task in listMigrationTask)
            {
                // A task whose version is not above the recorded one is skipped. Because the
                // recorded version is raised after each task, later tasks compare against the
                // updated value.
                if (currentCollectionDate.MigrationVersion < task.LastMigrationVersion)
                {
                    try
                    {
                        task.DoWork();
                    }
                    catch (Exception e)
                    {
                        // The first failure logs the exception, notifies the user and stops the
                        // loop. Later tasks do not run, and the version stays at the last task
                        // that succeeded.
                        UnityEngine.Debug.Log(e);
                        NotificatorComponent.Instance.Show("AuthView.ErrorUpdateClient", NotificationType.Error);
                        context.CurrentConnectError = ConnectErrorEnum.DatabaseUpgradeFailed;
                        yield break;
                    }

                    currentCollectionDate.MigrationVersion = task.LastMigrationVersion;
                    RvolutionBusiness.Instance.SaveConfiguration();
                }
            }
        }
    }
}
