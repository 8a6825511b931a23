/*
 * Wraps one SQLiteCommand that every call reuses. Each method sets CommandText and clears the
 * parameters before running, so no parameters carry over from an earlier call. Select fills a
 * DataTable through an adapter, and Execute runs the given text unchanged. Insert and Update build
 * their column lists from the dictionary keys and bind the values as numbered parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace System.Data.SQLite
{
    /// <summary>
    /// Runs queries on an open SQLiteCommand; insert and update take their values as parameters.
    /// </summary>
    public class SQLiteHelper
    {
        private readonly SQLiteCommand m_cmd;

        public SQLiteHelper(SQLiteCommand cmd)
        {
            m_cmd = cmd;
        }

        public DataTable Select(string sql)
        {
            m_cmd.CommandText = sql;
            m_cmd.Parameters.Clear();
            DataTable table = new DataTable();
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(m_cmd))
            {
                adapter.Fill(table);
            }
            return table;
        }

        public int Execute(string sql)
        {
            m_cmd.CommandText = sql;
            m_cmd.Parameters.Clear();
            return m_cmd.ExecuteNonQuery();
        }

        public int Insert(string table, Dictionary<string, object> data)
        {
            m_cmd.Parameters.Clear();
            List<string> names = new List<string>();
            foreach (KeyValuePair<string, object> pair in data)
            {
                // Parameter names follow enumeration position: @p0, @p1 and so on. Keys enumerate
                // in the same order, so each column stays paired with its value. For example, {a:
                // 1, b: 2} gives (a, b) VALUES (@p0, @p1).
                names.Add("@p" + names.Count);
                m_cmd.Parameters.AddWithValue(names.Last(), pair.Value);
            }
            m_cmd.CommandText = "INSERT INTO " + table + " (" + string.Join(", ", data.Keys) + ") VALUES (" + string.Join(", ", names) + ");";
            // Returns the row count that ExecuteNonQuery reports.
            return m_cmd.ExecuteNonQuery();
        }

        public int Update(string table, Dictionary<string, object> data, string whereColumn, object whereValue)
        {
            m_cmd.Parameters.Clear();
            List<string> sets = new List<string>();
            foreach (KeyValuePair<string, object> pair in data)
            {
                string name = "@p" + sets.Count;
                sets.Add(pair.Key + " = " + name);
                m_cmd.Parameters.AddWithValue(name, pair.Value);
            }
            // The name @where cannot clash with the @pN names used in the SET list.
            m_cmd.Parameters.AddWithValue("@where", whereValue);
            m_cmd.CommandText = "UPDATE " + table + " SET " + string.Join(", ", sets) + " WHERE " + whereColumn + " = @where;";
            return m_cmd.ExecuteNonQuery();
        }
    }
}
