using System.Collections;

namespace Assets.Scripts.Business.Auth
{
    /// <summary>
    /// One step of the sign-in sequence. AuthSequence shows GetMessage, runs DoWork as a coroutine,
    /// and goes on to the next step only when DoWork has set context.CurrentConnectError to None.
    /// </summary>
    public interface IAuthStep
    {
        /// <summary>
        /// The status text shown while the step runs.
        /// </summary>
        string GetMessage(AuthSequenceContext context);

        IEnumerator DoWork(AuthSequenceContext context);
    }
}
