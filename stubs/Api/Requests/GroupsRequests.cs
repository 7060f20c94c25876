// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Requests about groups, categories, sagas and multiple selections: plain classes posted as JSON; each
// is an IRequest, and an ICollectionRequest when it works on one collection.
using System;
using Rvolution.Api.Common.RequestInterfaces;

namespace Rvolution.Api.Common.Requests
{
    public class AllActivatedGroupRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid Id { get; set; }
    }

    public class AllGroupRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid Id { get; set; }
    }

    public class CategoriesRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class CategoryToVideoTypeToggleRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid CategoryId { get; set; }
    }

    public class CreateCategoryRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string IconHashCategory { get; set; }
        public string NameCategory { get; set; }
    }

    public class DeleteCategoryRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid CategoryId { get; set; }
    }

    public class EditCategoryLinksRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid[] Categories { get; set; }
        public Guid ItemId { get; set; }
    }

    public class EditCategoryRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid CategoryId { get; set; }
        public string NewCategoryIcon { get; set; }
        public string NewCategoryName { get; set; }
    }

    public class ItemCategoriesRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        public ItemType Type { get; set; }
    }

    public class MenuMultipleSelectionRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ById { get; set; }
        public bool IsParentalControlActive { get; set; }
        public MenuTypeMultipleSelection Type { get; set; }
        public ItemType VideoType { get; set; }
    }

    public class MoveCategoryRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public MoveCategory[] ListCategoryMoved { get; set; }
    }

    public class MultipleAddForChildrenRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid[] ItemIds { get; set; }
    }

    public class MultipleAddToCategoryRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid CategoryId { get; set; }
        public Guid[] ItemIds { get; set; }
    }

    public class MultipleAddToGroupRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid GroupId { get; set; }
        public Guid[] ItemIds { get; set; }
    }

    public class MultipleRemoveForChildrenRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid[] ItemIds { get; set; }
    }

    public class MultipleRemoveFromCategoryRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid CategoryId { get; set; }
        public Guid[] ItemIds { get; set; }
    }

    public class MultipleRemoveFromGroupRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid GroupId { get; set; }
        public Guid[] ItemIds { get; set; }
    }

    public class MultipleSetStateAsSeenRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid[] ItemIds { get; set; }
    }

    public class MultipleSetStateAsUnseenRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid[] ItemIds { get; set; }
    }

    public class PutGroupRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid[] CurrentActiveMenusGuids { get; set; }
        public Guid? Id { get; set; }
        public Guid[] ItemsToAdd { get; set; }
        public Guid[] ItemsToRemove { get; set; }
        public string Title { get; set; }
    }

    public class ResetCategoryRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class SagaNameRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
    }

    public class SetGroupPictureRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
        public Guid GroupId { get; set; }
        public Guid ItemId { get; set; }
    }

    public class SetGroupSagaRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid GroupId { get; set; }
        public Guid ItemId { get; set; }
    }
}
