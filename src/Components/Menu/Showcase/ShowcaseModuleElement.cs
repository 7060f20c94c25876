/*
 * Holds one showcase row's data: its button, its display title and its image.
 */
using Rvolution.Api.Common;

namespace Assets.Scripts.Components.Menu.Showcase
{
    public class ShowcaseModuleElement
    {
        public Button Button { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
    }
}
