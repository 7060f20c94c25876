namespace Assets.Scripts.Helpers
{
    public static class ApplicationHelper
    {
        /// <summary>
        /// True only inside the Unity editor, where missing translations are reported; the
        /// player build is compiled without UNITY_EDITOR.
        /// </summary>
        public static bool IsRunningInEditor
        {
            get
            {
#if UNITY_EDITOR
                return true;
#else
                return false;
#endif
            }
        }
    }
}
