/*
 * ScriptableObject from the Table/Monster menu that keeps a MonsterTable and passes count and row
 * reads to it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MonsterTable", menuName = "Table/Monster", order = 1)]
public class MonsterTableFile : ScriptableObject
{
    [TableTest(typeof(MonsterContent))]
    public MonsterTable Table;

    public int Count
    {
        get { return Table.Count; }
    }
    
    /// <summary>
    /// Out-of-range indexes throw from the underlying array.
    /// </summary>
    public MonsterContent this[int index]
    {
        get { return Table[index]; }
    }

    public static implicit operator MonsterTable(MonsterTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
