/*
 * Checks that tracked analytics events are written to a SQLite queue file and handed on in batches
 * to an HTTP collector that the test runs on a free local port. Tests publish LogEvents on the
 * shared EventBus, advance game time with PlayerLoop.Tick and read the stored rows back through
 * DBHelper. Meanwhile the Collect thread records each posted batch's labels and replies with the
 * status in answer. The constructor must run before any sender starts, because it resets the loop
 * and listeners, points the persistent data path at a fresh temporary folder and points the
 * analytics URL at the collector; Dispose undoes this.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Web;
using Jalbelio.Analytics;
using Jalbelio.Events;
using Jalbelio.Events.TrackingChannel;
using MHAnalytics;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class AnalyticsTests : IDisposable
{
    /// <summary>
    /// The folder name is unique per test instance, so tests never share a database file.
    /// </summary>
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "analytics-" + Guid.NewGuid().ToString("N"));
    readonly HttpListener collector = new HttpListener();
    readonly List<string[]> batches = new List<string[]>();
    /// <summary>
    /// The collector replies with this status code: tests set 500 to make a hand-on fail and 200 to
    /// accept it.
    /// </summary>
    int answer = 200;

    public AnalyticsTests()
    {
        PlayerLoop.Reset();
        EventBus.Instance.ClearAllEventListeners();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        int port = WithWebApi.FreePort();
        collector.Prefixes.Add("http://127.0.0.1:" + port + "/");
        collector.Start();
        ConfigManager.ConfigUrls.Analytics_url = "http://127.0.0.1:" + port + "/events";
        new Thread(Collect) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        EventBus.Instance.ClearAllEventListeners();
        // Closing the listener makes the pending GetContext in Collect throw, which ends that
        // thread's loop.
        collector.Close();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        Directory.Delete(dataPath, true);
    }

    void Collect()
    {
        try
        {
            while (true)
            {
                HttpListenerContext context = collector.GetContext();
                // The body is form-encoded, and its events field holds a JSON array of objects;
                // only each object's label is kept per request.
                string body = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd())["events"];
                string[] labels = JsonDocument.Parse(body).RootElement.EnumerateArray().Select(e => e.GetProperty("label").GetString()).ToArray();
                lock (batches) batches.Add(labels);
                context.Response.StatusCode = answer;
                context.Response.Close();
            }
        }
        catch (Exception) { }
    }

    static void Track(string label)
    {
        // The first test finds value 3 and the extra zo=top again inside the stored row's JSON,
        // with the extra as a top-level property.
        EventBus.Instance.Publish(new LogEvent { category = "Game", action = "Play", label = label, value = 3, extras = new Dictionary<string, string> { { "zo", "top" } } });
    }

    List<MHAnalyticsSchema> Rows()
    {
        DBHelper db = new DBHelper(Path.Combine(dataPath, MHAnalyticsSender.DatabaseFile));
        List<MHAnalyticsSchema> rows = db.Query<MHAnalyticsSchema>("SELECT * FROM MHAnalyticsSchema ORDER BY Id");
        db.Close();
        return rows;
    }

    static void TickUntil(Func<bool> done)
    {
        // The limit is 10 seconds of real time. Each round advances game time by 0.1 and sleeps 5
        // ms so the collector thread can answer.
        DateTime end = DateTime.UtcNow.AddSeconds(10);
        while (!done())
        {
            Assert.True(DateTime.UtcNow < end, "timed out");
            PlayerLoop.Tick(0.1f);
            Thread.Sleep(5);
        }
    }

    int BatchCount()
    {
        lock (batches) return batches.Count;
    }

    static MHAnalyticsSender StartSender(float interval)
    {
        MHAnalyticsSender sender = new GameObject("Analytics").AddComponent<MHAnalyticsSender>();
        // With a batch size of 2, three tracked events go out as a batch of two and then a batch
        // of one.
        sender.batchSize = 2;
        sender.sendInterval = interval;
        return sender;
    }

    [Fact]
    public void TrackedEventsAreStoredAndHandedOnInBatchesAndAFailedHandOnRequeuesThem()
    {
        StartSender(1f);
        Track("Round 1");
        Track("Round 2");
        Track("Round 3");

        List<MHAnalyticsSchema> stored = Rows();
        Assert.Equal(3, stored.Count);
        Assert.All(stored, r => Assert.Equal(0, r.IsQueued));
        JsonElement first = JsonDocument.Parse(stored[0].Data).RootElement;
        Assert.Equal("Game", first.GetProperty("category").GetString());
        Assert.Equal(3, first.GetProperty("value").GetInt64());
        Assert.Equal("top", first.GetProperty("zo").GetString());

        answer = 500;
        // With 500, the first batch reaches the collector, but both of its rows must go back to
        // IsQueued 0 and none may be deleted.
        TickUntil(() => BatchCount() == 1 && Rows().All(r => r.IsQueued == 0));
        Assert.Equal(3, Rows().Count);

        answer = 200;
        TickUntil(() => Rows().Count == 0);
        // The failed batch Round 1, Round 2 is sent again in full before Round 3, and the rows are
        // deleted only once accepted.
        Assert.Equal(new[] { new[] { "Round 1", "Round 2" }, new[] { "Round 1", "Round 2" }, new[] { "Round 3" } }, batches);
    }

    [Fact]
    public void TheGamesEventsFromTheStartAreStoredAndHandedOnByTheBootScenesSender()
    {
        ConfigManager.ConfigMain.Screen_flow = typeof(AlraVex.MHScreenFlow).FullName;
        Host.Boot.Start();
        string[] started = { "", "No FB Connect", "new_uuid", "Splash Screen", "interstitial_before_nagging" };
        Assert.Equal(started, Rows().Select(r => JsonDocument.Parse(r.Data).RootElement.GetProperty("label").GetString()));

        PlayerLoop.Run(30f);
        TickUntil(() => Rows().Count == 0);
        Assert.Equal(new[] { started }, batches);
    }

    [Fact]
    public void ARestartHandsOnWhatWasNotHandedOnBefore()
    {
        // An interval of 1000 keeps this sender from sending while the test runs.
        MHAnalyticsSender first = StartSender(1000f);
        Track("a");
        Track("b");
        Track("c");
        DBHelper db = new DBHelper(Path.Combine(dataPath, MHAnalyticsSender.DatabaseFile));
        // Taking two events marks a and b as queued, as if a send were in flight when the sender
        // is destroyed.
        new MHAnalyticsTable(db).GetEvents(2);
        db.Close();
        UnityEngine.Object.Destroy(first.gameObject);
        PlayerLoop.Tick(0.1f);

        // The second sender still hands on a and b, so rows the first left queued become sendable
        // again and go first.
        StartSender(1f);
        TickUntil(() => Rows().Count == 0);
        Assert.Equal(new[] { new[] { "a", "b" }, new[] { "c" } }, batches);
    }

    [Fact]
    public void QueueStatementsOnASQLiteFile()
    {
        Directory.CreateDirectory(dataPath);
        DBHelper db = new DBHelper(Path.Combine(dataPath, "queue.sqlite"));
        db.CreateTable<MHAnalyticsSchema>();
        MHAnalyticsTable table = new MHAnalyticsTable(db);
        Func<List<MHAnalyticsSchema>, string> data = rows => string.Concat(rows.Select(r => r.Data));
        Assert.Empty(table.GetEvents(2));
        // GetEvents returns the oldest unqueued rows and marks them queued. ResetQueuedEvents
        // unmarks every row, and DeleteQueuedEvents removes the marked ones. Traced: ab, cd,
        // reset, abc, delete, leaving de even when asking for 10.
        table.InsertAll("abcde".Select(c => new MHAnalyticsSchema { Data = c.ToString() }).ToList());

        Assert.Equal("ab", data(table.GetEvents(2)));
        Assert.Equal("cd", data(table.GetEvents(2)));
        table.ResetQueuedEvents();
        Assert.Equal("abc", data(table.GetEvents(3)));
        table.DeleteQueuedEvents();
        Assert.Equal("de", data(table.GetEvents(10)));
        table.ResetQueuedEvents();
        Assert.Equal("de", data(db.Query<MHAnalyticsSchema>("SELECT * FROM MHAnalyticsSchema WHERE IsQueued = 0")));
        db.Close();
    }

    [Fact]
    public void GoogleAnalyticsGetsEachLogEventThroughTheTracker()
    {
        GameObject go = new GameObject("GoogleAnalytics");
        go.AddComponent<GoogleAnalyticsFather>();
        PlayerLoop.Tick(0.1f);
        PlayerLoop.Tick(0.1f);

        Track("Round 2");
        GoogleAnalyticsV4 ga = go.GetComponent<GoogleAnalyticsV4>();
        Assert.StartsWith("UA-", ga.trackingCode);
        GoogleAnalyticsV4.EventHit hit = Assert.Single(ga.eventHits);
        // The expected value is written 3L because object arrays compare boxed values with Equals,
        // and a boxed int 3 does not equal a long 3.
        Assert.Equal(new object[] { "Game", "Play", "Round 2", 3L }, new object[] { hit.category, hit.action, hit.label, hit.value });
    }
}
