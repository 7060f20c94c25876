/*
 * Renders one Folder as a row in a scrolling list, with a path line, a host or storage-id line and
 * a localized folder-type label. The row shows its background only while it has focus. The edit
 * and remove buttons call OnEdit and OnRemove, which raise events that Start routes to the parent
 * list's DataContext, passing this row. A folder with a StorageId is drawn as a local drive path;
 * any other folder is drawn as a network path.
 */
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers;
using Rvolution.Api.Common;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.FoldersManager
{
    public class FoldersManagerEntryComponent : AbstractScrollListElementComponent<Folder, FoldersManagerComponent>
    {
        [SerializeField]
        private Text _path = null;

        [SerializeField]
        private Text _host = null;

        [SerializeField]
        private Text _folderType = null;

        [SerializeField]
        private Image _background = null;

        public event Action OnEditFolder;
        public event Action OnRemoveFolder;

        /// <summary>
        /// These handlers exist only after Start has run; before that the events have no
        /// subscribers, and OnEdit and OnRemove do nothing.
        /// </summary>
        void Start()
        {
            OnEditFolder += () =>
            {
                this.ScrollListParent.DataContext.EditExistingFolder(this);
            };

            OnRemoveFolder += () =>
            {
                this.ScrollListParent.DataContext.RemoveFolder(this);
            };
        }

        public override void Refresh()
        {
            _path.text = FormatPath();
            _host.text = FormatHostOrStorageId();
            // The text is a localization key built from the enum name, and the
            // LocalizationComponent call below replaces it with the translated text.
            _folderType.text = "FolderType." + this.Model.Type;

            _folderType.GetComponent<LocalizationComponent>().Translate(true);
        }

        private string FormatPath()
        {
            // Any StorageId other than Guid.Empty selects the local format.
            if(this.Model.StorageId != Guid.Empty)
            {
                return FormatLocalPath();
            }

            return FormatNetworkPath();
        }

        private string FormatLocalPath()
        { 
            string formattedPath;

            if (string.IsNullOrEmpty(this.Model.VolumeLabel))
            {
                // A missing volume label falls back to a translated placeholder.
                formattedPath = "<" + LocalizationComponent.TranslateText("FolderSelect.Amovible") + "> \\\\" + this.Model.Path;
            }
            else
            {
                formattedPath = "<" + this.Model.VolumeLabel + "> \\\\" + this.Model.Path;
            }

            // For example, VolumeLabel "USB" and Path "movies/a" give "<USB> \\movies/a", which
            // becomes "<USB> \\movies\a".
            return formattedPath.Replace("/", "\\");
        }

        private string FormatNetworkPath()
        {
            if (!string.IsNullOrEmpty(this.Model.Host) && !string.IsNullOrEmpty(this.Model.VolumeLabel))
            {
                // Every occurrence of Host is replaced, so Path "//srv/share" with Host "srv" and
                // label "NAS" shows as "//NAS/share".
                return this.Model.Path.Replace(this.Model.Host, this.Model.VolumeLabel);
            }
            else
            {
                return this.Model.Path;
            }
        }

        private string FormatHostOrStorageId()
        { 
            // Only a null Host falls through to the storage id; an empty Host still prints "HOST :
            // ".
            if(this.Model.Host != null)
            {
                return "HOST : " + this.Model.Host;
            }
            else
            {
                return string.Format("Storage ID :{0}", this.Model.StorageId);
            }
        }

        public override void Focused()
        {
            _background.enabled = true;
        }

        public override void Unfocused()
        {
            _background.enabled = false;
        }

        public void OnEdit()
        { 
            OnEditFolder?.Invoke();
        }

        public void OnRemove()
        { 
            OnRemoveFolder?.Invoke();
        }
    }
}
