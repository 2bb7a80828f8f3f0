namespace Jalbelio.Analytics
{
    /// <summary>
    /// A table of the database: its stored version is brought to GetVersion, and AtUpdate runs when
    /// an older version was stored.
    /// </summary>
    public abstract class DBTableBase
    {
        protected DBHelper dbHelper;

        public DBTableBase(DBHelper dbHelper)
        {
            this.dbHelper = dbHelper;
            int oldVersion = dbHelper.SetTableVersion(GetTableName(), GetVersion());
            if (oldVersion > 0 && oldVersion < GetVersion())
            {
                AtUpdate(oldVersion);
            }
        }

        public abstract int GetVersion();

        public abstract string GetTableName();

        public abstract void AtUpdate(int oldVersion);
    }
}
