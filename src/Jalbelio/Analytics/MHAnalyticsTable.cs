/*
 * Stores analytics rows in a database table through dbHelper and hands them out in batches.
 * GetEvents reads the oldest unqueued rows by Id and marks that many as queued. DeleteQueuedEvents
 * then removes the marked rows, while ResetQueuedEvents sets them back to unqueued so a later
 * GetEvents returns them again. Query failures are logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalbelio.Analytics
{
    public class MHAnalyticsTable : DBTableBase, IMHAnalyticsStorage
    {
        public MHAnalyticsTable(DBHelper dbHelper) : base(dbHelper)
        {

        }

        public override int GetVersion()
        {
            return 1;
        }

        public override string GetTableName()
        {
            return typeof(MHAnalyticsSchema).Name;
        }

        public override void AtUpdate(int oldversion) { }

        public int InsertAll(List<MHAnalyticsSchema> items)
        {
            return dbHelper.InsertAll<MHAnalyticsSchema>(items);
        }

        public List<MHAnalyticsSchema> GetEvents(int count)
        {
            List<MHAnalyticsSchema> result;
            try
            {
                // Rows come oldest first by Id; count is added to the SQL as a number, so 20 gives
                // LIMIT 20.
                result = dbHelper.Query<MHAnalyticsSchema>(
                    "SELECT * FROM MHAnalyticsSchema WHERE IsQueued = 0 ORDER BY Id LIMIT " + count);
                if (result != null && result.Count > 0)
                {
                    // Repeats the same ordered subquery with the number of rows actually read, so
                    // reading 7 rows under a limit of 20 marks 7 rows.
                    dbHelper.Execute("UPDATE MHAnalyticsSchema SET IsQueued = 1 WHERE Id IN " +
                        "(SELECT Id FROM MHAnalyticsSchema WHERE IsQueued = 0 ORDER BY Id LIMIT " + result.Count + ")");
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("Failed to get events! " + e.Message);
                // On any failure the caller gets null, not a partial list.
                result = null;
            }
            return result;
        }

        public void DeleteQueuedEvents()
        {
            try
            {
                dbHelper.Execute("DELETE FROM MHAnalyticsSchema WHERE IsQueued = 1");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError("Could not execute DeleteQueuedEvents " + ex.Message);
            }
        }

        public void ResetQueuedEvents()
        {
            try
            {
                dbHelper.Execute("UPDATE MHAnalyticsSchema SET IsQueued = 0 WHERE IsQueued = 1");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError("Could not execute ResetQueuedEvents " + ex.Message);
            }
        }
    }
}
