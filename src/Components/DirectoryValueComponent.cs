/*
 * Renders one entry of a folder or device list and routes its click to the owning
 * FolderSelectComponent according to ElementType. Deletable entries have two states, and Update,
 * OnClick and the arrow handlers all share that state. Right arrow arms deletion, and up, down or
 * left disarm it. Update recolors the label and the delete marker to show which state holds.
 * Clicking an armed folder entry clears the manual host name flag on a credential, saves the
 * configuration, has the parent rebuild its device list and destroys this entry. Other code calls
 * SetTextFromPath and InitNavigation to fill the entry and link it to its neighbours.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.FolderMobile;
using Assets.Scripts.Controllers;
using Assets.Scripts.Framework;
using Rvolution.Api.Common.Results;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class DirectoryValueComponent : MonoBehaviour
    {
        public Text Text;
        public GameObject DeleteTriggerObject;

        public FolderSelectComponent Parent;

        /// <summary>
        /// Folder handed back to the parent when a non-armed folder entry is clicked; only
        /// SetTextFromPath sets it.
        /// </summary>
        private FolderInfo _pathKeeper;

        public FolderSelectElementType ElementType;

		/// <summary>
		/// Start reads this to show or hide the delete marker, so it must be set before this
		/// object's first frame.
		/// </summary>
		public bool deletable { get; set; }
		/// <summary>
		/// True means a click opens the folder, and false means the next click deletes it. The
		/// arrow handlers change it only while this entry is selected and deletable.
		/// </summary>
		private bool DefaultState = true;


		private void Start()
		{
			DeleteTriggerObject.SetActive(this.deletable);
            // These are static events, and OnDestroy removes each subscription so a destroyed
            // entry no longer receives input.
            InputsController.OnUp += this.BackToDefaultState;
            InputsController.OnDown += this.BackToDefaultState;
            InputsController.OnLeft += this.BackToDefaultState;
            InputsController.OnRight += this.EnableToDelete;
        }

		private void OnDestroy()
		{
            InputsController.OnUp -= this.BackToDefaultState;
            InputsController.OnDown -= this.BackToDefaultState;
            InputsController.OnLeft -= this.BackToDefaultState;
            InputsController.OnRight -= this.EnableToDelete;
        }

		void Update()
		{
            // Every frame, an unselected entry is fully gray. A selected entry shows white on
            // whichever part, label or delete marker, a click would act on.
            if (EventSystem.current.currentSelectedGameObject != this.gameObject)
            {
                this.Text.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                DeleteTriggerObject.GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            }
            else if(!this.deletable)
            {
                this.Text.color = new Color(1f, 1f, 1f, 1.0f);
            }
            else if(this.DefaultState)
            {
                this.Text.color = new Color(1f, 1f, 1f, 1.0f);
                DeleteTriggerObject.GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            }
            else
            {
                this.Text.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                DeleteTriggerObject.GetComponent<Text>().color = new Color(1f, 1f, 1f, 1.0f);
            }
        }

        public void OnClick()
        {
            switch (ElementType)
            {
                case FolderSelectElementType.Folder:
                    // An entry that is not deletable, or not armed, always opens the folder.
                    if (!this.deletable || this.DefaultState)
                    {
                        Parent.OnChoiceElemenCoroutine(_pathKeeper);
                    }
                    else
                    {
                        try
                        {
                            // The credential is looked up by this GameObject's name. When no
                            // credential is found, the flag change is skipped but the
                            // configuration is still saved and the list rebuilt.
                            var cred = RvolutionBusiness.Instance.Configuration.GetCredential(name);
                            if (cred != null)
                            {
                                cred.IsHostNameManual = false;
                            }

                            RvolutionBusiness.Instance.SaveConfiguration();
                            // The coroutine is started on the parent because this object is
                            // destroyed on the next line, and coroutines started on it would stop
                            // with it.
                            Parent.StartCoroutine(Parent.InitDeviceList());
                            Destroy(gameObject);
                        }
                        catch
                        {
                            Debug.Log("Suppression du directory value a échoué");
                        }
					}
                    break;
                case FolderSelectElementType.AddSettingsFolder:
                    Parent.OnConfirmPress();
                    break;
                case FolderSelectElementType.AddManualDevice:
                    Parent.OnAddDevicePress();
                    break;
            }
        }

        public void EnableToDelete()
        {
            // Every entry receives the static arrow events, so each handler first checks that this
            // entry is the selected one before changing its state.
            if (EventSystem.current.currentSelectedGameObject == this.gameObject && this.deletable)
            {
                this.DefaultState = false;
            }
        }


        public void BackToDefaultState()
        {
            if (EventSystem.current.currentSelectedGameObject == this.gameObject && this.deletable)
            {
                this.DefaultState = true;
            }
        }

		public void SetTextFromPath(FolderInfo folder)
		{
			_pathKeeper = folder;
			Text.text = folder.ToString();
		}

        public void InitNavigation()
        {
            // Explicit mode uses only the four links below. OnUp to OnRight must be assigned
            // before this call, and a null link allows no movement in that direction.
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
