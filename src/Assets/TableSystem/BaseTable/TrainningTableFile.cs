/*
 * Holds training tile rows in a ScriptableObject asset created from the Table menu, forwarding
 * count and indexed reads to the table.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TrainningTileTable", menuName = "Table/Trainning", order = 1)]
public class TrainningTableFile : ScriptableObject
{
    [TableTest(typeof(TrainningTileContent))]
    public TrainningTileTable Table;

    public int Count
    {
        get { return Table.Count; }
    }
    
    public TrainningTileContent this[int index]
    {
        get { return Table[index]; }
    }

    /// <summary>
    /// Allows the asset to be used directly as the tile table.
    /// </summary>
    public static implicit operator TrainningTileTable(TrainningTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
