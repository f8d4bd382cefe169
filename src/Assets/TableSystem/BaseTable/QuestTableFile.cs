/*
 * Asset from the Table/Quest menu that wraps a QuestTable and forwards its rows.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "QuestTable", menuName = "Table/Quest", order = 1)]
public class QuestTableFile : ScriptableObject
{
    [TableTest(typeof(QuestContent))]
    public QuestTable Table;

    /// <summary>
    /// Throws when Table or its Rows is null.
    /// </summary>
    public int Count
    {
        get { return Table.Count; }
    }
    
    public QuestContent this[int index]
    {
        get { return Table[index]; }
    }

    public static implicit operator QuestTable(QuestTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
