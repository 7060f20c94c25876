/*
 * Row in the folder selector popup that shows one FolderSelectorInfo. Refresh picks the font and
 * label text, finds the owning popup and hooks the delete button's highlight colors. A click
 * dispatches by entry type to the popup: choose the element, open the add-manual-device popup, or
 * confirm the folder. Focus swaps the outline sprite and, for manual devices only, shows the
 * delete button, whose press asks the popup to delete this row.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.FoldersManager
{
    public class OutlinedFolderSelectorEntryComponent : AbstractScrollListElementComponent<FolderSelectorInfo, OutlinedFolderSelectorPopupComponent>
    {
        /// <summary>
        /// Assigned in Refresh, so OnClick and OnDeletePress need Refresh to have run first.
        /// </summary>
        public OutlinedFolderSelectorPopupComponent Parent;

        [SerializeField]
        private Text _label = null;

        [SerializeField]
        private Image _deleteLogo = null;

        [SerializeField]
        private GameObject _deleteButton;

        [SerializeField]
        private Image _background;

        private CustomButton _deleteCustomButton;

        private void Awake()
        {
            // Cached once so that Refresh and OnDestroy subscribe and unsubscribe on the same
            // button.
            _deleteCustomButton = _deleteButton.GetComponent<CustomButton>();
        }

        public override void Refresh()
        {
            // The confirm entry is drawn in extra-bold so it stands apart from the browsable
            // entries.
            if (this.Model.FolderSelectorType == FolderSelectorEntryType.ConfirmFolderToAdd)
            {
                _label.font = Resources.Load<Font>("Fonts/OpenSans-ExtraBold");
            }
            else
            {
                _label.font = Resources.Load<Font>("Fonts/OpenSans-Regular");
            }

            // No display name shows Name. A network device shows both, e.g. "NAS (share1)". Any
            // other type shows the display name alone.
            if (string.IsNullOrWhiteSpace(this.Model.FolderInfo.DisplayName))
            {
                _label.text = this.Model.FolderInfo.Name;
            }
            else
            {
                if (this.Model.FolderInfo.DeviceTypeEnum == DeviceTypeEnum.Network)
                {
                    _label.text = this.Model.FolderInfo.DisplayName + " (" + this.Model.FolderInfo.Name + ")";
                }
                else
                {
                    _label.text = this.Model.FolderInfo.DisplayName;
                }
            }

            // The search starts at the scroll list and walks up its parents to the enclosing
            // selector popup.
            Parent = this.ScrollListParent.GetComponentInParent<OutlinedFolderSelectorPopupComponent>();

            // These handlers are removed in OnDestroy.
            _deleteCustomButton.OnSelected += SetColorWhenCrossSelected;
            _deleteCustomButton.OnDeselected += SetColorWhenCrossDeselected;
        }

        /// <summary>
        /// While the delete cross is selected, the logo turns white and the label dark grey
        /// (0x2f/255 ≈ 0.184 on each channel); deselecting reverses the two.
        /// </summary>
        private void SetColorWhenCrossSelected()
        {
            _deleteLogo.color = Color.white;
            _label.color = new Color(0x2f / 255f, 0x2f / 255f, 0x2f / 255f);
        }

        private void SetColorWhenCrossDeselected()
        {
            _deleteLogo.color = new Color(0x2f / 255f, 0x2f / 255f, 0x2f / 255f);
            _label.color = Color.white;
        }

        public void OnClick()
        {
            // Every browsable or selectable type passes the model to ChooseElement; unlisted types
            // fall to default and do nothing.
            switch (this.Model.FolderSelectorType)
            {
                case FolderSelectorEntryType.ManualDevice:
                case FolderSelectorEntryType.LocalDrives:
                case FolderSelectorEntryType.RvolutionShare:
                case FolderSelectorEntryType.Device:
                case FolderSelectorEntryType.SharedFolder:
                case FolderSelectorEntryType.Folder:
                case FolderSelectorEntryType.LocalDisk:
                    {
                        Parent.ChooseElement(this.Model);
                        break;
                    }
                case FolderSelectorEntryType.AddManualDevice:
                    {
                        Parent.ShowAddManualDevicePopup();
                        break;
                    }
                case FolderSelectorEntryType.ConfirmFolderToAdd:
                    {
                        Parent.ConfirmFolderToAdd();
                        break;
                    }
		        default:
                    {
                        break;
                    }
            }
        }

        public override void Focused()
        {
            // Only manual devices can be deleted, so other rows never toggle the delete button.
            if (this.Model.FolderSelectorType == FolderSelectorEntryType.ManualDevice)
            {
                _deleteButton.SetActive(true);
            }

            // The sprite is loaded from Resources on each focus change, and Unfocused loads the
            // disabled variant.
            _background.sprite = Resources.Load<Sprite>("ContextualViews/PopupWindows/Buttons/Outline/outline-button-selected");
        }

        public override void Unfocused()
        {
            if (this.Model.FolderSelectorType == FolderSelectorEntryType.ManualDevice)
            {
                _deleteButton.SetActive(false);
            }

            _background.sprite = Resources.Load<Sprite>("ContextualViews/PopupWindows/Buttons/Outline/outline-button-disabled");
        }

        public void OnDeletePress()
        {
            // Passes the row itself, and the popup works out which device to delete.
            Parent.DeleteManualDevice(this);
        }

        private void OnDestroy()
        {
            // Detaches the handlers so the delete button keeps no delegates pointing at this
            // destroyed row; this relies on Awake having cached the button.
            _deleteCustomButton.OnSelected -= SetColorWhenCrossSelected;
            _deleteCustomButton.OnDeselected -= SetColorWhenCrossDeselected;
        }
    }
}
