// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Results about modules and menu sort/filter settings: plain classes read from JSON; each is an
// ErrorCodeResult.
using System.Collections.Generic;

namespace Rvolution.Api.Common.Results
{
    public class DeleteItemFromNextModuleResult : ErrorCodeResult
    {
    }

    public class GetMenusSortAndFiltersResult : ErrorCodeResult
    {
        public Dictionary<string, MenuSortAndFilters> Result { get; set; }
    }

    public class ModuleShowcaseResult : ErrorCodeResult
    {
        public ModuleButton ModuleShowcase { get; set; }
    }

    public class ModulesPositionsResult : ErrorCodeResult
    {
    }

    public class ModulesResult : ErrorCodeResult
    {
        public ModuleButton[] Modules { get; set; }
    }

    public class ResetModulesResult : ErrorCodeResult
    {
    }

    public class SetMenuSortAndFiltersResult : ErrorCodeResult
    {
    }

    public class SetModuleAsShowcaseResult : ErrorCodeResult
    {
    }

    public class SetModuleResult : ErrorCodeResult
    {
    }
}
