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
    public class AllGroupResult : ErrorCodeResult
    {
        public Group[] ListGroup { get; set; }
    }

    public class CategoriesResult : ErrorCodeResult
    {
        public Category[] ListOfCategories { get; set; }
    }

    public class CategoryToVideoTypeToggleResult : ErrorCodeResult
    {
    }

    public class CreateCategoryResult : ErrorCodeResult
    {
    }

    public class DeleteCategoryResult : ErrorCodeResult
    {
    }

    public class EditCategoryLinksResult : ErrorCodeResult
    {
    }

    public class EditCategoryResult : ErrorCodeResult
    {
    }

    public class ItemCategoriesResult : ErrorCodeResult
    {
        public Category[] AssociatedCategories { get; set; }
    }

    public class MenuMultipleSelectionResult : ErrorCodeResult
    {
        public Menu Menu { get; set; }
    }

    public class MoveCategoryResult : ErrorCodeResult
    {
    }

    public class MultipleAddForChildrenResult : ErrorCodeResult
    {
    }

    public class MultipleAddToCategoryResult : ErrorCodeResult
    {
    }

    public class MultipleAddToGroupResult : ErrorCodeResult
    {
    }

    public class MultipleRemoveForChildrenResult : ErrorCodeResult
    {
    }

    public class MultipleRemoveFromCategoryResult : ErrorCodeResult
    {
    }

    public class MultipleRemoveFromGroupResult : ErrorCodeResult
    {
    }

    public class MultipleSetStateAsSeenResult : ErrorCodeResult
    {
    }

    public class MultipleSetStateAsUnseenResult : ErrorCodeResult
    {
    }

    public class PutGroupResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
        public Guid GroupId { get; set; }
    }

    public class ResetCategoryResult : ErrorCodeResult
    {
    }

    public class SagaNameResult : ErrorCodeResult
    {
        public string SagaName { get; set; }
    }

    public class SetGroupPictureResult : ErrorCodeResult
    {
    }
}
