using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Business;
using System;
using Rvolution.Api.Common;

namespace Assets.Scripts.Components.Synopsis
{
    /// <summary>
    /// Component to get logos for HDR and definition
    /// </summary>
    public class HdrAndDefinitionComponent : MonoBehaviour
    {
        /// <summary>
        /// Root object 
        /// </summary>
        [SerializeField]
        private GameObject _root;

        /// <summary>
        /// The technical logo prefab
        /// </summary>
        [SerializeField]
        private GameObject _technicalLogoPrefab;

        /// <summary>
        /// Display the logos for HDR and definition
        /// </summary>
        /// <param name="hdr">The HDR</param>
        /// <param name="height">The height</param>
        /// <returns>Coroutine</returns>
        public IEnumerator SetValue(string hdr, int height)
        {
            // Logos from a previous item are removed first. Definition is yielded before HDR, so
            // its badge comes first among the children.
            this.ClearLogos();

            yield return this.DetermineDefinition(height);

            yield return this.EnumerateHDRFound(hdr);
        }

        /// <summary>
        /// Display a logo for each HDR format found
        /// </summary>
        /// <param name="hdr">The HDR</param>
        /// <returns>Coroutine</returns>
        private IEnumerator EnumerateHDRFound(string hdr)
        {
            // A null, empty or whitespace HDR value shows a single SDR badge.
            if (string.IsNullOrWhiteSpace(hdr))
            {
                yield return this.InstantiateLogo("ContextualViews/Synopsis/HDR/sdr");
                yield break;
            }

            var anyFound = false;

            if (hdr.Contains("Dolby Vision"))
            {
                anyFound = true;
                // The matched text is removed so that later checks only see what is left.
                hdr = hdr.Replace("Dolby Vision", "");
                yield return this.InstantiateLogo("ContextualViews/Synopsis/HDR/dv");
            }

            if (hdr.Contains("HDR10+"))
            {
                anyFound = true;
                // Removing "HDR10+" keeps the HDR10 check from matching it again. "HDR10+ HDR10"
                // shows both badges, while "HDR10+" alone shows only one.
                hdr = hdr.Replace("HDR10+", "");
                yield return this.InstantiateLogo("ContextualViews/Synopsis/HDR/hdr10Plus");
            }

            if (hdr.Contains("HDR10"))
            {
                anyFound = true;
                hdr = hdr.Replace("HDR10", "");
                yield return this.InstantiateLogo("ContextualViews/Synopsis/HDR/hdr10");
            }

            if (hdr.Contains("HLG"))
            {
                anyFound = true;
                yield return this.InstantiateLogo("ContextualViews/Synopsis/HDR/hlg");
            }

            // A non-empty value with no recognised format also falls back to SDR.
            if (!anyFound)
            {
                yield return this.InstantiateLogo("ContextualViews/Synopsis/HDR/sdr");
                yield break;
            }
        }

        /// <summary>
        /// Instantiate a logo
        /// </summary>
        /// <param name="logoSprite">The logo name</param>
        /// <returns></returns>
        private IEnumerator InstantiateLogo(string logoSprite)
        {
            // The logo is instantiated before its sprite loads, so badge order follows call order
            // even though the sprite is assigned later.
            GameObject logo = Instantiate(this._technicalLogoPrefab, this._root.transform);
            yield return RvolutionBusiness.Instance.GetSpriteFromBundle(logoSprite, (sprite) =>
            {
                logo.GetComponent<Image>().sprite = sprite;
            });
        }

        /// <summary>
        /// Determine the definition that must be displayed
        /// </summary>
        /// <param name="height">The height</param>
        /// <returns></returns>
        private IEnumerator DetermineDefinition(int height)
        {
            // A height of 0 shows no definition badge at all.
            if (height == 0)
                yield break;
            // Heights are 576 for SD, 600 to 1088 inclusive for HD (so 1080 is HD), and above 1088
            // for UHD (for example 2160).
            if (height < 600)
            {
                yield return InstantiateLogo("ContextualViews/Synopsis/Definition/sd");
            }
            else if (height > 1088)
            {
                yield return InstantiateLogo("ContextualViews/Synopsis/Definition/uhd");
            }
            else
            {
                yield return InstantiateLogo("ContextualViews/Synopsis/Definition/hd");
            }
        }

        /// <summary>
        /// Destroy all logo
        /// </summary>
        private void ClearLogos()
        {
            foreach (Transform child in this._root.transform)
            {
                Destroy(child.gameObject);
            }
        }
    }
}
