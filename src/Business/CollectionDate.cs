/*
 * Plain data holder for a collection's id, two long timestamps, migration version, subtitle
 * language and notifications, with no logic of its own.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Business
{
    /// <summary>
    /// Class in charge of collection date.
    /// </summary>
    public class CollectionDate
    {
        public long Date { get; set; }
        public long DateLastUpdateMediaScasErrorCount { get; set; }
        public string CollectionId { get; set; }
        public int MigrationVersion { get; set; }
        public string SubtitleLanguage { get; set; }
        /// <summary>
        /// Null until a list is assigned, since no initializer or constructor creates one.
        /// </summary>
        public List<NotificationEntity> Notifications { get; set; }
    }
}
