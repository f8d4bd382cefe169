/*
 * Asset from the Table/Push menu that wraps a PushTable and passes its count and rows through.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PushTable", menuName = "Table/Push", order = 1)]
public class PushTableFile : ScriptableObject
{
    [TableTest(typeof(PushContent))]
    public PushTable Table;

    /// <summary>
    /// Throws unless Table and its Rows are assigned.
    /// </summary>
    public int Count
    {
        get { return Table.Count; }
    }
    
    public PushContent this[int index]
    {
        get { return Table[index]; }
    }

    public static implicit operator PushTable(PushTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
