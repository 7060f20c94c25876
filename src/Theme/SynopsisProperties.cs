/*
 * Plain holder for a synopsis vertical position, stored as free text.
 */
using Rvolution.Api.Common;

namespace Assets.Scripts.Theme
{
    public class SynopsisProperties
    {
        public string VerticalPosition { get; set; }
    }
}
