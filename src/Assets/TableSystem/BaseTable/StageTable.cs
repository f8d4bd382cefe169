/*
 * Serializable DataTable of StageContent rows.
 */
using System;
using UnityEngine;

[Serializable]
public class StageTable : DataTable<StageContent>
{

}
