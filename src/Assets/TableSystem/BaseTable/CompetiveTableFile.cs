/*
 * Asset wrapper, made from the Table/CompetiveTable menu, that exposes the rows of its
 * CompetiveTable by count and read-only index.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CompetiveTableFile", menuName = "Table/CompetiveTable", order = 1)]
public class CompetiveTableFile : ScriptableObject
{
    [TableTest(typeof(CompetiveContent))]
    public CompetiveTable Table;

    /// <summary>
    /// Forwards to Table.Count, so it throws if Table or its Rows was never assigned.
    /// </summary>
    public int Count
    {
        get { return Table.Count; }
    }
    
    public CompetiveContent this[int index]
    {
        get { return Table[index]; }
    }

    public static implicit operator CompetiveTable(CompetiveTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
