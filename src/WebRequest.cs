/*
 * Sends a form-encoded POST through one shared HttpClient and reports the result on Unity's main
 * loop. Execute merges the headers, creates one hidden Runner on first use that is kept across
 * scene loads, and starts Deliver on it with the task returned by Send. Send turns every outcome,
 * failures included, into a Result, so the task never faults. Deliver polls the task once a frame
 * and picks the callback by status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// POSTs form parameters to the game's web API, with the client_session and client_device headers
/// (given headers override them). The answer goes to the callback on the main loop, in a later
/// frame: a 2xx status to OnSuccess, anything else to OnFail; status -1 means no answer came.
/// </summary>
public class WebRequest
{
    /// <summary>
    /// statusCode is -1 when the request threw (for example on a timeout), and response then holds
    /// the exception message instead of a body.
    /// </summary>
    public class Result
    {
        public int statusCode;
        public string response;

        public JSONNode GetResponseAsJSON()
        {
            return JSONNode.Parse(response);
        }
    }

    public class WebRequestCallback
    {
        public delegate void OnSuccess(Result result);
        public delegate void OnFail(Result result);

        public OnSuccess onSuccess;
        public OnFail onFail;

        public WebRequestCallback(OnSuccess onSuccess, OnFail onFail)
        {
            this.onSuccess = onSuccess;
            this.onFail = onFail;
        }
    }

    /// <summary>
    /// Hidden object whose coroutines wait for the answers.
    /// </summary>
    public class Runner : MonoBehaviour
    {
    }

    /// <summary>
    /// Shared by all requests; a request that runs longer than 20 seconds ends as a -1 result.
    /// </summary>
    static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
    static Runner runner;

    public void Execute(string url, Dictionary<string, string> parameters, WebRequestCallback callback)
    {
        Execute(url, parameters, callback, null);
    }

    public void Execute(string url, Dictionary<string, string> parameters, WebRequestCallback callback, Dictionary<string, string> headers)
    {
        HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, url);
        message.Content = new FormUrlEncodedContent(parameters);
        // The defaults go in first, so a caller's header with the same case-sensitive key replaces
        // them.
        Dictionary<string, string> allHeaders = new Dictionary<string, string>
        {
            { "client_session", MHSessionID.Get() },
            { "client_device", SystemInfo.deviceUniqueIdentifier }
        };
        if (headers != null)
        {
            foreach (KeyValuePair<string, string> header in headers)
            {
                allHeaders[header.Key] = header.Value;
            }
        }
        foreach (KeyValuePair<string, string> header in allHeaders)
        {
            message.Headers.TryAddWithoutValidation(header.Key, header.Value);
        }

        // A runner destroyed by Unity compares equal to null, so it is rebuilt here.
        if (runner == null)
        {
            GameObject go = new GameObject("WebRequest");
            go.hideFlags = HideFlags.HideAndDontSave;
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        runner.StartCoroutine(Deliver(Send(message), callback));
    }

    static async Task<Result> Send(HttpRequestMessage message)
    {
        try
        {
            // ConfigureAwait(false) lets the rest of Send run on a pool thread; results reach the
            // callbacks only through Deliver.
            using (HttpResponseMessage answer = await client.SendAsync(message).ConfigureAwait(false))
            {
                return new Result { statusCode = (int)answer.StatusCode, response = await answer.Content.ReadAsStringAsync().ConfigureAwait(false) };
            }
        }
        catch (Exception e)
        {
            return new Result { statusCode = -1, response = e.Message };
        }
    }

    static IEnumerator Deliver(Task<Result> task, WebRequestCallback callback)
    {
        do
        {
            // The coroutine yields before checking, so even a task that has already finished is
            // delivered in a later frame, never inside Execute.
            yield return null;
        } while (!task.IsCompleted);

        Result result = task.Result;
        // Only 2xx statuses succeed: 201 goes to onSuccess, while 404, 500 and -1 go to onFail.
        // Both callbacks must be non-null.
        if (result.statusCode >= 200 && result.statusCode < 300)
        {
            callback.onSuccess(result);
        }
        else
        {
            callback.onFail(result);
        }
    }
}
