/*
 * Asset from the Table/Princess menu that keeps a PrincessTable and forwards count and row reads.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PrincessTable", menuName = "Table/Princess", order = 1)]
public class PrincessTableFile : ScriptableObject
{
    [TableTest(typeof(PrincessContent))]
    public PrincessTable Table;

    public int Count
    {
        get { return Table.Count; }
    }
    
    /// <summary>
    /// The underlying array throws on out-of-range indexes.
    /// </summary>
    public PrincessContent this[int index]
    {
        get { return Table[index]; }
    }

    public static implicit operator PrincessTable(PrincessTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
