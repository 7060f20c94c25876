/*
 * Renders one downloadable subtitle in a list: the file name plus a row of icon and text details
 * rebuilt from the model on each Refresh. Focus shows a selector and passes the model's language
 * to the data context so it can set the language title. Pointer enter and exit go through the
 * parent list's selection by index, and Select hands the model to the data context's
 * DownloadSubtitle.
 */
using System;
using Assets.Scripts.Components.ScrollList;
using Rvolution.Api.Common;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Subtitles
{
    public class DownloadSubtitleElement : AbstractScrollListElementComponent<SearchSubtitleElement, DownloadSubtitleComponent>, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private GameObject _selector;
        [SerializeField] private Text _subtitleTitle;
        [SerializeField] private Transform _detailsContainer;

        public override void Focused()
        {
            _selector.SetActive(true);
            // Blank languages are skipped, so the title keeps whatever value it had before.
            if (!string.IsNullOrWhiteSpace(Model.Language))
                ScrollListParent.DataContext.SetLanguageTitle(Model.Language);
        }

        public override void Refresh()
        {
            _subtitleTitle.text = Model.FileName;
            SetDetails();
        }

        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, so old detail objects stay under
        /// the container until then, alongside the new ones.
        /// </summary>
        private void SetDetails()
        {
            // Supprimer tous les anciens détails
            foreach (Transform child in _detailsContainer.transform)
                Destroy(child.gameObject);
            
            // Créer les détails nécessaires
            if (Model.IsForced)
            {
                // Each detail is a new instance of the SubtitleDetail prefab parented to the
                // container, so the order of these blocks is the order on screen.
                GameObject instantiatedSubtitleDetailObject = Instantiate(Resources.Load("ContextualViews/DownloadSubtitle/SubtitleDetail"), _detailsContainer.transform) as GameObject;
                instantiatedSubtitleDetailObject.GetComponent<SubtitleDetail>().SetSubtitleDetail(SubtitleDetailIconEnum.None, "Forced");
            }

            // The frequency is shown only if it parses as a positive number in the current
            // culture: "25" becomes "25 Hz", while "0" or non-numeric text adds nothing.
            if (!string.IsNullOrWhiteSpace(Model.Frequency) && float.TryParse(Model.Frequency, out float frequency) && frequency > 0)
            {
                GameObject instantiatedSubtitleDetailObject = Instantiate(Resources.Load("ContextualViews/DownloadSubtitle/SubtitleDetail"), _detailsContainer.transform) as GameObject;
                instantiatedSubtitleDetailObject.GetComponent<SubtitleDetail>().SetSubtitleDetail(SubtitleDetailIconEnum.None, frequency + " Hz");
            }
            
            // Votes, rating and download counts are shown as the raw text, with no parsing.
            if (!string.IsNullOrWhiteSpace(Model.NumberOfVotes))
            {
                GameObject instantiatedSubtitleDetailObject = Instantiate(Resources.Load("ContextualViews/DownloadSubtitle/SubtitleDetail"), _detailsContainer.transform) as GameObject;
                instantiatedSubtitleDetailObject.GetComponent<SubtitleDetail>().SetSubtitleDetail(SubtitleDetailIconEnum.Votes, Model.NumberOfVotes);
            }
            
            if (!string.IsNullOrWhiteSpace(Model.Note))
            {
                GameObject instantiatedSubtitleDetailObject = Instantiate(Resources.Load("ContextualViews/DownloadSubtitle/SubtitleDetail"), _detailsContainer.transform) as GameObject;
                instantiatedSubtitleDetailObject.GetComponent<SubtitleDetail>().SetSubtitleDetail(SubtitleDetailIconEnum.Rating, Model.Note);
            }
            
            if (!string.IsNullOrWhiteSpace(Model.NumberOfDownload))
            {
                GameObject instantiatedSubtitleDetailObject = Instantiate(Resources.Load("ContextualViews/DownloadSubtitle/SubtitleDetail"), _detailsContainer.transform) as GameObject;
                instantiatedSubtitleDetailObject.GetComponent<SubtitleDetail>().SetSubtitleDetail(SubtitleDetailIconEnum.Downloads, Model.NumberOfDownload);
            }

            if (Model.IsHearingImpairedCompliant)
            {
                GameObject instantiatedSubtitleDetailObject = Instantiate(Resources.Load("ContextualViews/DownloadSubtitle/SubtitleDetail"), _detailsContainer.transform) as GameObject;
                // Passing null text makes SubtitleDetail hide its label, so this entry and the AI
                // entry show an icon only.
                instantiatedSubtitleDetailObject.GetComponent<SubtitleDetail>().SetSubtitleDetail(SubtitleDetailIconEnum.IsHearingImpairedCompliant, null);
            }
            
            if (Model.IsAiTranslated)
            {
                GameObject instantiatedSubtitleDetailObject = Instantiate(Resources.Load("ContextualViews/DownloadSubtitle/SubtitleDetail"), _detailsContainer.transform) as GameObject;
                instantiatedSubtitleDetailObject.GetComponent<SubtitleDetail>().SetSubtitleDetail(SubtitleDetailIconEnum.AI, null);
            }
        }

        public void RecalculateSize()
        {
            GetComponent<Layout.GridElement>().Recalculate();
        }

        public override void Unfocused()
        {
            _selector.SetActive(false);
        }

        public void Select()
        {
            ScrollListParent.DataContext.DownloadSubtitle(Model);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Selection is routed through the parent list by index rather than by calling Focused
            // directly.
            ScrollListParent.SelectElementAtIndex(Index, true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Leaving the element clears any selection in the list, not just this element's.
            ScrollListParent.UnselectAnyElement();
        }
    }
}
