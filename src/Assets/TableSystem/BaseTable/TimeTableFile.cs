/*
 * Asset from the Table/Time menu that wraps a TimeTable and forwards count and indexed reads.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TimeTable", menuName = "Table/Time", order = 1)]
public class TimeTableFile : ScriptableObject
{
    [TableTest(typeof(TimeTableContent))]
    public TimeTable Table;

    /// <summary>
    /// Throws when Table or its Rows is null.
    /// </summary>
    public int Count
    {
        get { return Table.Count; }
    }
    
    public TimeTableContent this[int index]
    {
        get { return Table[index]; }
    }

    public static implicit operator TimeTable(TimeTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
