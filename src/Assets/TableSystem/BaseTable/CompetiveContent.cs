/*
 * One row of the competitive table; its board names the leaderboard to show.
 */
using System;

[Serializable]
public struct CompetiveContent
{
    public string time;
    public string board;
}
