/*
 * Gives menus a play handler that starts playback of the focused actor's button for playable
 * types.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;

namespace Assets.Scripts.Components.Menu
{
    /// <summary>
    /// Basic logic for a menu
    /// </summary>
    public abstract class MenuComponent : BaseMenuComponent
    {
        protected void OnPlayPressedControl()
        {
            var component = NavigationController.Instance.GetCurrentActorComponent();

            if(component == null )
            {
                return;
            }

            // Only Movie, RawVideo and TVEpisode buttons play; other types, and a missing actor,
            // are ignored.
            if (component.Button.Type == ButtonType.Movie || component.Button.Type == ButtonType.RawVideo || component.Button.Type == ButtonType.TVEpisode)
            {
                RvolutionController.Instance.PlaySelected(component.Button);
            }
        }
    }
}
