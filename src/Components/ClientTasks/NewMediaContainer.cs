/*
 * Holds a NewMedia object together with a contextual path string.
 */
using Rvolution.Api.Common.Requests;

namespace Assets.Scripts.Components.ClientTasks
{
    public class NewMediaContainer
    {
        public string ContextualPath;
        public NewMedia NewMedia;
    }
}
