/*
 * Shows one short text notification at a time in a container and keeps a per-collection history of
 * notifications. Show builds an entity whose display time in seconds is the numeric value of its
 * type, and LaunchDisplayCoroutine stops any running display before starting the new one, so a
 * newer message replaces the current one at once. ShowNotificationFromServer turns a server
 * notification into a localized, formatted message. The static AddNotification and
 * ClearAllNotifications edit the list held by the current collection's date entry in the
 * configuration.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using JsonFx.Json;
using Rvolution.Api.Common;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Helpers
{
    public class NotificatorComponent : MonoBehaviour
    {
        [SerializeField] private GameObject _container;
        
        private Text _message;
        private NotificationEntity _lastNotification;
        private Coroutine _displayCoroutine;
        /// <summary>
        /// Set in Awake, so it refers to the most recently awakened component.
        /// </summary>
        public static NotificatorComponent Instance { get; private set; }

        /// <summary>
        /// In Silent mode Show returns without displaying anything.
        /// </summary>
        public NotificatorMode Mode { get; set; }

        private void Awake()
        {
            Instance = this;
            this._message = GetComponentInChildren<Text>();

            // The container stays hidden until the first notification is shown.
            this._container.SetActive(false);
        }

        private void LaunchDisplayCoroutine(NotificationEntity notification)
        {
            // Stopping the previous display leaves the container visible; the new coroutine
            // rewrites the text and its own timer hides it.
            if (_displayCoroutine != null)
            {
                StopCoroutine(_displayCoroutine);
            }

            this._displayCoroutine = StartCoroutine(DisplayNotification(notification));
        }

        IEnumerator DisplayNotification(NotificationEntity notification)
        {
            this._message.text = LocalizationComponent.TranslateText(notification.Message);
            this._container.SetActive(true);

            // WaitForSeconds uses scaled time, so hiding waits on the game's time scale.
            yield return new WaitForSeconds(notification.Duration);

            this._container.SetActive(false);
            this._lastNotification = null;
        }

        public void Show(string message, NotificationType type = NotificationType.Information)
        {
            if (Mode == NotificatorMode.Silent)
                return;

            NotificationEntity notification = new NotificationEntity
            {
                CreationTime = DateTime.Now,
                Message = message,
                Type = type,
                Duration = (int)type
            };
            
            this.LaunchDisplayCoroutine(notification);
        }
        
        public void ShowNotificationFromServer(Notification notification)
        {
            NotificationType type = NotificationType.Information;

            // Only the colour "red", in any case, maps to Error; every other value stays
            // Information.
            if (notification.Color != null && notification.Color.ToLowerInvariant() == "red")
            {
                type = NotificationType.Error;
            }

            object[] traits = new object[] { };
            if (notification.Params != null)
            {
                // Params holds a JSON string array, e.g. ["3"], whose items fill the {0}, {1}
                // placeholders of the translated text.
                traits = JsonReader.Deserialize<string[]>(notification.Params).Select(k => (object)k).ToArray();
            }

            // The translation key is built from the server's Vid, so Vid 12 gives
            // "Notifications.12".
            var message = LocalizationComponent.TranslateText("Notifications." + notification.Vid);
            this.Show(string.Format(message, traits), type);
        }

        /// <summary>
        /// Does nothing when no collection is selected. A notification whose Message matches an
        /// existing entry only increments that entry's Count; the list is then cut to its first 20
        /// entries, so once it is full a new distinct message is dropped.
        /// </summary>
        public static void AddNotification(NotificationEntity notification)
        {
            if (RvolutionBusiness.Instance.Collection == null)
                return;

            var collectionDate = RvolutionBusiness.Instance.Configuration.GetCollectionDate(RvolutionBusiness.Instance.Collection);
            if (collectionDate.Notifications == null)
            {
                collectionDate.Notifications = new System.Collections.Generic.List<NotificationEntity>();
            }

            var existingNotification = collectionDate.Notifications.FirstOrDefault(k => k.Message == notification.Message);
            if (existingNotification != null)
            {
                existingNotification.Count++;
            }
            else
            {
                collectionDate.Notifications.Add(notification);
            }

            collectionDate.Notifications = collectionDate.Notifications.Take(20).ToList();
        }

        /// <summary>
        /// Empties the current collection's list in place; a list that was never created stays
        /// null.
        /// </summary>
        public static void ClearAllNotifications()
        {
            var collectionDate = RvolutionBusiness.Instance.Configuration.GetCollectionDate(RvolutionBusiness.Instance.Collection);
            if (collectionDate.Notifications == null)
            {
                return;
            }

            collectionDate.Notifications.Clear();
        }
    }
}
