/*
 * Sets up the top touch bar. Start shows it through the Animator's IsVisible flag, gives its Image
 * its own copy of the material with the Custom/Gradiant shader and wires four buttons to
 * short-press actions. The HasFocus check shared by every button returns true only while the
 * current active view has a BaseMenuComponent or a SynopsisComponent.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.TaskList;
using Assets.Scripts.Components.ScasError;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using UnityEngine;
using UnityEngine.UI;
using Shader = UnityEngine.Shader;

namespace Assets.Scripts.Components.TopBar
{
	public class TouchTopBarComponent : MonoBehaviour
	{
        private Animator _animator; 
        public TouchReceiverButton PreviousButton;
        public TouchReceiverButton MiscButton;
        public TouchReceiverButton RemoteButton;
        public TouchReceiverButton BackToSource;
        public Image BackToSourceIcon;

        private TaskLoaderComponent _taskLoader;
        private ScasErrorNotificatorComponent _scrapErrorNotificator;
        private TouchReceiver _touchBarReceiver;

        private void Start()
	    {
	        _animator = GetComponent<Animator>();
                        _animator.SetBool("IsVisible", true);
            // A new Material copied from the current one is assigned before any edits. The shader
            // and property changes below then apply only to this Image and not to the material it
            // shared.
            Material myMaterial = new Material(GetComponent<Image>().material);
            GetComponent<Image>().material = myMaterial;
            myMaterial.shader = Shader.Find("Custom/Gradiant");
            myMaterial.SetColor("_Color", Color.black);
            myMaterial.SetFloat("_Factor", .7f);
            myMaterial.SetFloat("_Inverse", 0);
            myMaterial.EnableKeyword("_MODE_VERTICAL");
            myMaterial.SetFloat("_XOffset", 0);
            myMaterial.SetFloat("_YOffset", 0);
            InitTouchComponents();
        }

        private void InitTouchComponents()
        {
            InitTouchButton(PreviousButton, GoToPreviousMenu);
            InitTouchButton(MiscButton, ShowMisc);
            InitTouchButton(RemoteButton, ShowVirtualRemote);
            InitTouchButton(BackToSource, BackToSourceApp);
            // A TouchReceiver is added at run time to the bar itself, with its StopRaycast flag
            // set.
            _touchBarReceiver = gameObject.AddComponent<TouchReceiver>();
            _touchBarReceiver.StopRaycast = true;
        }

        private void BackToSourceApp()
        {
            string lastsource = RvolutionBusiness.Instance.LaunchSource;
            // The launch source is opened as a URL only when it is non-empty.
            if(!string.IsNullOrEmpty(lastsource))
                Application.OpenURL(lastsource);
        }

        private void InitTouchButton(TouchReceiverButton receiver, System.Action shortPressAction)
        {
            // Each button gets no parent view and the same HasFocus delegate, so they all follow
            // the active view's type instead of a parent view.
            receiver.ParentView = null;
            receiver.HasFocus = HasFocus;
            receiver.OnShortPressAction = shortPressAction;
        }

        private bool HasFocus()
        {
            // Checks NavigationController's current active view each time it is called, so the
            // result follows navigation changes.
            return NavigationController.Instance.CurrentActiveView.GetComponent<BaseMenuComponent>() != null || NavigationController.Instance.CurrentActiveView.GetComponent<Synopsis.SynopsisComponent>() != null;
        }

        private void GoToPreviousMenu()
        {
            MenuManagerComponent.Instance.GoToPreviousMenu();
        }

        private void ShowMisc()
        {
            NavigationController.Instance.OnContextualMenuPerformed();
        }

        private void ShowVirtualRemote()
        {
            RvolutionController.Instance.ShowVirtualRemote();
        }
    }
}
