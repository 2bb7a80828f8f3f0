namespace Jalbelio.Analytics
{
    /// <summary>
    /// Base of a table row: Id is the auto-increment key that orders the rows.
    /// </summary>
    public class DBSchemaBase
    {
        public int Id { get; set; }
    }
}
