// Stand-in for LeanLoader (Dented Pixel), written for this project to run the game under .NET: it
// downloads an image over HTTP and hands it on as a (blank) texture on the main loop, a frame after
// the answer, keeping it when the cache is asked for; a failed download goes to the error callback.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class LLOptions
{
    internal Action<Texture2D> onLoad;
    internal Action<string> onError;
    internal bool useCache;

    public LLOptions setOnLoad(Action<Texture2D> onLoad)
    {
        this.onLoad = onLoad;
        return this;
    }

    public LLOptions setOnError(Action<string> onError)
    {
        this.onError = onError;
        return this;
    }

    public LLOptions setUseCache(bool useCache)
    {
        this.useCache = useCache;
        return this;
    }
}

public class LeanLoader : MonoBehaviour
{
    static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
    static readonly Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();
    static LeanLoader runner;

    public static void load(string url, LLOptions options)
    {
        Texture2D cached;
        if (options.useCache && cache.TryGetValue(url, out cached))
        {
            options.onLoad?.Invoke(cached);
            return;
        }
        if (runner == null)
        {
            runner = new GameObject("LeanLoader").AddComponent<LeanLoader>();
        }
        runner.StartCoroutine(Wait(client.GetByteArrayAsync(url), url, options));
    }

    static IEnumerator Wait(Task<byte[]> download, string url, LLOptions options)
    {
        while (!download.IsCompleted)
        {
            yield return null;
        }
        if (download.Status != TaskStatus.RanToCompletion)
        {
            options.onError?.Invoke(download.Exception?.GetBaseException().Message ?? "cancelled");
            yield break;
        }
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(download.Result);
        if (options.useCache)
        {
            cache[url] = texture;
        }
        options.onLoad?.Invoke(texture);
    }
}
