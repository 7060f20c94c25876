// Stands in for the maker's server: category requests.
using System;
using System.Linq;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Requests;
using Rvolution.Api.Common.Results;

namespace Rvolution.Server
{
    public partial class Handlers
    {
        public CategoriesResult Categories(CategoriesRequest request)
        {
            return Ok(new CategoriesResult { ListOfCategories = _state.Categories.OrderBy(c => c.Position).Select(CategoryOf).ToArray() });
        }

        /// <summary>The categories that hold the item.</summary>
        public ItemCategoriesResult ItemCategories(ItemCategoriesRequest request)
        {
            if (FindItem(request.ItemId) == null)
                return Fail<ItemCategoriesResult>(ErrorCode.NotFound);
            return Ok(new ItemCategoriesResult { AssociatedCategories = _state.Categories.Where(c => c.Items.Contains(request.ItemId)).OrderBy(c => c.Position).Select(CategoryOf).ToArray() });
        }

        /// <summary>The item ends up in exactly the categories given (an empty list clears them).</summary>
        public EditCategoryLinksResult EditCategoryLinks(EditCategoryLinksRequest request)
        {
            if (FindItem(request.ItemId) == null)
                return Fail<EditCategoryLinksResult>(ErrorCode.NotFound);
            var wanted = request.Categories ?? new Guid[0];
            if (wanted.Any(id => _state.Categories.All(c => c.Id != id)))
                return Fail<EditCategoryLinksResult>(ErrorCode.NotFound);
            foreach (var category in _state.Categories)
            {
                category.Items.Remove(request.ItemId);
                if (wanted.Contains(category.Id))
                    category.Items.Add(request.ItemId);
            }
            return Ok(new EditCategoryLinksResult());
        }

        public CreateCategoryResult CreateCategory(CreateCategoryRequest request)
        {
            if (string.IsNullOrWhiteSpace(request.NameCategory))
                return Fail<CreateCategoryResult>(ErrorCode.MissingParameter);
            if (_state.Categories.Any(c => string.Equals(c.Name, request.NameCategory, StringComparison.OrdinalIgnoreCase)))
                return Fail<CreateCategoryResult>(ErrorCode.AlreadyInUse);
            _state.Categories.Add(new CategoryEntry
            {
                Id = Guid.NewGuid(),
                Name = request.NameCategory,
                IconHash = request.IconHashCategory,
                IsCustom = true,
                Position = _state.Categories.Select(c => c.Position + 1).DefaultIfEmpty(0).Max(),
            });
            return Ok(new CreateCategoryResult());
        }

        /// <summary>Renames a custom category and changes its icon; the others can't be edited.</summary>
        public EditCategoryResult EditCategory(EditCategoryRequest request)
        {
            var category = _state.Categories.FirstOrDefault(c => c.Id == request.CategoryId);
            if (category == null)
                return Fail<EditCategoryResult>(ErrorCode.NotFound);
            if (!category.IsCustom)
                return Fail<EditCategoryResult>(ErrorCode.AccessDenied);
            if (string.IsNullOrWhiteSpace(request.NewCategoryName))
                return Fail<EditCategoryResult>(ErrorCode.MissingParameter);
            if (_state.Categories.Any(c => c != category && string.Equals(c.Name, request.NewCategoryName, StringComparison.OrdinalIgnoreCase)))
                return Fail<EditCategoryResult>(ErrorCode.AlreadyInUse);
            category.Name = request.NewCategoryName;
            category.IconHash = request.NewCategoryIcon ?? category.IconHash;
            return Ok(new EditCategoryResult());
        }

        /// <summary>Deletes a custom category; its videos are kept.</summary>
        public DeleteCategoryResult DeleteCategory(DeleteCategoryRequest request)
        {
            var category = _state.Categories.FirstOrDefault(c => c.Id == request.CategoryId);
            if (category == null)
                return Fail<DeleteCategoryResult>(ErrorCode.NotFound);
            if (!category.IsCustom)
                return Fail<DeleteCategoryResult>(ErrorCode.AccessDenied);
            _state.Categories.Remove(category);
            return Ok(new DeleteCategoryResult());
        }

        /// <summary>All categories go back to the data file's.</summary>
        public ResetCategoryResult ResetCategory(ResetCategoryRequest request)
        {
            _state.Categories = Rvolution.Server.State.Load().Categories;
            return Ok(new ResetCategoryResult());
        }

        public MoveCategoryResult MoveCategory(MoveCategoryRequest request)
        {
            var moves = request.ListCategoryMoved ?? new MoveCategory[0];
            if (moves.Any(m => _state.Categories.All(c => c.Id != m.Id)))
                return Fail<MoveCategoryResult>(ErrorCode.NotFound);
            foreach (var move in moves)
                _state.Categories.First(c => c.Id == move.Id).Position = move.Position;
            return Ok(new MoveCategoryResult());
        }

        public CategoryToVideoTypeToggleResult CategoryToVideoTypeToggle(CategoryToVideoTypeToggleRequest request)
        {
            var category = _state.Categories.FirstOrDefault(c => c.Id == request.CategoryId);
            if (category == null)
                return Fail<CategoryToVideoTypeToggleResult>(ErrorCode.NotFound);
            category.IsVideoType = !category.IsVideoType;
            return Ok(new CategoryToVideoTypeToggleResult());
        }

        public MultipleAddToCategoryResult MultipleAddToCategory(MultipleAddToCategoryRequest request)
        {
            return CategoryMembers<MultipleAddToCategoryResult>(request.CategoryId, request.ItemIds, true);
        }

        public MultipleRemoveFromCategoryResult MultipleRemoveFromCategory(MultipleRemoveFromCategoryRequest request)
        {
            return CategoryMembers<MultipleRemoveFromCategoryResult>(request.CategoryId, request.ItemIds, false);
        }

        private T CategoryMembers<T>(Guid categoryId, Guid[] itemIds, bool add) where T : ErrorCodeResult, new()
        {
            var category = _state.Categories.FirstOrDefault(c => c.Id == categoryId);
            if (category == null || itemIds == null)
                return Fail<T>(category == null ? ErrorCode.NotFound : ErrorCode.MissingParameter);
            foreach (var id in itemIds.Where(id => FindItem(id) != null))
            {
                category.Items.Remove(id);
                if (add)
                    category.Items.Add(id);
            }
            return Ok(new T());
        }

        private static Category CategoryOf(CategoryEntry category)
        {
            return new Category { Id = category.Id, Name = category.Name, IconHash = category.IconHash, IsDisabled = category.IsDisabled };
        }
    }
}
