using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Jalbelio.Analytics;
using Jalbelio.Base;
using Jalbelio.Events.TrackingChannel;
using UnityEngine;

namespace MHAnalytics
{
    /// <summary>
    /// Queues every tracked LogEvent in the analytics table (a file under persistentDataPath, or
    /// memory when the file cannot be opened) and hands the queue on to the tracking service in
    /// batches, each a JSON array in the form parameter "events": a handed-on batch is deleted, a
    /// failed one is put back. Rows handed out but not handed on before a restart are put back at
    /// the next start.
    /// </summary>
    public class MHAnalyticsSender : MHBehaviour
    {
        public const string DatabaseFile = "analytics.sqlite";

        public int batchSize = 20;
        public float sendInterval = 30f;

        IMHAnalyticsStorage storage;
        DBHelper dbHelper;

        void Awake()
        {
            try
            {
                dbHelper = new DBHelper(Path.Combine(Application.persistentDataPath, DatabaseFile));
                dbHelper.CreateTable<MHAnalyticsSchema>();
                storage = new MHAnalyticsTable(dbHelper);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                storage = new MHAnalyticsTableMemory();
            }
            storage.ResetQueuedEvents();
            eventBus.AddListener<LogEvent>(this, AtLoggedEvent);
        }

        void Start()
        {
            base.Start();
            StartCoroutine(SendLoop());
        }

        void OnDestroy()
        {
            eventBus.RemoveAllListeners(this);
            if (dbHelper != null)
            {
                dbHelper.Close();
            }
        }

        void AtLoggedEvent(LogEvent e)
        {
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { "category", e.category }, { "action", e.action }, { "label", e.label }, { "value", e.value },
                { "magic_balance", e.magic_balance }, { "ai_level", e.ai_level }, { "timestamp", e.timestamp }
            };
            if (e.extras != null)
            {
                foreach (DictionaryEntry extra in e.extras)
                {
                    data[extra.Key.ToString()] = extra.Value;
                }
            }
            storage.InsertAll(new List<MHAnalyticsSchema> { new MHAnalyticsSchema { Data = JsonSerializer.Serialize(data) } });
        }

        /// <summary>
        /// Every sendInterval seconds, hands on batches until the queue is empty or a batch fails.
        /// </summary>
        IEnumerator SendLoop()
        {
            while (true)
            {
                yield return new WaitForSeconds(sendInterval);
                List<MHAnalyticsSchema> batch;
                while ((batch = storage.GetEvents(batchSize)) != null && batch.Count > 0)
                {
                    bool? handedOn = null;
                    new WebRequest().Execute(ConfigManager.ConfigUrls.Analytics_url,
                        new Dictionary<string, string> { { "events", "[" + string.Join(",", batch.Select(row => row.Data)) + "]" } },
                        new WebRequest.WebRequestCallback(result => handedOn = true, result => handedOn = false));
                    while (handedOn == null)
                    {
                        yield return null;
                    }
                    if (handedOn.Value)
                    {
                        storage.DeleteQueuedEvents();
                    }
                    else
                    {
                        Log("could not hand on " + batch.Count + " events, they stay queued");
                        storage.ResetQueuedEvents();
                        break;
                    }
                }
            }
        }
    }
}
