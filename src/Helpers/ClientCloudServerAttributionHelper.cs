/*
 * Picks the cloud server address for the client and stores it through SetServerUrl. The configured
 * address is tried first, but only in Cloud runtime and only when the number parsed from it equals
 * the minor part of UnityVersion.Version. Otherwise, or when that try yields no result, each URL
 * of the cloud server list for the current cloud version is tried in order. The first non-null
 * attribution result wins. Each step is a coroutine that yields on the request before reading the
 * value its callback captured.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Business;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Helpers;
using Rvolution.Api.Common.Results;
using Rvolution.Api.Common.UdpMessage;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class ClientCloudServerAttributionHelper
    {
        public IEnumerator ComputeCloudServerAttribution()
        {
            // Stays null unless the settings URL is tried and answers; null is what sends the flow
            // to the server list below.
            ServerAttributionResult serverAttributionResult = null;
            var cloudServerAttributionHelper = new CloudServerAttributionHelper();

            // Get The Current Cloud Version
            RvolutionBusiness.GetCurrentCloudVersion();

            // Try the setting URL
            if (RvolutionBusiness.Instance.Configuration.ServerRuntimeType == ServerRuntimeType.Cloud)
            {
                var serverVersion = 0;
                try
                {
                    // The first match of a digit, a hyphen, then digits gives the trailing digits,
                    // e.g. "a1-12" gives 12.
                    serverVersion = int.Parse(Regex.Matches(RvolutionBusiness.Instance.Configuration.Ip, @"\d-(\d+)").First().Groups[1].Value);
                }
                catch (Exception e)
                {
                    // With no match First throws, so the error is logged and serverVersion stays
                    // 0, which then only passes the test when the minor version is 0.
                    Debug.LogError(e);
                }

                // Test only server compatible with client version (ex: cloud-allcdn-8)
                if (serverVersion == new Version(UnityVersion.Version).Minor)
                {
                    // Yielding the nested enumerator makes this coroutine wait until
                    // TryCloudServerUrl has finished and called back.
                    yield return TryCloudServerUrl(RvolutionBusiness.Instance.Configuration.Ip, result =>
                    {
                        serverAttributionResult = result;
                    });
                }
            }

            if (serverAttributionResult != null)
            {
                RvolutionBusiness.Instance.SetServerUrl(serverAttributionResult.ServerAddress);
            }
            else
            {
                // If We can't choose a configuration in settings, we choose one in Cloud Server Url List
                yield return TestAllServersUrl(cloudServerAttributionHelper.GetCloudServersUrlList(RvolutionBusiness.GetCurrentCloudVersion()),
                    result =>
                    {
                        // Only called with the first non-null result; if every URL fails, or the
                        // list is empty, the server URL is not set here.
                        RvolutionBusiness.Instance.SetServerUrl(result?.ServerAddress);
                    });
            }
        }

        public IEnumerator TryCloudServerUrl(string ipAddress, Action<ServerAttributionResult> OnResult)
        {
            // Without a callback, no request is made at all.
            if (OnResult == null) yield break;

            ServerAttributionResult requestResult = null;
            yield return RvolutionCloudClient.GetServerAttributionTask(
                ipAddress,
                result => { requestResult = result; });
            // The callback gets null when the request produced no result, which the caller treats
            // as failure.
            OnResult(requestResult);
        }

        IEnumerator TestAllServersUrl(
            List<string> cloudServersUrlList,
            Action<ServerAttributionResult> OnResult)
        {
            if (OnResult == null) yield break;
            ServerAttributionResult requestResult = null;
            foreach (var url in cloudServersUrlList)
            {
                yield return RvolutionCloudClient.GetServerAttributionTask(
                    url,
                    result => { requestResult = result; });

                // The captured result is checked after each request, so the loop stops at the
                // first server that answers and later URLs are never requested.
                if (requestResult != null)
                {
                    OnResult(requestResult);
                    break;
                }
            }
        }
    }
}
