namespace Assets.Scripts.Helpers.Security
{
    /// <summary>
    /// Outcome of checking a licence file's signature. Verified is not the default value, so an
    /// unset result never counts as verified.
    /// </summary>
    public enum VerifyResult
    {
        Error,
        PublicKeyNotFound,
        WrongSignature,
        Verified
    }
}
