/*
 * Fills a statistics panel once on start by requesting the collection counts. If the result is
 * missing or not Success, it shows an error notification and leaves every text unchanged.
 * Otherwise it writes each count and then a one-line summary of server, collection alias and
 * account email taken from the saved configuration.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common.Results;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class CollectionStatsComponent : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private Text _moviesCount;

        [SerializeField]
        private Text _tvShowsCount;

        [SerializeField]
        private Text _seasonsCount;

        [SerializeField]
        private Text _episodesCount;

        [SerializeField]
        private Text _sagasCount;

        [SerializeField]
        private Text _moviesInCategories4kCount;

        [SerializeField]
        private Text _moviesInCategories3dCount;

        [SerializeField]
        private Text _userInformationsText;
        #endregion


        #region Start

        private IEnumerator Start()
        {
            GetStatisticsCollectionResult onResult = null;

            yield return VelmeLin.GetCollectionStats((res) => onResult = res);

            // A null result also covers a request that finished without ever invoking its
            // callback.
            if (onResult == null || onResult.ErrorCode != Rvolution.Api.Common.ErrorCode.Success)
            {
                NotificatorComponent.Instance.Show("CollectionStats.Failed", NotificationType.Error);
                yield break;
            }

            // Each count is written in the default ToString form, with no localisation or
            // grouping.
            _moviesCount.text = onResult.MovieCount.ToString();
            _tvShowsCount.text = onResult.TvShowsCount.ToString();
            _seasonsCount.text = onResult.SeasonsCount.ToString();
            _episodesCount.text = onResult.EpisodesCount.ToString();
            _sagasCount.text = onResult.SagasCount.ToString();
            _moviesInCategories4kCount.text = onResult.MoviesInCategories4kCount.ToString();
            _moviesInCategories3dCount.text = onResult.MoviesInCategories3dCount.ToString();
            SetUserInformationsValue(RvolutionBusiness.Instance.Configuration.Email, RvolutionBusiness.Instance.Configuration.ServerName, RvolutionBusiness.Instance.Configuration.LastCollectionUsedAlias);
        }

        /// <summary>
        /// Builds three translated format strings, each filling {0} with its value, and joins them
        /// with a spaced slash in server, collection, account order.
        /// </summary>
        private void SetUserInformationsValue(string email, string serverName, string collectionName)
        {
            _userInformationsText.text = string.Format(LocalizationComponent.TranslateText("CollectionStats.ServerName"), serverName);
            _userInformationsText.text += "   /   " + string.Format(LocalizationComponent.TranslateText("CollectionStats.CollectionName"), collectionName);
            _userInformationsText.text += "   /   " + string.Format(LocalizationComponent.TranslateText("CollectionStats.AccountName"), email);
        }
        #endregion
    }
}
