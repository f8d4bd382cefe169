/*
 * Asset from the Table/Notice menu that wraps a NoticeTable and forwards its count and indexed
 * rows.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NoticeTable", menuName = "Table/Notice", order = 1)]
public class NoticeTableFile : ScriptableObject
{
    [TableTest(typeof(NoticeContent))]
    public NoticeTable Table;

    /// <summary>
    /// Throws if Table or its Rows array was never assigned.
    /// </summary>
    public int Count
    {
        get { return Table.Count; }
    }
    
    public NoticeContent this[int index]
    {
        get { return Table[index]; }
    }

    public static implicit operator NoticeTable(NoticeTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줄
    {
        return file.Table;
    }
}
