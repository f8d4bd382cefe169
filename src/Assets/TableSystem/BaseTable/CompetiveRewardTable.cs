/*
 * Binds the generic row-array table to CompetiveRewardContent rows so Unity can serialize it.
 */
using System;
using UnityEngine;

[Serializable]
public class CompetiveRewardTable : DataTable<CompetiveRewardContent>
{

}
