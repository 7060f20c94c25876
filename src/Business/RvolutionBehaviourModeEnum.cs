namespace Assets.Scripts.Business
{
    /// <summary>
    /// How the application behaves: which actions the menu bar offers and how sign-in errors are
    /// handled. Configuration keeps the set mode; RvolutionBusiness.CurrentBehaviour may override it
    /// for the session (parental control, tradeshow). Standard is member zero, so a configuration
    /// without a mode is Standard.
    /// </summary>
    public enum RvolutionBehaviourModeEnum
    {
        Standard,
        Administrator,
        ReadOnly,
        AnonymousReadOnly,
        Integrator,
        ServerIsFirst,
        PublicShowcase,
        ParentalControlLockedByBehaviour,
        Volume,
        PowerUser
    }
}
