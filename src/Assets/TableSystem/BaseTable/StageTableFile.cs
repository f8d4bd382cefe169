/*
 * Asset from the Table/Stage menu that wraps a StageTable and forwards its rows.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StageTable", menuName = "Table/Stage", order = 1)]
public class StageTableFile : ScriptableObject
{
    [TableTest(typeof(StageContent))]
    public StageTable Table;

    /// <summary>
    /// Throws unless Table and its Rows are set.
    /// </summary>
    public int Count
    {
        get { return Table.Count; }
    }
    
    public StageContent this[int index]
    {
        get { return Table[index]; }
    }

    public static implicit operator StageTable(StageTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
