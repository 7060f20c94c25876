/*
 * Scroll list element that shows one notification: its translated message, a repeat count badge,
 * its creation time, and a color and icon chosen by its type. The scroll list hands it a model
 * through Refresh, which stores it and redraws with AssignDetails, and selection events switch
 * between the focused and unfocused looks. A click opens a popup with the full message and one
 * return button, and cancelling that popup gives focus back to this element's view.
 */
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Models.Popups;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Business;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Assets.Scripts.Components
{
    public class NotificationDetailsComponent : AbstractScrollListElementComponent<NotificationEntity, NotificationsCenterComponent>, ISelectHandler, IDeselectHandler
    {
        public Color FocusedColor;
        public Color UnfocusedColor;
        public Image Back;
        public Text Message;
        public Text DoublonCount;
        public Image DoublonBack;
        public Text CreationTime;
        public Image Icon;
        public Image ColorIndicator;
        public GameObject Border;
        /// <summary>
        /// Starts as a no-op so it can be invoked before Refresh, which points it at the center's
        /// UpdateNotifications.
        /// </summary>
        public System.Action OnRemove = () => { };

        public Sprite InfoIcon;
        public Sprite WarningIcon;
        public Sprite ErrorIcon;
        public Sprite DoublonSingleInt;
        public Sprite DoublonDoubleInt;
        public Sprite DoublonTripleInt;
        public NotificationEntity AssociatedNotification;

        public void AssignDetails()
        {
            Message.text = LocalizationComponent.TranslateText(AssociatedNotification.Message);
            // The badge shows only for counts above 1, with a sprite sized to the number of
            // digits: 5 uses the single sprite, 42 the double, and 150 shows "99+" with the
            // triple.
            if (AssociatedNotification.Count > 1)
            {
                DoublonBack.enabled = true;
                if (AssociatedNotification.Count > 9)
                {
                    if (AssociatedNotification.Count > 99)
                    {
                        DoublonCount.text = "99+";
                        DoublonBack.sprite = DoublonTripleInt;
                    }
                    else
                    {
                        DoublonCount.text = AssociatedNotification.Count.ToString();
                        DoublonBack.sprite = DoublonDoubleInt;
                    }
                }
                else
                {
                    DoublonCount.text = AssociatedNotification.Count.ToString();
                    DoublonBack.sprite = DoublonSingleInt;
                }
            }
            else
            {
                DoublonBack.enabled = false;
                DoublonCount.text = "";
            }
            // Invariant culture gives the same time format whatever the device language.
            CreationTime.text = AssociatedNotification.CreationTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // Each type gets its own indicator color and icon, and any unlisted type falls through
            // default to the Information look.
            switch (AssociatedNotification.Type)
            {
                case NotificationType.Information:
                default:
                    ColorIndicator.color = new Color((float)29 / 255, (float)167 / 255, (float)39 / 255);
                    Icon.sprite = InfoIcon;
                    break;
                case NotificationType.Warning:
                    ColorIndicator.color = new Color(0.13f, (float)99 / 255, (float)173 / 255);
                    Icon.sprite = WarningIcon;
                    break;
                case NotificationType.Error:
                    ColorIndicator.color = new Color((float)195 / 255, (float)45 / 255, (float)11 / 255);
                    Icon.sprite = ErrorIcon;
                    break;
            }
        }

        public void ClickNotification()
        {
            StartCoroutine(ShowDetails());
        }

        private IEnumerator ShowDetails()
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            // The popup is created asynchronously and handed back through the callback; if none
            // arrives, nothing is shown.
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup", result => { confirmPop = result; });
            if (confirmPop == null)
            {
                yield break;
            }
            var answer = new List<SimpleFlexibleQuestionButtonModel>
            {
                new SimpleFlexibleQuestionButtonModel()
                {
                    DefaultSelected = true, AnswerValue = ("Button.Return")
                }
            };

            // The title goes in as a key while the message is translated here. The return button
            // closes the popup through DestroyThis.
            confirmPop.Init(answer.ToArray(), "NotificationsDetails.Title", LocalizationComponent.TranslateText(this.AssociatedNotification.Message), confirmPop.DestroyThis);
            var viewComponent = confirmPop.GetComponent<ViewComponent>();
            // Only a cancel on the popup's view restores focus to this element.
            viewComponent.OnCancel.AddListener(FocusBack);
        }

        private void FocusBack()
        {
            // Refocuses the ViewComponent on this element's own GameObject.
            base.gameObject.GetComponent<ViewComponent>().FocusIn();
        }

        public override void Refresh()
        {
            // Called by the scroll list when this element receives a model. Model is copied before
            // AssignDetails reads it.
            OnRemove = ScrollListParent.DataContext.UpdateNotifications;
            AssociatedNotification = Model;
            AssignDetails();
        }

        public override void Unfocused()
        {
            Border.SetActive(false);
            Back.color = UnfocusedColor;
        }

        public override void Focused()
        {
            Border.SetActive(true);
            Back.color = FocusedColor;
        }

        /// <summary>
        /// EventSystem selection drives the same look as the scroll list's own focus calls.
        /// </summary>
        public void OnDeselect(BaseEventData eventData)
        {
            Unfocused();
        }

        public void OnSelect(BaseEventData eventData)
        {
            Focused();
        }
    }
}
