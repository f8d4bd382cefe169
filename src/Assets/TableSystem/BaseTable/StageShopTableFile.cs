/*
 * ScriptableObject from the Table/Shop menu that holds a ShopTable and forwards count and indexed
 * reads to it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ShopTable", menuName = "Table/Shop", order = 1)]
public class StageShopTableFile : ScriptableObject
{
    [TableTest(typeof(ShopContent))]
    public ShopTable Table;

    public int Count
    {
        get { return Table.Count; }
    }
    
    /// <summary>
    /// Read-only pass-through to the table's rows.
    /// </summary>
    public ShopContent this[int index]
    {
        get { return Table[index]; }
    }

    public static implicit operator ShopTable(StageShopTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
