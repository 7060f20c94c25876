using System.Collections;
using Assets.Scripts.Business;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Synopsis
{
    /// <summary>
    /// Component used to set a seen state
    /// </summary>
    public class SeenStateComponent : MonoBehaviour
    {
        /// <summary>
        /// Logo of the button
        /// </summary>
        [SerializeField]
        private Image _logo;

        /// <summary>
        /// Set the seen state
        /// </summary>
        /// <param name="seenState">The seen state</param>
        /// <returns></returns>
        public IEnumerator SetValue(SeenState seenState)
        {
            // The unseen sprite is the default for every state other than Ongoing and Seen.
            var spriteName = "ContextualViews/Synopsis/SeenState/unseenSyno";
            if (seenState == SeenState.Ongoing)
            {
                spriteName = "ContextualViews/Synopsis/SeenState/ongoingSyno";
            }
            else if (seenState == SeenState.Seen)
            {
                spriteName = "ContextualViews/Synopsis/SeenState/seenSyno";
            }

            yield return RvolutionBusiness.Instance.GetSpriteFromBundle(spriteName, (sprite) =>
            {
                this._logo.sprite = sprite;
            });
        }
    }
}
