namespace Jalbelio.Analytics
{
    /// <summary>
    /// A table of the database, reached through its DBHelper.
    /// </summary>
    public abstract class DBTableBase
    {
        protected DBHelper dbHelper;

        public DBTableBase(DBHelper dbHelper)
        {
            this.dbHelper = dbHelper;
        }

        public abstract int GetVersion();

        public abstract string GetTableName();

        public abstract void AtUpdate(int oldVersion);
    }
}
