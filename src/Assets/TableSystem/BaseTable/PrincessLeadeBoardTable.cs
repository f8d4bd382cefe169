/*
 * Serializable DataTable whose rows are PrincessLeaderBoardContent structs.
 */
using System;
using UnityEngine;

[Serializable]
public class PrincessLeaderBoardTable : DataTable<PrincessLeaderBoardContent>
{

}
