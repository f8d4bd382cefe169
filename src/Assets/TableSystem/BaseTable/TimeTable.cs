/*
 * Serializable DataTable of TimeTableContent rows.
 */
using System;
using UnityEngine;

[Serializable]
public class TimeTable : DataTable<TimeTableContent>
{

}
