/*
 * Serializable DataTable of StatusContent rows.
 */
using System;
using UnityEngine;

[Serializable]
public class StatusTable : DataTable<StatusContent>
{

}
