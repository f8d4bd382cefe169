/*
 * A serializable pair of strings, princessidx and leadeboardidx.
 */
using System;

[Serializable]
public struct PrincessLeaderBoardContent
{
    public string princessidx;
    public string leadeboardidx;
}
