/*
 * Holds one episode row's data: its button, its displayed title and its seen state.
 */
using Rvolution.Api.Common;

namespace Assets.Scripts.Components.Menu.SeasonDetails
{
    public class EpisodeTitleElement
    {
        public Button Button { get; set; }
        public string Title { get; set; }
        public SeenState SeenState { get; set; } = SeenState.Unknown;
    }
}
