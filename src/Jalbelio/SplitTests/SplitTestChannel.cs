/*
 * An event announcing that split-test data arrived, carrying both the server data and the manager
 * that received it.
 */
using Jalbelio.Events;

namespace Jalbelio.SplitTests
{
    public class SplitTestChannel : GameEvent
    {
        public string channelName = "SplitTestChannel";

        /// <summary>
        /// The split-test data came back from the server.
        /// </summary>
        public class SplitTestDataUpdate : SplitTestChannel
        {
            public SplitTestsManager manager;
            public SplitTestServerData data;

            public SplitTestDataUpdate(SplitTestsManager manager, SplitTestServerData data)
            {
                this.manager = manager;
                this.data = data;
            }
        }
    }
}
