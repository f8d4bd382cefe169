/*
 * Serializable DataTable holding MonsterContent rows.
 */
using System;
using UnityEngine;

[Serializable]
public class MonsterTable : DataTable<MonsterContent>
{

}
