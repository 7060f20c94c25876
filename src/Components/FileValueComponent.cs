/*
 * List entry for a file. SetTextFromPath normalizes a path's separators, keeps the result and
 * shows its file name, and a click passes the kept path to the parent's OnConfirmFilePress.
 */
using Assets.Scripts.Components.FolderMobile;
using Assets.Scripts.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class FileValueComponent : MonoBehaviour
    {
        public Text Text;
        public FolderSelectComponent Parent;
        private string _path;

		private void Start()
		{
		}

		private void Update()
		{
		}

		public void OnClick()
		{
			Parent.OnConfirmFilePress(_path);
		}

		public void SetTextFromPath(string path)
		{
            // If the path contains any backslash, backslashes become the separator; otherwise all
            // separators become forward slashes.
            if (path.Contains("\\"))
            {
                path = path.Replace('/', '\\');
            }
            else
            {
                path = path.Replace('\\', '/');
            }

            // A path starting with a double backslash keeps it. In any other path every double
            // backslash collapses to one, so C:\\dir/a.mkv becomes C:\dir\a.mkv.
            if (!path.StartsWith("\\\\"))
            {
                path = path.Replace("\\\\", "\\");
            }
            _path = path;
			var fileName = PathHelper.GetFileName(path);
			// Falls back to the whole path when no file name can be taken from it.
			Text.text = string.IsNullOrEmpty(fileName) ? path : fileName;
		}

        public void InitNavigation()
        {
            this.GetComponent<Selectable>().navigation = new Navigation()
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = this.OnUp,
                selectOnDown = this.OnDown,
                selectOnLeft = this.OnLeft,
                selectOnRight = this.OnRight
            };
        }

        public Selectable OnUp;
        public Selectable OnDown;
        public Selectable OnLeft;
        public Selectable OnRight;
    }
}
