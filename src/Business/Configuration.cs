/*
 * Holds the application's settings as plain read-write properties, plus helpers that manage the
 * keyed collections among them. Collection properties may be null until first used. OverscanConfig
 * and KnowedUsers are created in their getters. DoneSequences, CustomRemoteCommands,
 * SubtitleLanguagesComparer, CollectionDates and Favorites are created by the helper methods that
 * touch them. Credentials is created only by AddCredentials, so GetCredential and
 * UpdateCredentials treat a null map as nothing stored. UpdateSequenceState is the only member
 * here that calls SaveConfiguration.
 */
namespace Assets.Scripts.Business
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Rvolution.Api.Common;

    using UdpMessage = Rvolution.Api.Common.UdpMessage;

    public class Configuration
    {
        public bool AutoUseFourCC { get; set; } 
        public string Email { get; set; }

        public string AuthKey { get; set; }

        // No use of IpAddress type because Xml serialize doesn't support IpAddress properties
        public string Ip { get; set; }

        public int Port { get; set; }

        public UdpMessage.ServerRuntimeType ServerRuntimeType { get; set; }

        public Guid DeviceId { get; set; }

        public bool ForceSelectServer { get; set; }

        public string LastCollectionUsedAlias { get; set; }

        public string ServerName { get; set; }

        /// <summary>
        /// Backing field for OverscanConfig. The getter replaces null with a new default instance,
        /// so assigning null only makes the next read create a fresh one.
        /// </summary>
        private Components.OverscanConfig _overscanConfig;
        public Components.OverscanConfig OverscanConfig
        {
            get
            {
                if (_overscanConfig == null)
                {
                    _overscanConfig = new Components.OverscanConfig();
                }

                return _overscanConfig;
            }
            set { _overscanConfig = value; }
        }

        /// <summary>
        /// As with _overscanConfig, a null value is replaced on the next read by a new empty
        /// dictionary, so readers of KnowedUsers never get null.
        /// </summary>
        private Dictionary<string, string> _knowedUsers;
        public Dictionary<string, string> KnowedUsers
        {
            get
            {
                if (_knowedUsers == null)
                {
                    _knowedUsers = new Dictionary<string, string>();
                }

                return _knowedUsers;
            }
            set { _knowedUsers = value; }
        }

        /// <summary>
        /// Maps a sequence key to its done flag; IsSequenceDone counts a missing key as not done.
        /// </summary>
        public Dictionary<string, bool> DoneSequences { get; set; }

        public HashSet<string> Favorites { get; set; }

        public Dictionary<string, Credential> Credentials { get; set; }

        /// <summary>
        /// Entries keyed by collection id, filled lazily by GetCollectionDate and dropped all at
        /// once by ResetOfflineCache.
        /// </summary>
        public Dictionary<string, CollectionDate> CollectionDates { get; set; }

        public string PutInCache { get; set; }

        public string CacheCollection { get; set; }

        public bool IsOffline { get; set; }

        public string CacheAuthKey { get; set; }

        public string LastCultureUsed { get; set; }

        public string LastCollectionUsed { get; set; }

        public string ThemeVariation { get; set; }

        public Dictionary<string, string> SubtitleLanguagesComparer { get; set; }

        public RvolutionBehaviourModeEnum RvolutionBehaviourMode { get; set; }

        public string IgnoreVersion { get; set; }

        public VersionChannel VersionChannel { get; set; }

        public int LastGlobalAlertIndex { get; set; }

        public Dictionary<string, string> CustomRemoteCommands { get; set; }

        public DateTime LastCheckBetaFeedbackMonitor { get; set; }

        public string LastVersionBetaFeedbackMonitor { get; set; }

        public bool BetaFeedbackMonitorEnabled { get; internal set; }

        /// <summary>
        /// Returns the stored command for key, or null when the key is absent, creating the empty
        /// map first if needed. A null key makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public string GetCustomRemoteCommands(string key)
        {
            if (CustomRemoteCommands == null)
            {
                CustomRemoteCommands = new Dictionary<string, string>();
            }

            string value;
            CustomRemoteCommands.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// Adds or overwrites the entry for key. Add throws on a duplicate key, so an existing key
        /// goes through the indexer instead.
        /// </summary>
        public void SetCustomRemoteCommands(string key, string value)
        {
            if (CustomRemoteCommands == null)
            {
                CustomRemoteCommands = new Dictionary<string, string>();
            }

            if (!CustomRemoteCommands.ContainsKey(key))
            {
                CustomRemoteCommands.Add(key, value);
            }
            else
            {
                CustomRemoteCommands[key] = value;
            }
        }

        /// <summary>
        /// Same lookup and upsert pattern as the custom remote command pair, applied to
        /// SubtitleLanguagesComparer.
        /// </summary>
        public string GetSubtitleLanguagesComparer(string key)
        {
            if (SubtitleLanguagesComparer == null)
            {
                SubtitleLanguagesComparer = new Dictionary<string, string>();
            }

            string value;
            SubtitleLanguagesComparer.TryGetValue(key, out value);
            return value;
        }

        public void SetSubtitleLanguagesComparer(string key, string value)
        {
            if (SubtitleLanguagesComparer == null)
            {
                SubtitleLanguagesComparer = new Dictionary<string, string>();
            }

            if (!SubtitleLanguagesComparer.ContainsKey(key))
            {
                SubtitleLanguagesComparer.Add(key, value);
            }
            else
            {
                SubtitleLanguagesComparer[key] = value;
            }
        }

        /// <summary>
        /// Null or empty ids return null without touching the map. A missing id gets a new entry
        /// stored with Date set to DateTime.MinValue.Ticks (0), so a new collection reads as the
        /// earliest possible date, and the same instance is returned on later calls.
        /// </summary>
        public CollectionDate GetCollectionDate(string collection)
        {
            if (string.IsNullOrEmpty(collection))
            {
                return null;
            }

            if (CollectionDates == null)
            {
                CollectionDates = new Dictionary<string, CollectionDate>();
            }

            if (!CollectionDates.ContainsKey(collection))
            {
                CollectionDates.Add(collection, new CollectionDate { CollectionId = collection, Date = DateTime.MinValue.Ticks });
            }

            return CollectionDates[collection];
        }

        /// <summary>
        /// True only when the key is present and stored as true; an absent key and a stored false
        /// both give false.
        /// </summary>
        public bool IsSequenceDone(string key)
        {
            if (DoneSequences == null)
            {
                DoneSequences = new Dictionary<string, bool>();
            }

            bool isSequenceDone;
            return DoneSequences.TryGetValue(key, out isSequenceDone) && isSequenceDone;
        }

        /// <summary>
        /// Upserts the flag and then saves the whole configuration at once, so every call costs a
        /// save.
        /// </summary>
        public void UpdateSequenceState(string key, bool value)
        {
            if (DoneSequences == null)
            {
                DoneSequences = new Dictionary<string, bool>();
            }

            if (DoneSequences.ContainsKey(key))
            {
                DoneSequences[key] = value;
            }
            else
            {
                DoneSequences.Add(key, value);
            }

            RvolutionBusiness.Instance.SaveConfiguration();
        }

        /// <summary>
        /// Clears the cache fields. With CollectionDates set to null, the next GetCollectionDate
        /// starts from an empty map, and every collection reads as MinValue ticks again.
        /// </summary>
        public void ResetOfflineCache()
        {
            PutInCache = null;
            CacheAuthKey = null;
            CacheCollection = null;
            CollectionDates = null;
        }

        /// <summary>
        /// Exact-key lookup; returns null when the map was never created or the path has no entry.
        /// </summary>
        public Credential GetCredential(string path)
        {
            if (Credentials == null)
            {
                return null;
            }

            return Credentials.ContainsKey(path) ? Credentials[path] : null;
        }

        /// <summary>
        /// Removes every credential whose key, split on backslash and slash, has a segment exactly
        /// equal to name (case-sensitive), then stores the new credential under name itself.
        /// Example: keys "host\share" and "share/sub" with name "share" are both removed and key
        /// "share" is added. Because matches are removed first, no IsHostNameManual flag is carried
        /// over. Returns false and changes nothing when an argument is blank or the map was never
        /// created.
        /// </summary>
        public bool UpdateCredentials(string name, string user, string cryptedPassword)
        {
            if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(user) || string.IsNullOrWhiteSpace(cryptedPassword))
            {
                return false;
            }

            if (Credentials == null)
            {
                return false;
            }

            // The matches are copied into a separate dictionary before removal. Removing from
            // Credentials while its query is still being enumerated would throw
            // InvalidOperationException.
            var existingKeys = Credentials.Where(k => k.Key.Split('\\', '/').Contains(name)).Select(k => new KeyValuePair<string, Credential>(k.Key, k.Value)).ToDictionary(x => x.Key, y => y.Value);

            if (existingKeys != null && existingKeys.Any())
            {
                foreach (var kvp in existingKeys)
                {
                    Credentials.Remove(kvp.Key);
                }
            }
            
            this.AddCredentials(name, new Credential { User = user, CryptedPassword = cryptedPassword });

            return true;
        }

        /// <summary>
        /// Adds the credential under name, or replaces an existing entry. Replacing mutates the
        /// incoming object to keep the old entry's IsHostNameManual flag.
        /// </summary>
        public void AddCredentials(string name, Credential credential)
        {
            if (Credentials == null)
            {
                Credentials = new Dictionary<string, Credential>();
            }

            if (!Credentials.ContainsKey(name))
            {
                Credentials.Add(name, credential);
            }
            else
            {
                if (string.IsNullOrEmpty(credential.User)) return; // Ne supprime pas les credentials manuels quand on fait un mount (user et crypted à ""). Les credentials vides seront supprimés dans d'autre cas (ex: CopyFrom).

                // Copies the flag onto the caller's object before storing it, so the
                // manual-hostname marker survives replacement.
                credential.IsHostNameManual = Credentials[name].IsHostNameManual;
                Credentials[name] = credential;
            }
        }

        /// <summary>
        /// Ignores null or empty paths. HashSet.Add ignores duplicates, so repeated calls leave one
        /// entry.
        /// </summary>
        public void AddFavorite(string path)
        {
            if (string.IsNullOrEmpty(path)) return;

            if (Favorites == null)
            {
                Favorites = new HashSet<string>();
            }

            if (Favorites != null)
            {
                Favorites.Add(path);
            }
        }

        /// <summary>
        /// Does nothing for an empty path or when the set was never created.
        /// </summary>
        public void RemoveFavorite(string path)
        {
            if (string.IsNullOrEmpty(path)) return;

            if (Favorites != null && Favorites.Contains(path))
            {
                Favorites.Remove(path);
            }
        }

    }
}
