/*
 * Keeps analytics rows in memory and hands them out in batches, like the database table. GetEvents
 * moves up to the requested count off the front of storage into queue. DeleteQueuedEvents drops
 * the queue, and ResetQueuedEvents puts it back at the front so those rows come out first again.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalbelio.Base;

namespace Jalbelio.Analytics
{
    public class MHAnalyticsTableMemory : MHModel, IMHAnalyticsStorage
    {
        protected List<MHAnalyticsSchema> storage = new List<MHAnalyticsSchema>(50);
        protected List<MHAnalyticsSchema> queue;

        public int InsertAll(List<MHAnalyticsSchema> items)
        {
            this.storage.AddRange(items);
            return items.Count;
        }

        public List<MHAnalyticsSchema> GetEvents(int wantedCount)
        {
            int count = Mathf.Min(wantedCount, this.storage.Count);
            // A count of zero or less, or empty storage, gives null rather than an empty list.
            if (count <= 0)
            {
                return null;
            }
            List<MHAnalyticsSchema> list = new List<MHAnalyticsSchema>(this.storage.GetRange(0, count));
            this.storage.RemoveRange(0, count);
            // Adds to any earlier batch still queued, so a reset puts back every batch handed out.
            if (this.queue == null)
            {
                this.queue = new List<MHAnalyticsSchema>();
            }
            this.queue.AddRange(list);
            return list;
        }

        public void DeleteQueuedEvents()
        {
            if (this.queue == null)
            {
                return;
            }
            this.queue.Clear();
        }

        public void ResetQueuedEvents()
        {
            if (this.queue == null)
            {
                return;
            }
            // Queued rows go ahead of any inserted since, so the oldest stay first.
            this.storage.InsertRange(0, queue);
            this.queue.Clear();
        }
    }
}
