// Stands in for the maker's server: the state it keeps in memory, loaded from data.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Rvolution.Api.Common;
using Rvolution.Api.Common.NAS;
using Rvolution.Api.Common.UdpMessage;

namespace Rvolution.Server
{
    /// <summary>
    /// Everything the stand-in knows: the account, the collection, its settings and items, and the
    /// small catalogue that stands for the outside services the real server reaches. Requests that
    /// change state change it here, so a later read shows the change.
    /// </summary>
    public class State
    {
        public Account Account { get; set; }
        public List<Collection> Collections { get; set; } = new List<Collection>();
        public Settings Settings { get; set; }
        public string DefaultExcludeArticle { get; set; }
        public string ServerVersion { get; set; }
        /// <summary>Client versions by platform, and the server's own under platform "Server".</summary>
        public List<VersionEntry> Versions { get; set; } = new List<VersionEntry>();
        /// <summary>The runtimes the server can be upgraded in.</summary>
        public List<ServerRuntimeType> UpgradeRuntimeTypes { get; set; } = new List<ServerRuntimeType>();
        /// <summary>Cloud translation files by culture, as XML text.</summary>
        public Dictionary<string, string> Translations { get; set; } = new Dictionary<string, string>();
        /// <summary>When the licence was last asked for (ticks), and the identification errors last changed.</summary>
        public long LastUserLicenceCheckTicks { get; set; }
        public long LastMediasScasErrorUpdate { get; set; }
        /// <summary>Support requests received: application, version, system.</summary>
        public List<string> SupportRequests { get; set; } = new List<string>();
        public List<Item> Items { get; set; } = new List<Item>();
        public List<Person> Persons { get; set; } = new List<Person>();
        public List<CategoryEntry> Categories { get; set; } = new List<CategoryEntry>();
        public List<GroupEntry> Groups { get; set; } = new List<GroupEntry>();
        public List<ModuleEntry> Modules { get; set; } = new List<ModuleEntry>();
        public List<TaskInfo> Tasks { get; set; } = new List<TaskInfo>();
        public List<MediaScas> ScasErrors { get; set; } = new List<MediaScas>();
        /// <summary>The storage id of each folder path asked for.</summary>
        public Dictionary<string, Guid> StorageIds { get; set; } = new Dictionary<string, Guid>();
        public List<DemoTrailerEntry> DemoTrailers { get; set; } = new List<DemoTrailerEntry>();
        public List<TokenEntry> Tokens { get; set; } = new List<TokenEntry>();
        public List<SceneEntry> FavouriteScenes { get; set; } = new List<SceneEntry>();
        public List<Notification> Notifications { get; set; } = new List<Notification>();
        public Dictionary<string, MenuSortAndFilters> MenuSortAndFilters { get; set; } = new Dictionary<string, MenuSortAndFilters>();
        /// <summary>Soundtrack ids dropped since the last database check, which lists them once for the client to delete its copies.</summary>
        public List<string> DroppedSoundtracks { get; set; } = new List<string>();
        /// <summary>Soundtracks and animated backgrounds by id, as base64.</summary>
        public Dictionary<string, string> Blobs { get; set; } = new Dictionary<string, string>();
        /// <summary>Plain files served by path (GET), e.g. "download/cloud-version.txt".</summary>
        public Dictionary<string, string> Files { get; set; } = new Dictionary<string, string>();
        public Catalogue Catalogue { get; set; } = new Catalogue();

        /// <summary>
        /// Billing answers unpaid; only a test's own call on the in-process stand-in sets this.
        /// Never read from the data file.
        /// </summary>
        [JsonIgnore]
        public bool SubscriptionPaid { get; set; }

        /// <summary>The address the stand-in serves on (set at start), for the links it hands out.</summary>
        [JsonIgnore]
        public string BaseUrl { get; set; }

        /// <summary>The address the server listens on, set at start; the cloud attribution names it.</summary>
        [JsonIgnore]
        public string Address { get; set; }

        /// <summary>The commands a player got from the virtual remote (GET /remoteCmd), in order.</summary>
        [JsonIgnore]
        public List<string> RemoteCommands { get; } = new List<string>();

        public static State Load(string path = null)
        {
            var json = File.ReadAllText(path ?? Path.Combine(AppContext.BaseDirectory, "data.json"));
            return JsonConvert.DeserializeObject<State>(json, new StringEnumConverter());
        }
    }

    public class Account
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Guid AuthKey { get; set; }
        public bool Validated { get; set; }
        public string ValidationCode { get; set; }
        /// <summary>Wrong validation codes sent since the code was made.</summary>
        public int ValidationAttempts { get; set; }
        public string PendingNewMail { get; set; }
        public string[] RoleNames { get; set; }
        public string[] Products { get; set; }
        public VersionChannel VersionChannel { get; set; }
        public bool Deleted { get; set; }
        public List<Account> Others { get; set; } = new List<Account>();
    }

    public class Collection
    {
        public string Id { get; set; }
        public string Alias { get; set; }
        public bool TrialMode { get; set; }
        /// <summary>The auth key of the account the collection belongs to.</summary>
        public Guid Owner { get; set; }
        /// <summary>A migration the next database check starts ("MigrationBase" or "MigrationCloud").</summary>
        public string PendingMigration { get; set; }
    }

    public class VersionEntry
    {
        public string ApplicationPlatform { get; set; }
        public VersionChannel Channel { get; set; }
        public string Version { get; set; }
    }

    /// <summary>The kinds of item the collection holds.</summary>
    public enum ItemKind
    {
        Movie,
        TvShow,
        Season,
        Episode,
        Custom,
    }

    /// <summary>
    /// A movie, show, season, episode or custom video. Seasons and episodes point at their parent.
    /// </summary>
    public class Item
    {
        public Guid Id { get; set; }
        public ItemKind Kind { get; set; }
        public Guid? ParentId { get; set; }
        public string Title { get; set; }
        public int Season { get; set; }
        public int Episode { get; set; }
        public string Synopsis { get; set; }
        public string[] Actors { get; set; } = new string[0];
        public string[] Directors { get; set; } = new string[0];
        public long? ReleaseDate { get; set; }
        public int Rating100 { get; set; }
        public string AmericanCertification { get; set; }
        public string Poster { get; set; }
        public string Background { get; set; }
        public string Path { get; set; }
        public string Hash { get; set; }
        public long Size { get; set; }
        public TechnicalInfo TechnicalInfo { get; set; }
        public AdditionalItemType AdditionalItem { get; set; }
        public SeenState SeenState { get; set; } = SeenState.NotSeen;
        public bool AllowedForChildren { get; set; }
        public bool IsDemoTrailerEnabled { get; set; }
        public string RMediaDbId { get; set; }
        public int Runtime { get; set; }
        public long CreationDate { get; set; }
        public bool IsAnimatedBackgroundEnabled { get; set; }
        public string AnimatedBackgroundId { get; set; }
        public long LastModificationTicks { get; set; }
        public string DefaultSoundtrackId { get; set; }
        public string PersonalSoundtrackId { get; set; }
        public long LastTimeDefaultSoundtrackChecked { get; set; }
        public long LastTimeAnimatedBackgroundChecked { get; set; }
        public string ExternalSubtitle { get; set; }
        public string ScraperId { get; set; }
        public List<Guid> DemoTrailerIds { get; set; } = new List<Guid>();
    }

    public class Person
    {
        public string Name { get; set; }
        public string Biography { get; set; }
        /// <summary>The portrait's picture hash; the filmography answer gives its URL.</summary>
        public string PosterUrl { get; set; }
    }

    public class CategoryEntry
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string IconHash { get; set; }
        public bool IsDisabled { get; set; }
        public int Position { get; set; }
        public bool IsCustom { get; set; }
        public bool IsVideoType { get; set; }
        public List<Guid> Items { get; set; } = new List<Guid>();
    }

    public class GroupEntry
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        public bool Activated { get; set; } = true;
        public bool Saga { get; set; }
        public Guid? PictureItemId { get; set; }
        public List<Guid> Items { get; set; } = new List<Guid>();
    }

    public class ModuleEntry
    {
        public Guid Id { get; set; }
        public string Text { get; set; }
        public string Icon { get; set; }
        public ModuleActionType Action { get; set; }
        public bool IsLegacy { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Recommended { get; set; }
        public bool IsShowcase { get; set; }
        public int Position { get; set; }
        /// <summary>The module lists its own Items (the "next" module), not the collection's.</summary>
        public bool OwnItems { get; set; }
        /// <summary>The items a "next" module lists.</summary>
        public List<Guid> Items { get; set; } = new List<Guid>();
    }

    public class DemoTrailerEntry
    {
        public Guid Id { get; set; }
        public string Hash { get; set; }
        public string Path { get; set; }
        public bool Disabled { get; set; }
    }

    public class TokenEntry
    {
        public string Token { get; set; }
        public string TokenType { get; set; }
        public Guid? Owner { get; set; }
        public long DateTimeAssignationTicks { get; set; }
        /// <summary>What a NAS token's box last reported, and its rips.</summary>
        public StatNasLog StatNasLog { get; set; }
        public List<AutoripHistory> AutoripHistory { get; set; } = new List<AutoripHistory>();
    }

    public class SceneEntry
    {
        public int Id { get; set; }
        public Guid ItemId { get; set; }
        public string MovieHash { get; set; }
        public string RMediaDbId { get; set; }
        /// <summary>Empty for a community scene.</summary>
        public string Name { get; set; }
        public Guid? Owner { get; set; }
        public int StartTimer { get; set; }
        public int EndTimer { get; set; }
        public int MovieDuration { get; set; }
        public string ThumbnailHash { get; set; }
    }

    /// <summary>
    /// What the real server finds through outside services (online identification, picture and
    /// subtitle search, trailers): small fixed data.
    /// </summary>
    public class Catalogue
    {
        public List<SearchEntity> Titles { get; set; } = new List<SearchEntity>();
        /// <summary>The backgrounds a picture search offers besides the item's own.</summary>
        public List<string> Backgrounds { get; set; } = new List<string>();
        public List<SearchSubtitleElement> Subtitles { get; set; } = new List<SearchSubtitleElement>();
        /// <summary>Where an item's trailer is, under the served address ({0} the scraper id).</summary>
        public string TrailerUrl { get; set; }
    }
}
