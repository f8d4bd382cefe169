/*
 * Generic wrapper around an array of struct rows. Its implicit conversions let code test it as a
 * bool (true when Rows is non-null), use it as the array itself, or build it from an array without
 * copying.
 */
using UnityEngine;

public class DataTable<T> where T : struct
{
    public T[] Rows;

    public int Count
    {
        get { return Rows.Length; }
    }
    
    public T this[int index]
    {
        get { return Rows[index]; }
        set { Rows[index] = value; }
    }
    
    public static implicit operator bool(DataTable<T> table)
    {
        return table.Rows == null ? false : true;
    }

    public static implicit operator T[](DataTable<T> table)
    {
        return table.Rows;
    }

    public static implicit operator DataTable<T>(T[] rows)
    {
        return new DataTable<T> { Rows = rows };
    }
}
