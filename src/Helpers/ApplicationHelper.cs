using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class ApplicationHelper
    {
        /// <summary>
        /// True only inside the Unity editor, where missing translations are reported.
        /// </summary>
        public static bool IsRunningInEditor
        {
            get { return Application.isEditor; }
        }
    }
}
