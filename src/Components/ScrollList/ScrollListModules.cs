using System;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListModules : ScrollListComponent<ModulesElement, ModulesComponent>
    {
        /// <summary>
        /// Does nothing on purpose: module changes are not driven by focus.
        /// </summary>
        public override void SimulateClickElement(Guid elementId)
        {
            //ne fait rien on ne calcules pas les changements de modules à l'aide de la focalisation
        }
    }
}
