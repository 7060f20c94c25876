/*
 * Data holders for search results: a category with its buttons, search type and person flag, and a
 * single named row for the vertical results list.
 */
using Rvolution.Api.Common;
using System.Collections.Generic;

namespace Assets.Scripts.Components.Search
{

    public class SearchCategorieResult
    {
        public System.Guid id { get; set; }
        public List<Rvolution.Api.Common.Button> Buttons { get; set; }
        public SearchType Type { get; set; }
        public bool IsPersonResult { get; set; }
    }

    /// <summary>
    /// VerticalSearchResultsComponent uses a model with only Name set as its "no results"
    /// placeholder row.
    /// </summary>
    public class VerticalSearchResultModel
    {
        public string Name;
        public Rvolution.Api.Common.Button Button;
    }

}
