/*
 * Data for one menu code and its named variants, where each variant names the prefab to use.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Theme
{
    public class ApplicationUIPrefab
    {
        public string MenuCode { get; set; }

        public List<ApplicationUIPrefabMenuVariant> MenuVariants { get; set; }
    }

    public class ApplicationUIPrefabMenuVariant
    {
        public string VariantName { get; set; }

        public string PrefabName { get; set; }
    }
}
