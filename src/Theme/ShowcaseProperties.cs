/*
 * Plain holder for two float pixel-per-unit multipliers, one for the showcase selector and one for
 * the modules selector.
 */
using Rvolution.Api.Common;

namespace Assets.Scripts.Theme
{
    public class ShowcaseProperties
    {
        public float ShowcaseSelectorPixelPerUnitMultiplier { get; set; }
        public float ModulesSelectorPixelPerUnitMultiplier { get; set; }
    }
}
