/*
 * Holds indemnification rows as an editor-created ScriptableObject asset and exposes them through
 * the wrapped table's count and index.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IndemnificationTableFile", menuName = "Table/IndemnificationTable", order = 1)]
public class CIndemnificationTableFile : ScriptableObject
{
    [TableTest(typeof(IndemnificationContent))]
    public IndemnificationTable Table;

    public int Count
    {
        get { return Table.Count; }
    }
    
    public IndemnificationContent this[int index]
    {
        get { return Table[index]; }
    }

    /// <summary>
    /// Lets the asset stand in wherever the table type is expected.
    /// </summary>
    public static implicit operator IndemnificationTable(CIndemnificationTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
