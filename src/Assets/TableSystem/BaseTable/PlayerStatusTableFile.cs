/*
 * Asset from the Table/Player menu that holds a StatusTable and forwards count, indexed reads and
 * a cast to it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StatusTable", menuName = "Table/Player", order = 1)]
public class PlayerStatusTableFile : ScriptableObject
{
    [TableTest(typeof(StatusContent))]
    public StatusTable Table;

    /// <summary>
    /// Throws when Table or its Rows is null.
    /// </summary>
    public int Count
    {
        get { return Table.Count; }
    }
    
    public StatusContent this[int index]
    {
        get { return Table[index]; }
    }

    public static implicit operator StatusTable(PlayerStatusTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
