/*
 * Provides a small dictionary-based DataRow and DataTable pair and a SqliteDatabase wrapper that
 * runs SQL through Microsoft.Data.Sqlite. ExecuteQuery returns a System.Data.DataTable, not the
 * DataTable declared here, with every column typed object. ExecuteNonQuery runs statements that
 * return no rows. Both wrap any failure, including opening or copying the file, in
 * SqliteException.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;


public class DataRow: Dictionary<string, object>
{
    #region Properties
    public new object this[string column]
    {
        get
        {
            // Reading an absent column returns null instead of throwing, and setting one adds it.
            if (this.ContainsKey(column)) return base[column];
            return null;
        }
        set
        {
            if (this.ContainsKey(column)) base[column] = value;
            else this.Add(column, value);
        }
    }
    
    #endregion
}

public class DataTable
{
    #region Constructor

    public DataTable()
    {
        this.Columns = new List<string>();
        this.Rows = new List<DataRow>();
    }

    #endregion

    #region Properties
    public List<string> Columns { get; set; }
    public List<DataRow> Rows { get; set; }
    public DataRow this[int row]
    {
        get { return Rows[row]; }
    }
    #endregion

    #region Methods

    public void AddRow(object[] values)
    {
        // Values map to columns by position, so values[0] goes under Columns[0]. A count mismatch
        // throws before any row is added.
        if (values.Length != this.Columns.Count)
        {
            throw new System.IndexOutOfRangeException("The number of values in the row must match the number of column");
        }

        DataRow row = new DataRow();
        for (int i = 0; i < values.Length; i++)
        {
            row[Columns[i]] = values[i];
        }
        Rows.Add(row);
    }

    #endregion
}
 

public class SqliteException : Exception {
	
	
	public SqliteException(string message) : base(message) {
	}
	
	
}

/// <summary>
/// A SQLite file the game reads through SQL. isReadOnly true: the shipped file in
/// streamingAssetsPath, opened read-only (the b_ tables). false: the player's copy in
/// persistentDataPath, first copied there from streamingAssetsPath when absent.
/// Each call opens its own connection; INTEGER comes back boxed as int, REAL as double, TEXT as string.
/// </summary>
public class SqliteDatabase
{
	string m_dbFile;
	bool m_isReadOnly;
	string m_path;

	public SqliteDatabase(string dbFile, bool isReadOnly)
	{
		m_dbFile = dbFile;
		m_isReadOnly = isReadOnly;
	}

	Microsoft.Data.Sqlite.SqliteConnection Open()
	{
		// Resolved at first use: the paths are not known yet when the static fields holding this are built.
		if (m_path == null)
		{
			m_path = System.IO.Path.Combine(m_isReadOnly ? Application.streamingAssetsPath : Application.persistentDataPath, m_dbFile);
		}
		// A writable database is seeded once from the shipped file of the same name, and later
		// opens keep the player's copy. If the shipped file is missing, File.Copy throws, and the
		// callers wrap that error.
		if (!m_isReadOnly && !System.IO.File.Exists(m_path))
		{
			System.IO.File.Copy(System.IO.Path.Combine(Application.streamingAssetsPath, m_dbFile), m_path);
		}
		var csb = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder();
		csb.DataSource = m_path;
		csb.Mode = m_isReadOnly ? Microsoft.Data.Sqlite.SqliteOpenMode.ReadOnly : Microsoft.Data.Sqlite.SqliteOpenMode.ReadWriteCreate;
		// Without pooling, disposing the connection at the end of each call really closes the
		// file.
		csb.Pooling = false;
		var conn = new Microsoft.Data.Sqlite.SqliteConnection(csb.ToString());
		conn.Open();
		return conn;
	}

	public System.Data.DataTable ExecuteQuery(string sql)
	{
		try
		{
			using (var conn = Open())
			using (var cmd = conn.CreateCommand())
			{
				cmd.CommandText = sql;
				using (var reader = cmd.ExecuteReader())
				{
					var dt = new System.Data.DataTable();
					for (int i = 0; i < reader.FieldCount; i++)
					{
						dt.Columns.Add(reader.GetName(i), typeof(object));
					}
					object[] values = new object[reader.FieldCount];
					while (reader.Read())
					{
						for (int i = 0; i < values.Length; i++)
						{
							object v = reader.GetValue(i);
							// SQLite integers arrive as long and are narrowed to int; in the
							// default unchecked context, a value outside the int range wraps.
							values[i] = v is long ? (int)(long)v : v;
						}
						dt.Rows.Add(values);
					}
					return dt;
				}
			}
		}
		catch (Exception e)
		{
			// Only the original message is kept, prefixed with the file name and the SQL text.
			throw new SqliteException(m_dbFile + ": " + sql + ": " + e.Message);
		}
	}

	public void ExecuteNonQuery(string sql)
	{
		try
		{
			using (var conn = Open())
			using (var cmd = conn.CreateCommand())
			{
				cmd.CommandText = sql;
				cmd.ExecuteNonQuery();
			}
		}
		catch (Exception e)
		{
			throw new SqliteException(m_dbFile + ": " + sql + ": " + e.Message);
		}
	}
}
