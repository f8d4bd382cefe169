/*
 * Serializable DataTable holding QuestItemContent rows.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestItemTable : DataTable<QuestItemContent>
{

}
