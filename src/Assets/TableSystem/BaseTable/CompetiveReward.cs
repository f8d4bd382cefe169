/*
 * Stores competitive reward rows in a ScriptableObject asset made from the Table menu; count and
 * indexing pass straight to the table.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CompetiveRewardTableFile", menuName = "Table/CompetiveRewardTable", order = 1)]
public class CompetiveReward : ScriptableObject
{
    [TableTest(typeof(CompetiveRewardContent))]
    public CompetiveRewardTable Table;

    public int Count
    {
        get { return Table.Count; }
    }
    
    /// <summary>
    /// Index range rules are those of the wrapped table.
    /// </summary>
    public CompetiveRewardContent this[int index]
    {
        get { return Table[index]; }
    }

    public static implicit operator CompetiveRewardTable(CompetiveReward file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
