/*
 * Wraps one open SQLite connection and maps schema classes to tables by reflection. CreateTable
 * declares a table from T's public properties, InsertAll writes a list in one transaction, and
 * Query fills new T instances by matching result column names to property names. Id is left out of
 * every generated column list, so the table assigns it. Command binds values by position as @p0,
 * @p1 and so on, and the connection stays open until Close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace Jalbelio.Analytics
{
    /// <summary>
    /// An SQLite database file. A schema type has its table, named after the type, with Id as the
    /// auto-increment key and a column per other public property.
    /// </summary>
    public class DBHelper
    {
        readonly SqliteConnection connection;

        public DBHelper(string path)
        {
            // With pooling off, Close releases the database file rather than returning the
            // connection to a pool.
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
            connection.Open();
        }

        public void CreateTable<T>() where T : DBSchemaBase
        {
            // A string property becomes TEXT and any other type becomes INTEGER, e.g. properties
            // Name and Count give "Name TEXT, Count INTEGER".
            IEnumerable<string> columns = Columns<T>().Select(p => p.Name + (p.PropertyType == typeof(string) ? " TEXT" : " INTEGER"));
            // IF NOT EXISTS makes repeat calls harmless, but an existing table keeps its old
            // columns when T gains properties.
            Execute("CREATE TABLE IF NOT EXISTS " + typeof(T).Name + " (Id INTEGER PRIMARY KEY AUTOINCREMENT, " + string.Join(", ", columns) + ")");
        }

        /// <summary>
        /// Inserts the rows in one transaction; their Id is given by the table.
        /// </summary>
        public int InsertAll<T>(List<T> items) where T : DBSchemaBase
        {
            PropertyInfo[] columns = Columns<T>();
            // For properties A and B this builds "INSERT INTO T (A, B) VALUES (@p0, @p1)". Names
            // and values line up because both come from the same columns array.
            string sql = "INSERT INTO " + typeof(T).Name + " (" + string.Join(", ", columns.Select(p => p.Name)) +
                ") VALUES (" + string.Join(", ", columns.Select((p, i) => "@p" + i)) + ")";
            // Disposing the transaction without reaching Commit rolls back every row, so an
            // exception partway through leaves none inserted.
            using (SqliteTransaction transaction = connection.BeginTransaction())
            {
                foreach (T item in items)
                {
                    using (SqliteCommand command = Command(sql, columns.Select(p => p.GetValue(item)).ToArray()))
                    {
                        // Microsoft.Data.Sqlite requires a command to carry the pending
                        // transaction of its connection, or execution throws.
                        command.Transaction = transaction;
                        command.ExecuteNonQuery();
                    }
                }
                transaction.Commit();
            }
            // Returns the list's size, not a count of affected rows; an empty list commits an
            // empty transaction and returns 0.
            return items.Count;
        }

        public List<T> Query<T>(string sql) where T : DBSchemaBase, new()
        {
            List<T> rows = new List<T>();
            using (SqliteCommand command = Command(sql))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    T row = new T();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // Result columns with no property of the same name are skipped, and NULL
                        // values leave the property at its default.
                        PropertyInfo property = typeof(T).GetProperty(reader.GetName(i));
                        if (property != null && !reader.IsDBNull(i))
                        {
                            // Converts SQLite's stored types to the property type, e.g. an INTEGER
                            // read as long 5 becomes an int 5; a type that cannot be converted
                            // throws.
                            property.SetValue(row, Convert.ChangeType(reader.GetValue(i), property.PropertyType));
                        }
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

        public int Execute(string sql)
        {
            using (SqliteCommand command = Command(sql))
            {
                return command.ExecuteNonQuery();
            }
        }

        public void Close()
        {
            connection.Close();
        }

        SqliteCommand Command(string sql, params object[] values)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                // A null value is bound as DBNull.Value, because a parameter whose Value is null
                // cannot be executed.
                command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }
            return command;
        }

        static PropertyInfo[] Columns<T>()
        {
            // Takes the type's public properties, including inherited ones. The key is excluded by
            // name, so it must be a property called exactly Id.
            return typeof(T).GetProperties().Where(p => p.Name != "Id").ToArray();
        }
    }
}
