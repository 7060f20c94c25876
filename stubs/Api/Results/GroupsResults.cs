// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Results about groups, categories, sagas and multiple selections: plain classes read from JSON; each
// is an ErrorCodeResult.
using System;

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
