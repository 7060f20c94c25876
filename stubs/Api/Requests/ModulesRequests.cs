// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Requests about modules and menu sort/filter settings: plain classes posted as JSON; each is an
// IRequest, and an ICollectionRequest when it works on one collection.
using System;
using System.Collections.Generic;
using Rvolution.Api.Common.RequestInterfaces;

namespace Rvolution.Api.Common.Requests
{
    public class DeleteItemFromNextModuleRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid Id { get; set; }
    }

    public class GetMenusSortAndFiltersRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class ModuleShowcaseRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class ModulesPositionsRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Dictionary<Guid, int> Positions { get; set; }
    }

    public class ModulesRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public bool IsFavouriteScenesAvailable { get; set; }
        public bool IsModePlayer { get; set; }
        public bool IsSearchEnabled { get; set; }
        public ModuleRequestSubSet ModuleRequestSubSet { get; set; }
    }

    public class ResetMenusSortAndFiltersRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class ResetModulesRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class SetMenuSortAndFiltersRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public MenuName MenuName { get; set; }
        public MenuSortAndFilters MenuSortAndFilters { get; set; }
    }

    public class SetModuleAsShowcaseRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ModuleId { get; set; }
    }

    public class SetModuleRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public bool ActivationStatus { get; set; }
        public Guid ModuleId { get; set; }
    }
}
