/*
 * Adds the localized standalone update message as the popup body; platform subclasses such as the
 * OSX helper still supply the package name, platform and install steps.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Rvolution.Api.Common.Results;

namespace Assets.Scripts.Helpers.UpdateHelpers
{
    /// <summary>
    /// Manage update of Standalone version
    /// </summary>
    internal abstract class StanaloneUpdateHelper : UpdateHelper
    {
        protected override string UpdateBody
        {
            get
            {
                return LocalizationComponent.TranslateText("Update.UpdateStandalone");
            }
        }
    }
}
