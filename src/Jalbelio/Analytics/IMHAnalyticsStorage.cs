using System.Collections.Generic;

namespace Jalbelio.Analytics
{
    /// <summary>
    /// The queue of tracked events waiting to be handed on: GetEvents hands out the oldest pending
    /// rows and marks them queued; DeleteQueuedEvents drops them, ResetQueuedEvents makes them pending.
    /// </summary>
    public interface IMHAnalyticsStorage
    {
        int InsertAll(List<MHAnalyticsSchema> items);
        List<MHAnalyticsSchema> GetEvents(int count);
        void DeleteQueuedEvents();
        void ResetQueuedEvents();
    }
}
