/*
 * Checks internet reachability by sending HEAD requests to a fixed list of URLs on parallel
 * background threads, and reports success if any one of them answers. CheckForInternet starts
 * CheckForInternetCoroutine on the root controller unless a check is already running. The
 * coroutine launches one ThreadedMethod per URL and polls every frame until a thread sets
 * _isResponse or all threads have ended. It then copies the outcome to IsInternetAvailable and
 * aborts the remaining threads. WaitEndOfCheck lets other coroutines wait for that result.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net;
using Assets.Scripts.Controllers;
using Assets.Scripts.Business;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;
using System.Threading;

public class ConnectivityHelper
{
    private int _timeout = 10;
    private string[] _urls = {"http://google.com/", "http://www.baidu.com/", "http://yandex.com/"};

    /// <summary>
    /// Keyed by URL. IsRequestRunning prunes finished entries, and StopRequests aborts and clears
    /// them all.
    /// </summary>
    private Dictionary<string, ThreadedMethod> _requestsRunning = new Dictionary<string, ThreadedMethod>();

    private static ConnectivityHelper _instance;
    public static ConnectivityHelper Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ConnectivityHelper();  
            }

            return _instance;
        }
    }

    public bool IsInternetAvailable;
    public bool IsFirstCheckDone;
    /// <summary>
    /// Set from the worker threads when any request succeeds; StopRequests resets it so an earlier
    /// result never carries into a new check.
    /// </summary>
    private bool _isResponse;
    private bool _isCoroutineRunning;

    public void CheckForInternet()
    {
        if (_isCoroutineRunning)
        {
            return;
        }

        RootController.Instance?.StartCoroutine(CheckForInternetCoroutine());
    }

    private IEnumerator CheckForInternetCoroutine()
    {
        _isCoroutineRunning = true;
        // Aborts leftovers first, so the dictionary starts empty and every URL gets a fresh
        // thread.
        StopRequests();

        foreach (string url in _urls)
        {
            if (!_requestsRunning.ContainsKey(url))
            {
                _requestsRunning.Add(url, CheckUrlConnection(url));
            }
        }

        while (!_isResponse && IsRequestRunning())
        {
            yield return null;
        }

        IsInternetAvailable = _isResponse;

        StopRequests();
        _isCoroutineRunning = false;
    }

    private bool IsRequestRunning()
    {
        if (_requestsRunning == null)
        {
            return false;
        }

        List<string> keysToDelete = new List<string>();

        bool isRunning = false;

        foreach (var request in _requestsRunning)
        {
            if (request.Value.IsRunning())
            {
                isRunning = true;
            }
            else
            {
                keysToDelete.Add(request.Key);
            }
        }
        // Removal happens after the loop because a Dictionary cannot be modified while it is being
        // enumerated.
        foreach (var key in keysToDelete)
        {
            _requestsRunning.Remove(key);
        }

        return isRunning;
    }

    public IEnumerator WaitEndOfCheck()
    {
        while (_isCoroutineRunning)
        {
            yield return null;
        }
    }

    private ThreadedMethod CheckUrlConnection(string url)
    {
        return new ThreadedMethod(() =>
        {
            var request = (HttpWebRequest) WebRequest.Create(url);
            // 10 seconds in milliseconds. The thread is allowed 11 seconds (_timeout + 1), so the
            // request's own timeout fires first.
            request.Timeout = _timeout * 1000; 
            request.Method = "HEAD";

            try
            {
                request.GetResponse();
                _isResponse = true;
            }
            catch (System.Exception e)
            {
                // Aborts caused by StopRequests end the thread quietly instead of being logged as
                // errors.
                if (e is ThreadAbortException || e.InnerException is ThreadAbortException)
                {
                    return;
                }

                Debug.LogError("Error while checking internet connectivity : " + e);  
            }
        }, new System.TimeSpan(0, 0, _timeout + 1)) {IsAbortExceptionsMessagesHidden = true};
    }

    private void StopRequests()
    {
        if (_requestsRunning == null)
        {
            return;
        }

        foreach (var request in _requestsRunning)
        {
            request.Value.Abort();
        }
        _requestsRunning.Clear();
        _isResponse = false;
    }
}
