/*
 * Property attribute placed on the table asset fields, recording their row struct type.
 */
using System;
using UnityEngine;

public class TableTestAttribute : PropertyAttribute
{
    public Type RowType;
    public string[] RowNames;

    public TableTestAttribute(Type rowType)
    {
        RowType = rowType;
    }
}
