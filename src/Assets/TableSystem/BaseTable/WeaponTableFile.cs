/*
 * ScriptableObject from the Table/Weapon menu that wraps a WeaponTable and forwards count and
 * indexed reads.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WeaponTable", menuName = "Table/Weapon", order = 1)]
public class WeaponTableFile : ScriptableObject
{
    [TableTest(typeof(WeaponContent))]
    public WeaponTable Table;

    public int Count
    {
        get { return Table.Count; }
    }
    
    /// <summary>
    /// Out-of-range indexes throw from the underlying array.
    /// </summary>
    public WeaponContent this[int index]
    {
        get { return Table[index]; }
    }

    public static implicit operator WeaponTable(WeaponTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
