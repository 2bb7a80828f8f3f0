/*
 * Row type holding an event's Data string and an IsQueued flag.
 */
namespace Jalbelio.Analytics
{
    public class MHAnalyticsSchema : DBSchemaBase
    {
        public string Data { get; set; }
        public int IsQueued { get; set; }
    }
}
