/*
 * Serializable table whose rows are DailyRewardContent structs, with storage inherited from
 * DataTable.
 */
using System;
using UnityEngine;

[Serializable]
public class DailyRewardTable : DataTable<DailyRewardContent>
{

}
