using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;


public class DataRow: Dictionary<string, object>
{
    #region Properties
    /// <summary>
    /// Hides the dictionary indexer, so a missing column reads as null instead of throwing. This
    /// holds only when the row is accessed as a DataRow; through a Dictionary reference the base
    /// indexer still throws.
    /// </summary>
    public new object this[string column]
    {
        get
        {
            if (this.ContainsKey(column)) return base[column];
            return null;
        }
        set
        {
            // Setting a column replaces its existing value or adds it.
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

    /// <summary>
    /// Values are matched to Columns by position. A repeated column name keeps only the last value.
    /// </summary>
    public void AddRow(object[] values)
    {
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
