/*
 * ScriptableObject from the Table/DailyReward menu that holds a DailyRewardTable and passes Count
 * and index reads through to it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DailyRewardTable", menuName = "Table/DailyReward", order = 1)]
public class DailyRewardTableFile : ScriptableObject
{
    [TableTest(typeof(DailyRewardContent))]
    public DailyRewardTable Table;

    public int Count
    {
        get { return Table.Count; }
    }
    
    public DailyRewardContent this[int index]
    {
        get { return Table[index]; }
    }

    /// <summary>
    /// Hands out the inner table by reference, not as a copy.
    /// </summary>
    public static implicit operator DailyRewardTable(DailyRewardTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
