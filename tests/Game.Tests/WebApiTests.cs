using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Jalbelio.Events;
using Jalbelio.SplitTests;
using UnityStandIn;
using Xunit;

/// <summary>
/// Starts the web API stand-in for each test on a free port that the settings point at, and stops
/// it after.
/// </summary>
public abstract class WithWebApi : IDisposable
{
    protected readonly Server.WebApi server = new Server.WebApi();
    protected readonly int port;

    protected WithWebApi()
    {
        PlayerLoop.Reset();
        port = FreePort();
        server.Start(port);
        ConfigManager.ConfigUrls.Mhapi_base = "http://127.0.0.1:" + port;
    }

    public void Dispose()
    {
        server.Stop();
    }

    /// <summary>
    /// A loopback port that nothing listens on.
    /// </summary>
    internal static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}

/// <summary>
/// The game's web client and its split tests against the web API stand-in, started here on a free
/// port that the settings point at.
/// </summary>
public class WebApiTests : WithWebApi
{

    /// <summary>
    /// Executes the request, checks that nothing answers before a frame runs, then ticks frames
    /// until the callback arrives on this thread.
    /// </summary>
    static WebRequest.Result Post(string path, Dictionary<string, string> parameters, Dictionary<string, string> headers = null)
    {
        WebRequest.Result got = null;
        bool succeeded = false;
        int thread = 0;
        new WebRequest().Execute(ConfigManager.ConfigUrls.Mhapi_base + path, parameters, new WebRequest.WebRequestCallback(
            r => { thread = Environment.CurrentManagedThreadId; got = r; succeeded = true; },
            r => { thread = Environment.CurrentManagedThreadId; got = r; }), headers);
        parameters["points"] = "100";
        Thread.Sleep(50);
        Assert.Null(got);
        Stopwatch clock = Stopwatch.StartNew();
        while (got == null && clock.Elapsed.TotalSeconds < 30)
        {
            PlayerLoop.Tick(PlayerLoop.FrameSeconds);
            Thread.Sleep(1);
        }
        Assert.NotNull(got);
        Assert.Equal(Environment.CurrentManagedThreadId, thread);
        Assert.Equal(got.statusCode >= 200 && got.statusCode < 300, succeeded);
        return got;
    }

    static Dictionary<string, string> Form(params string[] pairs)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        for (int i = 0; i < pairs.Length; i += 2)
        {
            form[pairs[i]] = pairs[i + 1];
        }
        return form;
    }

    [Fact]
    public void WithTheServerStoppedTheFailCallbackGetsNoAnswer()
    {
        server.Stop();
        WebRequest.Result result = Post("/leaderboard/v1/Ranks", Form("game", "editor", "type", "global_weekly", "points", "1"));
        Assert.Equal(-1, result.statusCode);
    }

    /// <summary>
    /// Boots the game and waits for its first split-test data.
    /// </summary>
    SplitTestsManager BootForSplitTests()
    {
        StartTests.Start();
        SplitTestsManager split = null;
        EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<SplitTestsManager>>(this, e => split = e.instance);
        LeaderboardTests.TickUntil(() => split != null && split.HasData());
        return split;
    }

    /// <summary>
    /// The app goes to the background for that long (the clock runs on) and comes back.
    /// </summary>
    static void Background(float seconds)
    {
        PlayerLoop.SetApplicationPaused(true);
        PlayerLoop.Tick(seconds);
        PlayerLoop.SetApplicationPaused(false);
    }

    [Fact]
    public void TheSplitTestsAreRefreshedAtAResumeOnlyOnceTheirDataIsOlderThanTheInterval()
    {
        SplitTestsManager split = BootForSplitTests();
        SplitTestServerData first = split.GetCurrentData();
        Assert.Single(first.allReferences);
        Assert.Equal(first.allReferences, (string[])MHPlayerPrefs.GetPref(PrefType.STRING_ARRAY, "split_tests_refs", null));
        List<SplitTestServerData> updates = new List<SplitTestServerData>();
        EventBus.Instance.AddListener<SplitTestChannel.SplitTestDataUpdate>(this, e => updates.Add(e.data));

        Background(15 * 60);
        Assert.False(split.requestInprogress);
        Background(60);
        Assert.True(split.requestInprogress);
        LeaderboardTests.TickUntil(() => !split.requestInprogress);
        LeaderboardTests.TickUntil(() => updates.Count == 1);
        Assert.Same(split.GetCurrentData(), updates[0]);
        Assert.Equal(first.allReferences, updates[0].allReferences);
    }
}
