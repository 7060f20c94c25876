namespace Assets.Scripts.Components
{
    /// <summary>
    /// Side a synopsis leaves by.
    /// </summary>
    public enum AnimationDirection
    {
        OnLeft
    }

    /// <summary>
    /// Why an account cannot be created; the name also makes the "AccountCreationError.X" text key.
    /// </summary>
    public enum AccountCreationError
    {
        FirstNameEmpty,
        FirstNameTooShort,
        FirstNameTooLong,
        LastNameEmpty,
        LastNameTooShort,
        LastNameTooLong,
        EmailEmpty,
        EmailWrongFormat,
        PasswordEmpty,
        PasswordTooShort,
        PasswordMismatch,
        ClufUnchecked
    }

    /// <summary>
    /// Corner being moved while the overscan is set.
    /// </summary>
    public enum OverscanConfigEnum
    {
        TopLeft,
        BottomRight
    }

    /// <summary>
    /// How much of the watermark shows; Previous goes back to the mode before the current one.
    /// </summary>
    public enum WatermarkMode
    {
        Invisible,
        Complete,
        Condensed,
        Previous
    }

    /// <summary>
    /// Wizard pages that WizardComponent can show.
    /// </summary>
    public enum WizardEnum
    {
        TokenV4,
        FavoriteScenes,
        RemoteHDR1,
        RemoteDolbyVision1,
        RemoteHDR2,
        RemoteDolbyVision2,
        MenuButton
    }

    /// <summary>
    /// How the authentication sequence connects.
    /// </summary>
    public enum ConnectionType
    {
        Auto,
        Manual,
        Offline,
        ResumingPreviousAppState
    }
}
