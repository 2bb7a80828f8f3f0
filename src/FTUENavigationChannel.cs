/*
 * Defines FTUE navigation events: a page-change event carrying the source and target page ids, and
 * two GameChannel events marking that the FTUE over-game screen opened or finished.
 */
using Jalbelio.Events;

public class FTUENavigationChannel : GameEvent
{
    public string channelName = "FTUENavigationChannel";

    public class FTUEPageChangeStarted : FTUENavigationChannel
    {
        public int fromPageId;
        public int toPageId;

        public FTUEPageChangeStarted(int fromPageId, int toPageId)
        {
            this.fromPageId = fromPageId;
            this.toPageId = toPageId;
        }
    }

    public class FtueOverGameOpened : GameChannel
    {
        public string functionName = "FtueOverGameOpened";
    }

    public class FtueOverGameFinished : GameChannel
    {
        public string functionName = "FtueOverGameFinished";
    }
}
