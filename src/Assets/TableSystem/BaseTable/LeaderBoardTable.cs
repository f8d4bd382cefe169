/*
 * Serializable DataTable of LeadeBoardContent rows.
 */
using System;
using UnityEngine;

[Serializable]
public class LeaderBoardTable : DataTable<LeadeBoardContent>
{

}
