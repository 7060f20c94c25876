/*
 * Presents a menu's buttons as a multi-selection scroll list and applies one bulk action to the
 * selected items when the menu is left. Initialisation links the sort bar's go-to-index event to
 * the list, and each refresh rebuilds the list models from the current ordering. A public loader
 * fills a detail panel with an item's runtime, rating, seen state and poster. Before fade-out, if
 * anything is selected, a yes/no popup asks for confirmation. Yes starts Save on the controller,
 * which calls the server operation chosen by MultipleSelectionContext, waits for the task list and
 * reloads the active menus.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Components.UI;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Components.TaskList;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Models.Popups;
using Button = Rvolution.Api.Common.Button;

namespace Assets.Scripts.Components.Menu
{
	public class MultipleSelectionMenuComponent : BaseMenuComponent
	{
		[SerializeField]
		private Image _selectedItemImage;

		[SerializeField]
		private Text _selectedItemRuntimeText;

		[SerializeField]
		private Text _selectedItemRatingText;

		[SerializeField]
		private GameObject _selectedItemStateUnseen;

		[SerializeField]
		private GameObject _selectedItemStateOngoing;

		[SerializeField]
		private GameObject _selectedItemStateSeen;

		[SerializeField]
		private GameObject _multiSelectionElementPrefab;

		public ScrollListMultipleSelection ScrollList;

		public override bool CanOrderButtons
		{
			get
			{
				return true;
			}
		}

		public override bool CanFilterButtons
		{
			get
			{
				return false;
			}
		}

		public override bool IsSortBarAllowed()
		{
			return true;
		}
		public override Button GetCurrentlySelectedButton()
		{
			// Returns null when no item is selected, through the null-conditional access.
			return ScrollList.SelectedItem?.Model.Button;
		}

		protected override IEnumerator OnRefreshSortBar()
		{
			yield return SortBarComponent.Refresh();
		}

		public void LoadSelectedItemModel(Button source)
		{
			// Every panel field is reset first, so values from the previous item never remain.
			_selectedItemRuntimeText.text = string.Empty;
			if (source.Duration.HasValue)
			{
				TimeSpan runtime = TimeSpan.FromSeconds(source.Duration.Value);
				// Hours include whole days and minutes are padded to two digits. For example, 5400
				// seconds shows 1:30 and 90000 seconds shows 25:00.
				_selectedItemRuntimeText.text = string.Format("{0}:{1:D2}", runtime.Hours + runtime.Days * 24, runtime.Minutes);
			}
			_selectedItemRatingText.text = source.Rating100.HasValue ? ConvertRating(source.Rating100) : string.Empty;

			// All three markers are hidden first, so a SeenState outside these cases leaves none
			// visible.
			_selectedItemStateUnseen.SetActive(false);
			_selectedItemStateOngoing.SetActive(false);
			_selectedItemStateSeen.SetActive(false);
			switch (source.SeenState)
			{
				case SeenState.Seen:
					_selectedItemStateSeen.SetActive(true);
					break;
				case SeenState.Ongoing:
					_selectedItemStateOngoing.SetActive(true);
					break;
				case SeenState.NotSeen:
					_selectedItemStateUnseen.SetActive(true);
					break;
			}

			// The earlier poster load is stopped so a slow earlier request cannot put the previous
			// item's poster on the newer item. The image stays hidden until the new sprite
			// arrives.
			if (_loadPosterCoroutine != null)
				StopCoroutine(_loadPosterCoroutine);
			_selectedItemImage.enabled = false;
			_loadPosterCoroutine = StartCoroutine(LoadSelectedItemPosterCoroutine(source));
		}

		Coroutine _loadPosterCoroutine;
		public IEnumerator LoadSelectedItemPosterCoroutine(Button source)
		{
			// Without an icon, or when the sprite result is null, the image stays disabled.
			if (source.Icon != null)
				yield return RvolutionBusiness.Instance.GetSprite(source.Icon, Business.Pictures.PictureTypeEnum.Poster, 200, 370, result =>
				{
					if (result != null)
					{

						_selectedItemImage.sprite = result;
						_selectedItemImage.enabled = true;
					}
				}, false);
		}


		public string ConvertRating(int? rating100)
		{
			// Divides the 0–100 rating by 10 and rounds it to one decimal. The comma replacement
			// covers cultures that use a decimal comma. For example, 85 gives 8.5, and 80 gives
			// "8", which becomes 8.0 below.
			string rating = Math.Round(Convert.ToDouble(rating100) / 10, 1).ToString().Replace(",", ".");
			return rating.Contains(".") ? rating : rating + ".0";
		}

		/// <summary>
		/// Selects the operation Save performs. A value outside the handled cases leaves the result
		/// null, which is reported as a failure.
		/// </summary>
		public MenuTypeMultipleSelection MultipleSelectionContext;

		/// <summary>
		/// Empty override: calls to SetActive have no effect on this menu.
		/// </summary>
		public override void SetActive(bool value)
		{

		}

		protected override Selectable GetEntranceSelectable()
		{
			return null;
		}

		protected override StageComponent[] GetMenuStages()
		{
			return new StageComponent[]
			{
			};
		}

		protected override IEnumerator InitMenuCoroutine()
		{
			SortBarComponent.OnGoToIndex += GoToIndex;
			ScrollList.Init(_multiSelectionElementPrefab, this);
			// Navigating right from the list leads into the sort bar's entrance trigger.
			ScrollList.ChangeEntranceTriggerNavigation(NavDirection.RIGHT,SortBarComponent.ScrollSortBar.EntranceListTrigger.GetComponent<Selectable>());
			yield break;
		}

		private void GoToIndex(int index)
		{
			// Driven by the OnGoToIndex subscription made in InitMenuCoroutine.
			ScrollList.SelectElementAtIndex(index, true, false);
		}

		private void ComputePaddingAndSpacing()
		{
			GridElement parent = ScrollList.GetComponent<GridElement>();
			// Padding and spacing both equal a quarter of the parent's calculated width divided by
			// its relative width. For example, a width of 800 with a relative size of 0.5 gives
			// 400 pixels.
			ScrollList.PaddingInPixel.left = ScrollList.PaddingInPixel.right = (int)((1f / 4) * parent.GetCalculatedSize().x / parent.RelativeSize.x);
			ScrollList.SpacingInPixel = (int)((1f / 4) * parent.GetCalculatedSize().x / parent.RelativeSize.x);
		}

		protected override IEnumerator OnFadeInCoroutine()
		{
			yield break;
		}

		protected override IEnumerator OnActionBeforeFadeOutCoroutine()
		{
			// With nothing selected, the menu closes without a prompt and nothing is saved.
			if (!ScrollList.GetModels().Any(k => k.IsSelected))
				yield break;

			SimpleFlexibleQuestionPopupComponent popup = null;
			yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup",
											k => popup = k);
			// If the popup cannot be created, the menu closes without saving.
			if (popup == null)
				yield break;

			SimpleFlexibleQuestionButtonModel[] buttons = new[]
			{
				new SimpleFlexibleQuestionButtonModel
				{
					DefaultSelected = true,
					AnswerValue = "Button.Yes",
					OnSelected = () =>
					{
						popup.DestroyThis();
						// Save runs on the controller instead of this component, so it is not tied
						// to this menu's lifetime once the menu fades out.
						RvolutionController.Instance.StartCoroutine(Save());
					}
				},
				new SimpleFlexibleQuestionButtonModel
				{
					AnswerValue = "Button.No",
					OnSelected = () =>
					{
						popup.DestroyThis();
					}
				}
			};

			popup.Init(buttons, "MultipleSelection.ValidationOnExitTitle", "MultipleSelection.ValidationOnExitDisclaimer", null);

			// Fade-out waits here until the popup closes, whichever answer was chosen.
			yield return popup.WaitForClose();
		}

		IEnumerator Save()
		{
			IResult result = null;
			// Child-related actions need parental control. If it is not configured, the user is
			// asked to register a code, and if it is still not configured the save stops without
			// any notification.
			if (MultipleSelectionContext == MenuTypeMultipleSelection.AddForChildren || MultipleSelectionContext == MenuTypeMultipleSelection.RemoveForChildren)
			{
				if (!RvolutionBusiness.Instance.IsParentalControlConfigured)
				{
					yield return RvolutionController.Instance.RegisterParentalCodeCoroutine();
				}
				if (!RvolutionBusiness.Instance.IsParentalControlConfigured)
					yield break;
			}

			switch (MultipleSelectionContext)
			{
				case MenuTypeMultipleSelection.AddInCategory:
					yield return VelmeLin.AddToCategory(MenuModel.Id, GetSelectedButtonIds(), r => result = r);
					break;
				case MenuTypeMultipleSelection.RemovInCategory:
					yield return VelmeLin.RemoveFromCategory(MenuModel.Id, GetSelectedButtonIds(), r => result = r);
					break;
				case MenuTypeMultipleSelection.AddInGroup:
					yield return VelmeLin.AddToGroup(MenuModel.Id, GetSelectedButtonIds(), r => result = r);
					break;
				case MenuTypeMultipleSelection.RemoveInGroup:
					yield return VelmeLin.RemoveFromGroup(MenuModel.Id, GetSelectedButtonIds(), r => result = r);
					break;
				case MenuTypeMultipleSelection.AddForChildren:
					yield return VelmeLin.AddForChildren(GetSelectedButtonIds(), r => result = r);
					break;
				case MenuTypeMultipleSelection.RemoveForChildren:
					yield return VelmeLin.RemoveForChildren(GetSelectedButtonIds(), r => result = r);
					break;
				case MenuTypeMultipleSelection.AddUnseen:
					yield return VelmeLin.SetStateAsUnseen(GetSelectedButtonIds(), r => result = r);
					break;
				case MenuTypeMultipleSelection.AddSeen:
					yield return VelmeLin.SetStateAsSeen(GetSelectedButtonIds(), r => result = r);
					break;
			}

			// A null result covers both a failed call and a context with no matching case.
			if (result == null || result.ErrorCode != ErrorCode.Success)
				NotificatorComponent.Instance.Show("MultipleSelection.Failed", NotificationType.Error);
			else
			{
				TaskNotificatorComponent taskNotificator = null;
				yield return RvolutionController.Instance.ShowTaskListCoroutine(RvolutionBusiness.Instance.Collection,
							component => { taskNotificator = component; });

				// The task list is made modal and can close only once the required task is over.
				// Active menus then reload to show the changes.
				taskNotificator.IsModal = true;
				taskNotificator.CheckDestroyModal = TaskNotificatorComponent.IsRequiredTaskOver;

				yield return new WaitUntil(() => taskNotificator.IsClosed());

				yield return MenuManagerComponent.Instance.ReloadActiveMenusCoroutine();
			}
		}

		private Guid[] GetSelectedButtonIds()
		{
			// Ids of the selected models, in list order.
			var selected = ScrollList.GetModels().Where(k => k.IsSelected).Select(k => k.Button.Id);
			return selected == null ? null : selected.ToArray();
		}

		protected override IEnumerator OnFadeOutCoroutine()
		{
			yield break;
		}

		protected override IEnumerator OnMenuRequestFromServer()
		{
			yield break;
		}

		protected override IEnumerator OnRefreshButtonCoroutine(Button btn)
		{
			yield break;
		}

		protected override IEnumerator OnRefreshMenuCoroutine()
		{
			yield return SortBarComponent.Refresh();
			// The sort bar is refreshed first, then the list is replaced with one model per button
			// in the current ordering.
			ScrollList.Replace(CurrentOrdering.Select(k => new MultipleSelectionElementModel { Button = k }).ToArray());
		}

		void OnDestroy()
		{
			// Removes the handler added in InitMenuCoroutine.
			SortBarComponent.OnGoToIndex -= GoToIndex;
		}

        public override bool SimulateClickOnButton(System.Guid buttonId)
        {
			// Reports success without selecting or clicking anything.
			return true;
        }
    }
}
