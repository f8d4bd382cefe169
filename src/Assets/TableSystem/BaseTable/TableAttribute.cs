/*
 * Property attribute that records a table's row type; RowNames is not set by the constructor and
 * is left for callers to fill.
 */
using System;
using UnityEngine;

namespace MobileFramework
{
    public class TableAttribute : PropertyAttribute
    {
        public Type RowType;
        public string[] RowNames;

        public TableAttribute(Type rowType)
        {
            RowType = rowType;
        }
    }
}
