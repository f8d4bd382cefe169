/*
 * Serializes princess leaderboard rows inside a ScriptableObject asset and lets callers count,
 * index, or implicitly convert it to the table.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PrincessLeadeBoard", menuName = "Table/PrincessLeadeBoard", order = 1)]
public class PrincessLeaderBoardTableFile : ScriptableObject
{
    [TableTest(typeof(PrincessLeaderBoardContent))]
    public PrincessLeaderBoardTable Table;

    public int Count
    {
        get { return Table.Count; }
    }
    
    /// <summary>
    /// Reads a row by position, leaving bounds handling to the table.
    /// </summary>
    public PrincessLeaderBoardContent this[int index]
    {
        get { return Table[index]; }
    }

    public static implicit operator PrincessLeaderBoardTable(PrincessLeaderBoardTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
