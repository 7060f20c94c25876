namespace Assets.Scripts.Business.Auth
{
    /// <summary>
    /// Outcome of a sign-in step. None means the step succeeded; AuthSequence.CheckError acts on
    /// every other value, and the error popup shows the text "Connect.{value}Msg".
    /// </summary>
    public enum ConnectErrorEnum
    {
        None,
        Failed,
        HasToStopSequence,
        GoToAutoConnect,
        GoToManualConnect,
        ConfigurationIncomplete,
        UnreachableServer,
        AuthFailed,
        UpdateServerNeeded,
        UpdateUnityNeeded,
        UnableToFindUnityVersion,
        UnableToUpdateServer,
        UpdateNeedAdminRights,
        InitDatabaseFailed,
        CheckDatabaseFailed,
        CollectionVersionTooHigh,
        ForceMigrationAsked,
        MigrationFail,
        DatabaseUpgradeFailed,
        UnableToGetSettings
    }
}
