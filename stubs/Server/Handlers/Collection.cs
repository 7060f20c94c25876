// Stands in for the maker's server: library requests about the server version, the collection
// database, its state, settings and tasks.
using System;
using System.Linq;
using Rvolution.Api.Common;
using Rvolution.Api.Common.RequestInterfaces;
using Rvolution.Api.Common.Requests;
using Rvolution.Api.Common.Results;

namespace Rvolution.Server
{
    public partial class Handlers
    {
        /// <summary>The request's collection when it belongs to the request's account, else null.</summary>
        private Collection OwnCollection(ICollectionRequest request)
        {
            return _state.Collections.FirstOrDefault(c => c.Id == request.Collection && c.Owner == request.AuthKey);
        }

        /// <summary>The newest server version of the channel (or a steadier one) above the running one, or null.</summary>
        private VersionEntry NewerServerVersion(VersionChannel channel)
        {
            var current = Version.TryParse(_state.ServerVersion, out var running) ? running : new Version(0, 0);
            return _state.Versions
                .Where(v => v.ApplicationPlatform == "Server" && v.Channel <= channel && new Version(v.Version) > current)
                .OrderByDescending(v => new Version(v.Version))
                .FirstOrDefault();
        }

        public CheckVersionResult CheckVersion(CheckVersionRequest request)
        {
            return Ok(new CheckVersionResult { CanUpgrade = NewerServerVersion(request.Channel) != null, AvailableServerRuntimeTypes = _state.UpgradeRuntimeTypes.ToArray() });
        }

        /// <summary>Installs the newest server version of the channel; ProcessFailure when there is none.</summary>
        public DownloadVersionResult DownloadVersion(DownloadVersionRequest request)
        {
            var version = NewerServerVersion(request.Channel);
            if (version == null)
                return Fail<DownloadVersionResult>(ErrorCode.ProcessFailure);
            _state.ServerVersion = version.Version;
            return Ok(new DownloadVersionResult());
        }

        /// <summary>Creates the collection for the account unless it has it already.</summary>
        public InitDatabaseResult InitDatabase(InitDatabaseRequest request)
        {
            if (string.IsNullOrWhiteSpace(request.Collection) || string.IsNullOrWhiteSpace(request.Alias))
                return Fail<InitDatabaseResult>(ErrorCode.MissingParameter);
            var existing = _state.Collections.FirstOrDefault(c => c.Id == request.Collection);
            if (CloudAccount(request.AuthKey) == null || (existing != null && existing.Owner != request.AuthKey))
                return Fail<InitDatabaseResult>(ErrorCode.AccessDenied);
            if (existing == null)
                _state.Collections.Add(new Collection { Id = request.Collection, Alias = request.Alias, Owner = request.AuthKey });
            return Ok(new InitDatabaseResult());
        }

        /// <summary>
        /// Success when the collection needs no migration. A pending migration starts as a task,
        /// and the check answers its name until that task has left the task list. A successful
        /// check lists the soundtracks dropped since the last one.
        /// </summary>
        public CheckDatabaseResult CheckDatabase(CheckDatabaseRequest request)
        {
            var collection = OwnCollection(request);
            if (collection == null)
                return Fail<CheckDatabaseResult>(ErrorCode.NotFound);
            if (collection.PendingMigration != null)
            {
                _state.Tasks.Add(new TaskInfo { Id = collection.PendingMigration, Info = collection.Alias, ValueMax = 3 });
                collection.PendingMigration = null;
            }
            var migration = _state.Tasks.FirstOrDefault(t => t.Id == nameof(ErrorCode.MigrationBase) || t.Id == nameof(ErrorCode.MigrationCloud));
            if (migration != null)
                return Fail<CheckDatabaseResult>(Enum.Parse<ErrorCode>(migration.Id));
            var dropped = _state.DroppedSoundtracks.ToArray();
            _state.DroppedSoundtracks.Clear();
            return Ok(new CheckDatabaseResult { ListSoundtrackToDelete = dropped });
        }

        /// <summary>
        /// The collection's state: the notifications not yet delivered (each goes out once), when
        /// the licence was last asked for, the trial flag, the task and item counts.
        /// </summary>
        public StateResult State(StateRequest request)
        {
            var collection = OwnCollection(request);
            if (collection == null)
                return Fail<StateResult>(ErrorCode.NotFound);
            var notifications = _state.Notifications.ToArray();
            _state.Notifications.Clear();
            return Ok(new StateResult
            {
                Notifications = notifications,
                LastUserLicenceCheckUTC = _state.LastUserLicenceCheckTicks,
                IsCurrentUserInTrialMode = collection.TrialMode,
                LastMediasScasErrorUpdate = _state.LastMediasScasErrorUpdate,
                TaskCount = _state.Tasks.Count,
                Movie = _state.Items.Count(i => i.Kind == ItemKind.Movie),
                TvShow = _state.Items.Count(i => i.Kind == ItemKind.TvShow),
                TvShowEpisode = _state.Items.Count(i => i.Kind == ItemKind.Episode),
            });
        }

        /// <summary>Records the trial flag the client holds; the client alone decides it.</summary>
        public ErrorCodeResult SetTrialMode(SetTrialModeRequest request)
        {
            var collection = OwnCollection(request);
            if (collection == null)
                return Fail<ErrorCodeResult>(ErrorCode.NotFound);
            collection.TrialMode = request.TrialMode;
            return Ok(new ErrorCodeResult());
        }

        public ErrorCodeResult RemoveCollection(RemoveCollectionRequest request)
        {
            var collection = OwnCollection(request);
            if (collection == null)
                return Fail<ErrorCodeResult>(ErrorCode.NotFound);
            _state.Collections.Remove(collection);
            return Ok(new ErrorCodeResult());
        }

        public ErrorCodeResult RenameCollection(RenameCollectionRequest request)
        {
            var collection = OwnCollection(request);
            if (collection == null)
                return Fail<ErrorCodeResult>(ErrorCode.NotFound);
            if (string.IsNullOrWhiteSpace(request.NewAlias))
                return Fail<ErrorCodeResult>(ErrorCode.MissingParameter);
            collection.Alias = request.NewAlias;
            return Ok(new ErrorCodeResult());
        }

        /// <summary>
        /// The collection as CSV (title, kind, path per item), which the real server mails: here
        /// it is kept as the file "csv/{collection}.csv" (served by GET).
        /// </summary>
        public SendCsvCollectionResult SendCsvCollection(SendCsvCollectionRequest request)
        {
            var collection = OwnCollection(request);
            if (collection == null)
                return Fail<SendCsvCollectionResult>(ErrorCode.NotFound);
            var lines = _state.Items.Select(i => string.Join(";", i.Title, i.Kind, i.Path));
            _state.Files["csv/" + collection.Id + ".csv"] = string.Join("\n", new[] { "Title;Kind;Path" }.Concat(lines)) + "\n";
            return Ok(new SendCsvCollectionResult());
        }

        public SettingsResult Settings(SettingsRequest request)
        {
            if (OwnCollection(request) == null)
                return Fail<SettingsResult>(ErrorCode.NotFound);
            return AnsweredSettings(request.AuthKey);
        }

        /// <summary>
        /// Replaces the settings with the client's whole settings object; the e-mail is still the
        /// account's own.
        /// </summary>
        public SettingsResult SetSettings(SetSettingsRequest request)
        {
            if (OwnCollection(request) == null)
                return Fail<SettingsResult>(ErrorCode.NotFound);
            if (request.Settings == null)
                return Fail<SettingsResult>(ErrorCode.MissingParameter);
            _state.Settings = request.Settings;
            return AnsweredSettings(request.AuthKey);
        }

        /// <summary>The settings, carrying the current e-mail of the account that asks.</summary>
        private SettingsResult AnsweredSettings(Guid authKey)
        {
            _state.Settings.Email = CloudAccount(authKey)?.Email;
            return Ok(new SettingsResult { Settings = _state.Settings });
        }

        public DefaultExcludeArticleResult DefaultExcludeArticle(DefaultExcludeArticleRequest request)
        {
            return Ok(new DefaultExcludeArticleResult { DefaultValue = _state.DefaultExcludeArticle });
        }

        /// <summary>
        /// The server's tasks as they stand. Each read moves every running task one step on; a
        /// finished or cancelled task leaves the list once it has been shown so.
        /// </summary>
        public TaskListResult TaskList(TaskListRequest request)
        {
            if (OwnCollection(request) == null)
                return Fail<TaskListResult>(ErrorCode.NotFound);
            var shown = _state.Tasks.Select(t => new TaskInfo { Id = t.Id, Info = t.Info, ValueActuel = t.ValueActuel, ValueMax = t.ValueMax, Canceled = t.Canceled }).ToArray();
            _state.Tasks.RemoveAll(t => t.Canceled || t.ValueActuel >= t.ValueMax);
            _state.Tasks.ForEach(t => t.ValueActuel++);
            return Ok(new TaskListResult { TaskArrays = shown });
        }

        /// <summary>Starts a server task: a scan goes through the scan folders, a scraper test through the catalogue.</summary>
        public StartTaskResult StartTask(StartTaskRequest request)
        {
            if (OwnCollection(request) == null)
                return Fail<StartTaskResult>(ErrorCode.NotFound);
            var steps = request.TaskType == TaskType.Scan ? _state.Settings.Folders?.Length ?? 0 : _state.Catalogue.Titles.Count;
            _state.Tasks.Add(new TaskInfo { Id = request.TaskType.ToString(), Info = request.TaskType.ToString(), ValueMax = Math.Max(1, steps) });
            return Ok(new StartTaskResult());
        }

        /// <summary>Cancels the running identification (SCAS) task.</summary>
        public CancelScasTaskResult CancelScasTask(CancelScasTaskRequest request)
        {
            var tasks = _state.Tasks.Where(t => t.Id == "SCAS").ToList();
            if (OwnCollection(request) == null || tasks.Count == 0)
                return Fail<CancelScasTaskResult>(ErrorCode.NotFound);
            tasks.ForEach(t => t.Canceled = true);
            return Ok(new CancelScasTaskResult());
        }
    }
}
