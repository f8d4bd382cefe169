/*
 * Serializable DataTable of QuestContent rows.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestTable : DataTable<QuestContent>
{

}
