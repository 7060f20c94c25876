/*
 * Drives the notifications center view: a row of filter tabs, a scroll list of stored
 * notifications and a button that removes them all. Start makes this view active with the remove
 * button focused, then, after the frame ends, prepares the tabs, selects the first and fills the
 * list. The arrow handlers, tab clicks and the filter all share the current tab index. Every tab
 * change rebuilds the list from the current collection's configuration. OnDestroy unsubscribes
 * from input and lets WaitForClose finish.
 */
using System;
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class NotificationsCenterComponent : MonoBehaviour
    {
        public GameObject NotificationsCenterElementPrefab;
        public ScrollListNotificationsCenter NotificationsCenterContainer;
        public Button RemoveNotifs;
        public List<NotificationsCenterTabComponent> Tabs;
        public Selectable EntranceListTrigger;

        public GameObject ExitButton;

        /// <summary>
        /// OnDestroy sets this, and WaitForClose polls it.
        /// </summary>
        private bool _isDisposed = false;
        private IEnumerator Start()
        {
            this._isDisposed = false;
            this._indexTab = 0;
            // Focus starts on the remove button, which also stops UpdateNotifications from moving
            // focus into the list on the first fill.
            NavigationController.Instance.SetCurentlyActive(this.GetComponent<ViewComponent>(),this.RemoveNotifs.gameObject);
            yield return new WaitForEndOfFrame();
            this.PrepareTabs();
            this.UpdateTabSelection();
            // Subscribed only after the tabs are prepared, because the handlers index into them;
            // OnDestroy removes both subscriptions.
            InputsController.OnLeft += this.OnLeftPerformed;
            InputsController.OnRight += this.OnRightPerformed;
        }

        private void OnRightPerformed()
        {
            // The static arrow events also arrive while another view is active, so input is
            // ignored unless this view is the current one.
            if (NavigationController.Instance.CurrentActiveView != this.GetComponent<ViewComponent>() ) return;
            // The index stays within 0 to Tabs.Count - 1, so pressing right on the last tab does
            // nothing.
            if (this._indexTab < (this.Tabs.Count - 1))
            {
                this._indexTab++;
                this.UpdateTabSelection();
            }
        }

        private void OnLeftPerformed()
        {
            if (NavigationController.Instance.CurrentActiveView != this.GetComponent<ViewComponent>() ) return;
            if (this._indexTab > 0)
            {
                this._indexTab--;
                this.UpdateTabSelection();
            }
        }

        private void PrepareTabs()
        {
            var i = 0;
            foreach (var tabComponent in Tabs)
            {
                tabComponent.NotificationsCenterParent = this;
                // Each tab learns its position so a click on it can call TabSelect with the
                // matching index.
                tabComponent.Prepare(i);
                i++;
            }
        }

        public void TabSelect(int index)
        {
            // Selecting the tab that is already current skips the rebuild.
            if (this._indexTab != index)
            {
                this._indexTab = index;
                this.UpdateTabSelection();
            }
        }

        private void UpdateTabSelection()
        {

            for (int i = 0; i < this.Tabs.Count; i++)
            {
                if (i == this._indexTab)
                {
                    this.Tabs[i].Select();
                }
                else
                {
                    this.Tabs[i].Deselect();
                }
            }

            this.UpdateNotifications();
        }

        public void UpdateNotifications()
        {
            // The container is re-initialized on every call, before the new items are added.
            this.NotificationsCenterContainer.Init(this.NotificationsCenterElementPrefab, this);

            List<NotificationEntity> listRemain = new List<NotificationEntity>();
            // Notifications are read from the configuration entry for the current collection and
            // listed newest first.
            var collectionDate = RvolutionBusiness.Instance.Configuration.GetCollectionDate(RvolutionBusiness.Instance.Collection);
            if (collectionDate.Notifications != null && collectionDate.Notifications.Count > 0)
            {
                foreach (NotificationEntity notif in collectionDate.Notifications.OrderByDescending(k => k.CreationTime).ToList())
                {
                    if (CheckFilter(notif))
                    {
                        listRemain.Add(notif);
                    }
                }
            }
            // With no matching notifications, the list entrance is disabled and focus goes to the
            // remove button.
            this.EntranceListTrigger.enabled = listRemain.Any();
            if (listRemain.Any())
            {
                this.NotificationsCenterContainer.Add(listRemain.ToArray());
                // Focus moves into the list only when the remove button is not selected, so a
                // refresh started from that button leaves focus on it.
                if (EventSystem.current.currentSelectedGameObject != this.RemoveNotifs.gameObject)
                {
                    this.NotificationsCenterContainer.OnEntrance();
                }
            }
            else
            {
                NavigationController.Instance.SetCurentlyActive(this.GetComponent<ViewComponent>(),this.RemoveNotifs.gameObject);

            }
        }

        /// <summary>
        /// The All filter shows every notification. Each other filter keeps only its matching type.
        /// </summary>
        private bool CheckFilter(NotificationEntity notif)
        {
            // Reads the tab at _indexTab, which must exist in Tabs.
            if (this.Tabs[this._indexTab].TabFilter == TabFilterType.All)
            {
                return true;
            }

            if (this.Tabs[this._indexTab].TabFilter == TabFilterType.Info && notif.Type == NotificationType.Information)
            {
                return true;
            }

            if (this.Tabs[this._indexTab].TabFilter == TabFilterType.Warning && notif.Type == NotificationType.Warning)
            {
                return true;
            }

            if (this.Tabs[this._indexTab].TabFilter == TabFilterType.Error && notif.Type == NotificationType.Error)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears the notifications through NotificatorComponent, saves the configuration so the
        /// removal persists, then redraws the list.
        /// </summary>
        public void RemoveAllNotifications()
        {
            NotificatorComponent.ClearAllNotifications();
            RvolutionBusiness.Instance.SaveConfiguration();
            this.UpdateNotifications();
        }

        private void OnDestroy()
        {
            InputsController.OnLeft -= this.OnLeftPerformed;
            InputsController.OnRight -= this.OnRightPerformed;
            this._isDisposed = true;
        }

        /// <summary>
        /// Coroutine that other code can yield on to wait until this view is destroyed; it checks
        /// once per frame.
        /// </summary>
        public IEnumerator WaitForClose()
        {
            while (!this._isDisposed)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Zero-based index into Tabs of the selected tab.
        /// </summary>
        private int _indexTab;
    }
}
