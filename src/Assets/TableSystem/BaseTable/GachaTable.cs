/*
 * Exposes a Gacha table as a ScriptableObject asset, forwarding count and indexed reads to it and
 * converting implicitly to it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GachaTable", menuName = "Table/Gacha", order = 1)]
public class GachaTable : ScriptableObject
{
    [TableTest(typeof(GachaContent))]
    public Gacha Table;

    public int Count
    {
        get { return Table.Count; }
    }
    
    public GachaContent this[int index]
    {
        get { return Table[index]; }
    }

    public static implicit operator Gacha(GachaTable file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        // Casting a null asset reference throws here.
        return file.Table;
    }
}
