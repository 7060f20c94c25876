/*
 * Shows one Folder as an editable row in a mobile folder list. Start fills the type popup with
 * four localized folder types, then formats the path and mapped-to labels; Folder must be assigned
 * before Start runs or these stay unset. Type changes are written back to the Folder and the
 * parent is asked to rescan. Deleting and editing are handed to the parent list view, and EditEnd
 * refreshes the labels afterwards. InitNavigation wires explicit keyboard or controller movement
 * using the row's OnUp, OnDown and OnLeft targets.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Components.Settings;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using JsonFx.Json;
using Rvolution.Api.Common;
using Button = UnityEngine.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.FolderMobile
{
    public class FolderMobileComponent : MonoBehaviour
    {
        public GameObject FolderSelectPrefab;
        public Popup Typepopup;
        public Text Path;
        public Text MappedTo;
        public Button DeleteButton;
        public Button Edit;
        public FolderViewMobileComponent parent;

        public Folder Folder { get; set; }

        public Selectable OnUp;
        public Selectable OnDown;
        public Selectable OnLeft;

        // Use this for initialization
        void Start()
        {          
            // Keys are FolderType names, so TypeChanged can parse the selected key straight back
            // into the enum.
            Dictionary<string, object> typedico = new Dictionary<string, object>
            {
                {FolderType.Movies.ToString(), LocalizationComponent.TranslateText("SettingsTabScrapers.FolderTypeMovie")},
                {FolderType.Custom.ToString(), LocalizationComponent.TranslateText("SettingsTabScrapers.FolderTypeCustom")},
                {FolderType.TvShows.ToString(), LocalizationComponent.TranslateText("SettingsTabScrapers.FolderTypeTVShow")},
                {FolderType.Trailers.ToString(), LocalizationComponent.TranslateText("SettingsTabScrapers.FolderTypeDemoTrailer")}
            };
            Typepopup.Fill(typedico, "SettingsTabScrapers.FolderType");
            // With no Folder, the popup is filled but nothing is selected, no change handler is
            // attached, and both labels keep their current text.
            if (Folder != null)
            {

                Typepopup.SetSelectedKey(Folder.Type.ToString());
                Typepopup.SelectedValueChanged += (s) => TypeChanged();
                // Removable storage gets a bracketed volume prefix. For example, label "USB" and
                // path "Movies/Action" become "<USB> \Movies\Action".
                if (Folder.StorageId != Guid.Empty)
                {
                    if (String.IsNullOrEmpty(Folder.VolumeLabel))
                    {
                        Path.text = "<" + LocalizationComponent.TranslateText("FolderSelect.Amovible") + "> \\" + Folder.Path;
                    }
                    else
                    {
                        Path.text = "<" + Folder.VolumeLabel + "> \\" + Folder.Path;
                    }
                    // Every forward slash in the whole text becomes a backslash, including any
                    // inside the volume label.
                    Path.text = Path.text.Replace("/", "\\");
                }
                else if (!String.IsNullOrEmpty(Folder.Host) && !String.IsNullOrEmpty(Folder.VolumeLabel))
                {
                    // Each occurrence of the host in the path is swapped for the volume label.
                    Path.text = Folder.Path.Replace(Folder.Host, Folder.VolumeLabel);
                }
                else
                {
                    Path.text = Folder.Path;
                }

                MappedTo.text = Folder.GetMappedTo();
            }

            DeleteButton.onClick.AddListener(OnPressDeleteButton);       
        }

        void TypeChanged()
        {
            // Enum.Parse throws if the key is not a FolderType name, which holds for the keys
            // filled in Start.
            Folder.Type = (FolderType)Enum.Parse(typeof(FolderType), Typepopup.SelectedKey);

            if (parent != null)
            {
                parent.NeedReScan();
            }
        }

        public void OnPressDeleteButton()
        {
            // Unlike TypeChanged, this does not check parent for null first.
            parent.DestroyFolder(gameObject);
        }

        public void OnPressEditButton()
        {
            // Finds the nearest ancestor list view in the hierarchy rather than using the parent
            // field.
            GetComponentInParent<FolderViewMobileComponent>().EditFolder(this);
        }
        
        /// <summary>
        /// Rebuilds the labels after an edit. A folder without a StorageId shows its raw Path here,
        /// with no host substitution.
        /// </summary>
        public void EditEnd()
        {
            if (Folder.StorageId != Guid.Empty)
            {
                if (String.IsNullOrEmpty(Folder.VolumeLabel))
                {
                    Path.text = "<" + LocalizationComponent.TranslateText("FolderSelect.Amovible") + "> \\" + Folder.Path;
                }
                else
                {
                    Path.text = "<" + Folder.VolumeLabel + "> \\" + Folder.Path;
                }
                Path.text = Path.text.Replace("/", "\\");
            }
            else
            {
                Path.text = Folder.Path;
            }
            MappedTo.text = Folder.GetMappedTo();

        }

        public void InitNavigation()
        {
            // Only the type popup button receives OnLeft. The other two controls keep their
            // existing left target.
            InitNavigationFor(Typepopup.GetComponent<Button>(), OnLeft);
            InitNavigationFor(DeleteButton);
            InitNavigationFor(Edit);
        }

        private void InitNavigationFor(Selectable selectable, Selectable onLeft = null)
        {
            selectable.navigation = new Navigation()
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = OnUp,
                selectOnDown = OnDown,
                selectOnLeft = onLeft ?? selectable.navigation.selectOnLeft,
                selectOnRight = selectable.navigation.selectOnRight
            };
        }

        /// <summary>
        /// The popup button starts the row and the delete button ends it.
        /// </summary>
        public Selectable GetFirstElement()
        {
            return Typepopup.GetComponent<Button>();
        }
        public Selectable GetLastElement()
        {
            return DeleteButton;
        }
    }
}
