/*
 * Serializable DataTable of PushContent rows.
 */
using System;
using UnityEngine;

[Serializable]
public class PushTable : DataTable<PushContent>
{

}
