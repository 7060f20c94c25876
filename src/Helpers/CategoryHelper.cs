/*
 * Drives the user-facing category workflows (create, rename, re-icon, delete, reset, move, toggle
 * to video type, and linking an item to categories) as Unity coroutines chained through popups.
 * Each public entry point only starts a coroutine on RvolutionController.Instance, since this
 * plain class cannot run coroutines itself. A typical flow instantiates a popup, fills it in, and
 * registers an OnSubmit or OnYes callback that starts the next step. The last step calls VelmeLin,
 * reads the result through its callback, shows a notification and reloads menus. Multi-step flows
 * pass values forward only through captured lambda variables; the class keeps no state of its own
 * besides one constant.
 */
using ArabicSupport;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Models;
using Assets.Scripts.Theme;
using Assets.Scripts.Models.Popups;
using Assets.Scripts.Controllers.Applications;

namespace Assets.Scripts.Helpers
{
	public class CategoryHelper
	{
		/// <summary>
		/// Character limit applied to the name input of both the create and the rename popups, so
		/// typing stops at 15 characters.
		/// </summary>
		private readonly int _maxLengthCategoryTitle = 15;

		/// <summary>
		/// First of three chained steps: name popup, then icon picker, then CreateCategoryProcess.
		/// </summary>
		public void CreateCategory()
		{
            RvolutionController.Instance.StartCoroutine(CreateCategoryNameCoroutine());
		}

		/// <summary>
		/// Opens the mover popup for the given category button and reloads the current menu once it
		/// closes.
		/// </summary>
		public void MoveCategory(Button source)
		{
            RvolutionController.Instance.StartCoroutine(MoveCategoryCoroutine(source));
		}

		/// <summary>
		/// Rename and re-icon flow; only custom categories get past the first check.
		/// </summary>
		public void EditCategory(Button source)
		{
			RvolutionController.Instance.StartCoroutine(EditCategoryNameCoroutine(source));
		}

		public void DeleteCategory(Guid categoryId)
		{
			RvolutionController.Instance.StartCoroutine(DeleteCategoryCoroutine(categoryId));
		}

		/// <summary>
		/// When isVideoType is true the toggle is sent at once; otherwise a confirmation popup is
		/// shown first.
		/// </summary>
		public void CategoryToVideoTypeToggle(Guid categoryId, bool isVideoType)
		{
			RvolutionController.Instance.StartCoroutine(CategoryToVideoTypeToggleCoroutine(categoryId, isVideoType));
		}

		public void ResetCategories()
		{
			RvolutionController.Instance.StartCoroutine(ResetCategoriesCoroutine());
		}

		public void EditCategoryLinks(Button button)
		{
			RvolutionController.Instance.StartCoroutine(PrepareCategoryPickerComponent(button));
		}

		private ImagePickerElementButton[] GetCategoryIcons()
		{
			// Sprites whose name contains "Back" anywhere (case-sensitive) are left out of the
			// picker, so a sprite named "MenuBack" is dropped while "Music" is kept.
			return (from spr in RvolutionVideoThemeManager.GetAllCategoriesSprites()
					where !spr.name.Contains("Back")
				select new ImagePickerElementButton
				{
					IconName = spr.name, 
					Sprite = spr
				}).ToArray();
		}

		/// <summary>
		/// Builds one picker button per category, in input order, carrying the category Id so that
		/// picker selections map back to category Ids.
		/// </summary>
		private ImagePickerElementButton[] PrepareCategoriesButtons(Category[] listCategories)
		{
			List<ImagePickerElementButton> list = new List<ImagePickerElementButton>();
			foreach(var category in listCategories)
			{
				ImagePickerElementButton element = new ImagePickerElementButton
				{
					Id = category.Id,
					Name = category.Name
				};

				// When no sprite resolves from IconHash, the element keeps no Sprite but is still
				// added, so every category stays pickable.
				var sprite = RvolutionBusiness.Instance.GetSpriteFromResource(category.IconHash);
				if(sprite != null)
				{
					element.Sprite = sprite;
				}

				list.Add(element);
			}
			return list.ToArray();
		}

		public IEnumerator CategoryToVideoTypeToggleCoroutine(Guid categoryId, bool isVideoType)
		{
			if (isVideoType)
			{
				// Nested IEnumerator is run inline, so this coroutine ends only after the toggle
				// request and any menu reload finish.
				yield return SetCategoryToVideoTypeToggleCoroutine(categoryId);
				yield break;
			}
			SimpleFlexibleQuestionPopupComponent popup = null;
			yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup", delegate (SimpleFlexibleQuestionPopupComponent result)
			{
				popup = result;
			});
			if (popup == null)
			{
				yield break;
			}
			// Cancel is the default-selected answer and only destroys the popup; Confirm starts
			// the toggle as a separate coroutine.
			SimpleFlexibleQuestionButtonModel[] questionButtons = new SimpleFlexibleQuestionButtonModel[2]
			{
				new SimpleFlexibleQuestionButtonModel
				{
					DefaultSelected = true,
					AnswerValue = "Button.Cancel",
					OnSelected = delegate
					{
						popup.DestroyThis();
					}
				},
				new SimpleFlexibleQuestionButtonModel
				{
					AnswerValue = "Button.Confirm",
					OnSelected = delegate
					{
                        RvolutionController.Instance.StartCoroutine(SetCategoryToVideoTypeToggleCoroutine(categoryId));
					}
				}
			};
			// The description template receives four upper-cased translated labels as format
			// arguments {0} to {3}.
			string query = string.Format(LocalizationComponent.TranslateText("CustomCategory.CategoryToVideoTypePopUpDescription"), LocalizationComponent.TranslateText("VideoMenu.Movies").ToUpperInvariant(), LocalizationComponent.TranslateText("VideoMenu.TVShows").ToUpperInvariant(), LocalizationComponent.TranslateText("VideoMenu.CustomVideos").ToUpperInvariant(), LocalizationComponent.TranslateText("Module.Rating").ToUpperInvariant());
			popup.Init(questionButtons, "CustomCategory.CategoryToVideoTypePopUpTitle", query);
			yield return popup.WaitForClose();
		}

		private IEnumerator SetCategoryToVideoTypeToggleCoroutine(Guid categoryId)
		{
			CategoryToVideoTypeToggleResult editResult = new CategoryToVideoTypeToggleResult();
			yield return VelmeLin.CategoryToVideoTypeToggle(categoryId, delegate (CategoryToVideoTypeToggleResult result)
			{
				editResult = result;
			});
			// A null result and any non-Success code are treated alike as failure.
			if(editResult == null || editResult.ErrorCode != ErrorCode.Success)
			{
				NotificatorComponent.Instance.Show("CustomCategory.CategoryToVideoTypeToggleError", NotificationType.Error);
			}
			else
			{
				NotificatorComponent.Instance.Show("CustomCategory.CategoryToVideoTypeToggleComplete", NotificationType.Information);
				// Menus are reloaded only on success, and this coroutine waits for the reload.
				yield return MenuManagerComponent.Instance.ReloadActiveMenusCoroutine();
			}
		}

		/// <summary>
		/// Shows a multi-select picker of all categories with the ones already linked to the source
		/// item pre-selected, and on submit sends the full selected set.
		/// </summary>
		private IEnumerator PrepareCategoryPickerComponent(Button source)
		{
			Category[] listCategories = null;
			yield return VelmeLin.GetCategories(delegate (CategoriesResult result)
			{
				listCategories = result.ListOfCategories;
			});
			// Stops silently when the category list could not be fetched.
			if (listCategories == null)
			{
				yield break;
			}
			// Starts empty so that unsupported button types, or a failed lookup, leave nothing
			// pre-selected.
			List<Guid> alreadySelected = new List<Guid>();
			yield return GetAssociatedCategoriesToMedia(source, listCategories, delegate (List<Guid> result)
			{
				alreadySelected = result;
			});
			List<Category> finalList = new List<Category>();
			// Linked categories are listed first, then the rest, each group in the server order:
			// for [A, B, C] with C linked, the picker shows [C, A, B].
			finalList.AddRange(listCategories.Where((Category k) => alreadySelected.Any((Guid z) => z == k.Id)));
			finalList.AddRange(listCategories.Where((Category k) => !alreadySelected.Any((Guid z) => z == k.Id)));
			ImagePickerComponent imagePickerComponent = null;
			yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<ImagePickerComponent>("ContextualViews/PopupWindows/OutlinedImagePickerPopup", delegate (ImagePickerComponent result)
			{
				imagePickerComponent = result;
			});
			if (imagePickerComponent == null)
			{
				yield break;
			}
			// Behaviour is set before Prepare, and pre-activation comes after it, so selections
			// apply to the prepared buttons.
			imagePickerComponent.SetBehaviour(ImagePickerBehaviour.MultipleSelectionMode);
			imagePickerComponent.Prepare(PrepareCategoriesButtons(finalList.ToArray()), "EditMedia.EditCategoryLinksConfirmTitle", "EditMedia.EditCategoryLinksConfirmDisclaimer");
			imagePickerComponent.PreActivateById(alreadySelected);
			imagePickerComponent.Title.text = "EditMedia.EditCategoryLinksTitle";
			imagePickerComponent.OnSubmit.AddListener(delegate
			{
				// Ids are read when the user submits, not when the popup opens.
				RvolutionController.Instance.StartCoroutine(EditCategoryLinksProcess(source.Id, imagePickerComponent.GetIdsSelected()));
			});
			yield return imagePickerComponent.WaitForClose();
		}

		/// <summary>
		/// Maps the button type to the ItemType used for the lookup, fetches the item's linked
		/// categories, and passes back only the Ids that also appear in listCategories.
		/// </summary>
		private IEnumerator GetAssociatedCategoriesToMedia(Button source, Category[] listCategories, Action<List<Guid>> onResult)
		{
			var itemType = ItemType.Button;
			switch (source.Type)
			{
				// Video and VideoFolder buttons share ItemType.VideoFolder; Camera and IPTV share
				// IPTVChannel.
				case ButtonType.Video:
				case ButtonType.VideoFolder:
					itemType = ItemType.VideoFolder;
					break;
				case ButtonType.Application:
					itemType = ItemType.Application;
					break;
				case ButtonType.Cron:
					itemType = ItemType.Cron;
					break;
				case ButtonType.Chat:
				case ButtonType.Youtube:
					itemType = ItemType.Button;
					break;
				case ButtonType.Camera:
				case ButtonType.IPTV:
					itemType = ItemType.IPTVChannel;
					break;
				default:
					// Other button types end here without calling onResult, so the caller keeps
					// its empty list.
					yield break;
			}
			ItemCategoriesResult itemCategories = null;
			yield return VelmeLin.GetAssociatedCategories(source.Id, itemType, delegate (ItemCategoriesResult result)
			{
				itemCategories = result;
			});
			// Only an explicit Failure code or a null result stops here; other codes go on to read
			// AssociatedCategories.
			if (itemCategories == null || itemCategories.ErrorCode == ErrorCode.Failure)
			{
				Debug.LogError("Failed to retrieve associated categories.");
				yield break;
			}
			List<Guid> associatedCategories = new List<Guid>();
			if (itemCategories.AssociatedCategories == null)
			{
				Debug.LogError("Categories not found.");
				yield break;
			}
			// Filters out linked categories missing from the full list: with links [X, Y] and a
			// list holding only Y, the result is [Y].
			foreach (Guid associatedCategoryId in itemCategories.AssociatedCategories.Select((Category k) => k.Id))
			{
				if (listCategories.Any((Category k) => k.Id == associatedCategoryId))
				{
					associatedCategories.Add(associatedCategoryId);
				}
			}
			onResult?.Invoke(associatedCategories);
		}

		/// <summary>
		/// Replaces the item's category links with exactly the submitted Ids; a null list sends
		/// nothing.
		/// </summary>
		private IEnumerator EditCategoryLinksProcess(Guid itemId, List<Guid> categoriesUpdated)
		{
			EditCategoryLinksResult editResult = new EditCategoryLinksResult();
			if (categoriesUpdated == null)
			{
				yield break;
			}
			yield return VelmeLin.SetAssociatedCategories(itemId, categoriesUpdated.ToArray(), delegate (EditCategoryLinksResult result)
			{
				editResult = result;
			});
			if (editResult == null || editResult.ErrorCode != ErrorCode.Success)
			{
				NotificatorComponent.Instance.Show("EditMedia.EditCategoryLinksError", NotificationType.Error);
			}
			else
			{
				NotificatorComponent.Instance.Show("EditMedia.EditCategoryLinksComplete");
				yield return MenuManagerComponent.Instance.ReloadActiveMenusCoroutine();
			}
		}

		private IEnumerator CreateCategoryNameCoroutine()
		{
			SimpleNamer simpleNamerComponent = null;
			// Same single-input popup prefab as the rename flow, configured here with the creation
			// texts.
			yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleNamer>("ContextualViews/PopupWindows/PopupInputFieldSingle", delegate (SimpleNamer result)
			{
				simpleNamerComponent = result;
			});
			if (simpleNamerComponent == null)
			{
				yield break;
			}
			simpleNamerComponent.Title.text = "CustomCategory.NewNameTitle";
			simpleNamerComponent.PlaceHolder.text = "CustomCategory.NewNamePlaceHolder";
			simpleNamerComponent.Input.characterLimit = _maxLengthCategoryTitle;
			simpleNamerComponent.OnSubmit.AddListener(delegate
			{
				// Name is read from the input when the user submits and is handed to the icon step
				// as a captured string.
				RvolutionController.Instance.StartCoroutine(CreateCategoryImageCoroutine(simpleNamerComponent.Input.text));
			});
			yield return simpleNamerComponent.WaitForClose();
		}

		private IEnumerator CreateCategoryImageCoroutine(string previousStepNameCategory)
		{
			ImagePickerComponent imagePickerComponent = null;
			yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<ImagePickerComponent>("ContextualViews/PopupWindows/OutlinedImagePickerPopup", delegate (ImagePickerComponent result)
			{
				imagePickerComponent = result;
			});
			if (imagePickerComponent == null)
			{
				yield break;
			}
			imagePickerComponent.Title.text = "CustomCategory.NewImageTitle";
			// Normal (single) selection mode, so GetImageSelected yields one icon name for the
			// create call.
			imagePickerComponent.Prepare(GetCategoryIcons());
			imagePickerComponent.SetBehaviour(ImagePickerBehaviour.NormalSelectionMode);
			imagePickerComponent.OnSubmit.AddListener(delegate
			{
				RvolutionController.Instance.StartCoroutine(CreateCategoryProcess(previousStepNameCategory, imagePickerComponent.GetImageSelected()));
			});
			yield return imagePickerComponent.WaitForClose();
		}

		private IEnumerator CreateCategoryProcess(string categoryName, string iconName)
		{
			CreateCategoryResult createCategoryResult = null;
			yield return VelmeLin.CreateCustomCategory(categoryName, iconName, delegate (CreateCategoryResult result)
			{
				createCategoryResult = result;
			});
			// A null result shows no notification at all; only a returned result picks between the
			// success and failure messages.
			if (createCategoryResult != null)
			{
				if (createCategoryResult.ErrorCode == ErrorCode.Success)
				{
					NotificatorComponent.Instance.Show("CustomCategory.CreationComplete");
                    // Reload is started as a separate coroutine and not awaited, unlike the flows
                    // that yield ReloadActiveMenusCoroutine.
                    RvolutionController.Instance.StartCoroutine(MenuManagerComponent.Instance.ReloadCurrentMenu());
				}
				else
				{
					NotificatorComponent.Instance.Show("CustomCategory.FailedToCreate", NotificationType.Error);
				}
			}
		}

		private IEnumerator EditCategoryNameCoroutine(Button source)
		{
			// Non-custom categories are refused with an error notification before any popup is
			// created.
			if (source.CategoryType != CategoryType.Custom)
			{
				NotificatorComponent.Instance.Show("Category.CantEditLegacy", NotificationType.Error);
				yield break;
			}
			SimpleNamer simpleNamerComponent = null;
			yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleNamer>("ContextualViews/PopupWindows/PopupInputFieldSingle", delegate (SimpleNamer result)
			{
				simpleNamerComponent = result;
			});
			if (simpleNamerComponent == null)
			{
				yield break;
			}
			// Title is filled with the raw button text, while the input is pre-filled with the
			// translated form of that text.
			simpleNamerComponent.Title.text = string.Format(LocalizationComponent.TranslateText("CustomCategory.EditNameTitle"), source.Text);
			simpleNamerComponent.PlaceHolder.text = "CustomCategory.EditNamePlaceHolder";
			simpleNamerComponent.Input.text = LocalizationComponent.TranslateText(source.Text);
			simpleNamerComponent.Input.characterLimit = _maxLengthCategoryTitle;
			simpleNamerComponent.OnSubmit.AddListener(delegate
			{
				// Passes the category Id, its current icon and the newly typed name on to the icon
				// step.
				RvolutionController.Instance.StartCoroutine(EditCategoryImageCoroutine(source.Id, source.Icon, simpleNamerComponent.Input.text));
			});
			yield return simpleNamerComponent.WaitForClose();
		}

		private IEnumerator EditCategoryImageCoroutine(Guid categoryId, string previousIcon, string previousStepNameCategory)
		{
			ImagePickerComponent imagePickerComponent = null;
			yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<ImagePickerComponent>("ContextualViews/PopupWindows/OutlinedImagePickerPopup", delegate (ImagePickerComponent result)
			{
				imagePickerComponent = result;
			});
			if (imagePickerComponent == null)
			{
				yield break;
			}
			imagePickerComponent.Title.text = string.Format(LocalizationComponent.TranslateText("CustomCategory.EditImageTitle"), previousStepNameCategory);
			// The current icon is pre-activated so an unchanged choice keeps the old icon.
			imagePickerComponent.PreActivateByIconName(previousIcon);
			imagePickerComponent.Prepare(GetCategoryIcons());
			imagePickerComponent.SetBehaviour(ImagePickerBehaviour.NormalSelectionMode);
			imagePickerComponent.OnSubmit.AddListener(delegate
			{
				// Name and icon from both steps are sent together in one edit request.
				RvolutionController.Instance.StartCoroutine(EditCategoryProcess(categoryId, previousStepNameCategory, imagePickerComponent.GetImageSelected()));
			});
			yield return imagePickerComponent.WaitForClose();
		}

		private IEnumerator EditCategoryProcess(Guid categoryId, string categoryName, string iconHash)
		{
			EditCategoryResult editCategoryResult = null;
			// The fourth argument is passed as null; only name and icon are supplied here.
			yield return VelmeLin.EditCustomCategory(categoryId, categoryName, iconHash, null, delegate (EditCategoryResult result)
			{
				editCategoryResult = result;
			});
			if (editCategoryResult != null)
			{
				if (editCategoryResult.ErrorCode == ErrorCode.Success)
				{
					NotificatorComponent.Instance.Show("CustomCategory.EditComplete");
                    // Current menu is reloaded in the background after a successful edit.
                    RvolutionController.Instance.StartCoroutine(MenuManagerComponent.Instance.ReloadCurrentMenu());
				}
				else
				{
					NotificatorComponent.Instance.Show("CustomCategory.FailedToEdit", NotificationType.Error);
				}
			}
		}

		/// <summary>
		/// Ends right after wiring OnYes; the delete only runs if the user confirms.
		/// </summary>
		private IEnumerator DeleteCategoryCoroutine(Guid categoryId)
		{
			SimpleConfirmPopup deleteCategoryPopup = null;
			yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleConfirmPopup>("ContextualViews/PopupWindows/OutlinedSimpleConfirmBox", delegate (SimpleConfirmPopup result)
			{
				deleteCategoryPopup = result;
			});
			if (deleteCategoryPopup == null)
			{
				yield break;
			}
			deleteCategoryPopup.Init("Category.DeleteTitle", "Category.DeleteDisclaimer");
			deleteCategoryPopup.OnYes = delegate
			{
				RvolutionController.Instance.StartCoroutine(DeleteCategoryProcess(categoryId));
			};
		}

		/// <summary>
		/// Sends the delete and, on success, waits for all active menus to reload.
		/// </summary>
		private IEnumerator DeleteCategoryProcess(Guid categoryId)
		{
			DeleteCategoryResult deleteCategoryResult = null;
			yield return VelmeLin.DeleteCategory(categoryId, delegate (DeleteCategoryResult result)
			{
				deleteCategoryResult = result;
			});
			if (deleteCategoryResult.ErrorCode == ErrorCode.Success)
			{
				NotificatorComponent.Instance.Show("Category.SuccessfullyDeleted");
				yield return MenuManagerComponent.Instance.ReloadActiveMenusCoroutine();
			}
			else
			{
				NotificatorComponent.Instance.Show("Category.FailedToDelete", NotificationType.Error);
			}
		}

		/// <summary>
		/// The reload below runs after the mover popup closes, whatever happened inside it.
		/// </summary>
		private IEnumerator MoveCategoryCoroutine(Button categorySource)
		{
			CategoryMoverComponent categorMover = null;
			yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<CategoryMoverComponent>("ContextualViews/PopupWindows/CategoryMover", delegate (CategoryMoverComponent result)
			{
				categorMover = result;
			});
			if (categorMover == null)
			{
				yield break;
			}
			categorMover.SetSource(categorySource);
			yield return categorMover.WaitForClose();
            RvolutionController.Instance.StartCoroutine(MenuManagerComponent.Instance.ReloadCurrentMenu());
		}

		/// <summary>
		/// Same confirm pattern as delete: the reset request starts only from OnYes.
		/// </summary>
		private IEnumerator ResetCategoriesCoroutine()
		{
			SimpleConfirmPopup resetCategoriesPopup = null;
			yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleConfirmPopup>("ContextualViews/PopupWindows/OutlinedSimpleConfirmBox", delegate (SimpleConfirmPopup result)
			{
				resetCategoriesPopup = result;
			});
			if (resetCategoriesPopup == null)
			{
				yield break;
			}
			resetCategoriesPopup.Init("Category.ResetTitle", "Category.ResetDisclaimer");
			resetCategoriesPopup.OnYes = delegate
			{
				RvolutionController.Instance.StartCoroutine(ResetCategoriesProcess());
			};
		}

		/// <summary>
		/// Reports the outcome of the reset request, reloading the current menu in the background
		/// on success.
		/// </summary>
		private IEnumerator ResetCategoriesProcess()
		{
			ResetCategoryResult resetCategoriesResult = null;
			yield return VelmeLin.ResetCategories(delegate (ResetCategoryResult result)
			{
				resetCategoriesResult = result;
			});
			if (resetCategoriesResult.ErrorCode == ErrorCode.Success)
			{
				NotificatorComponent.Instance.Show("Category.ResetDone");
                RvolutionController.Instance.StartCoroutine(MenuManagerComponent.Instance.ReloadCurrentMenu());
			}
			else
			{
				NotificatorComponent.Instance.Show("Category.FailedToReset", NotificationType.Error);
			}
		}
	}
}
