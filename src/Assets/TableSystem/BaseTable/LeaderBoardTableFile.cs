/*
 * Asset from the Table/LeadeBoard menu that wraps a LeaderBoardTable and forwards reads of its
 * rows.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LeadeBoard", menuName = "Table/LeadeBoard", order = 1)]
public class LeaderBoardTableFile : ScriptableObject
{
    [TableTest(typeof(LeadeBoardContent))]
    public LeaderBoardTable Table;

    public int Count
    {
        get { return Table.Count; }
    }
    
    public LeadeBoardContent this[int index]
    {
        get { return Table[index]; }
    }

    /// <summary>
    /// Returns the wrapped table by reference for code that expects the table type.
    /// </summary>
    public static implicit operator LeaderBoardTable(LeaderBoardTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
