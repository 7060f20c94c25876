/*
 * Pairs a Button with a flag saying whether it is selected.
 */
using Rvolution.Api.Common;

namespace Assets.Scripts.Components.ScrollList
{
    public class MultipleSelectionElementModel
    {
        public Button Button { get; set; }
        public bool IsSelected { get; set; }
    }
}
