// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
using System;
using System.Collections.Generic;
using Rvolution.Api.Common.Containers;
using Rvolution.Api.Common.Helpers;
using Rvolution.Api.Common.Licence;
using Rvolution.Api.Common.NAS;
using Rvolution.Api.Common.RequestInterfaces;
using Rvolution.Api.Common.Requests;
using Rvolution.Api.Common.Results;
using Rvolution.Api.Common.UdpMessage;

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
