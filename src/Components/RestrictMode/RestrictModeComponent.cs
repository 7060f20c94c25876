/*
 * On start, adds two KceeHelper components, each given its own key sequence and a new UnityEvent.
 * When a sequence is entered, its listener switches RvolutionBusiness to either the Integrator or
 * the Standard mode.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Assets.Scripts.Components.RestrictMode
{
    public class RestrictModeComponent : MonoBehaviour
    {
        void Start()
        {
            InitAdminCodeCatchers();
        }

        private void InitAdminCodeCatchers()
        {
            // Two separate KceeHelper components are added to the same GameObject, one for each
            // sequence.
            var intCC = this.gameObject.AddComponent<KceeHelper>();
            intCC.keycodes = KceeHelper.GetIntegratorCode();
            intCC.onKc = new UnityEvent();
            intCC.onKc.AddListener(() =>
            {
                RvolutionBusiness.Instance.ChangeCurrentMode(RvolutionBehaviourModeEnum.Integrator);
            });

            var stdCC = this.gameObject.AddComponent<KceeHelper>();
            stdCC.keycodes = KceeHelper.GetStandardCode();
            stdCC.onKc = new UnityEvent();
            stdCC.onKc.AddListener(() =>
            {
                RvolutionBusiness.Instance.ChangeCurrentMode(RvolutionBehaviourModeEnum.Standard);
            });
        }
    }

}
