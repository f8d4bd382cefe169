/*
 * Asset from the Table/Default menu that wraps a DefaultTable and forwards count and indexed reads
 * to it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DefaultTable", menuName = "Table/Default", order = 1)]
public class DefaultTableFile : ScriptableObject
{
    [TableTest(typeof(DefaultContent))]
    public DefaultTable Table;

    public int Count
    {
        get { return Table.Count; }
    }
    
    /// <summary>
    /// Read-only here, unlike the DataTable indexer, which also sets.
    /// </summary>
    public DefaultContent this[int index]
    {
        get { return Table[index]; }
    }

    public static implicit operator DefaultTable(DefaultTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
