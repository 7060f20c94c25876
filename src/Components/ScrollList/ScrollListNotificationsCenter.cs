/*
 * A scroll list that binds NotificationEntity models to a NotificationsCenterComponent, with all
 * its behaviour inherited from ScrollListComponent.
 */
using Assets.Scripts.Business;
using UnityEngine;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListNotificationsCenter : ScrollListComponent<NotificationEntity, NotificationsCenterComponent>
    {
    }
}
