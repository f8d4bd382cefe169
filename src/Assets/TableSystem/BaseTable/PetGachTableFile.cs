/*
 * Keeps pet gacha rows as a ScriptableObject asset, reading count and rows from the PetGacha table
 * it serializes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PetGachaTable", menuName = "Table/PetGacha", order = 1)]
public class PetGachTableFile : ScriptableObject
{
    [TableTest(typeof(PetGachaContent))]
    public PetGacha Table;

    public int Count
    {
        get { return Table.Count; }
    }
    
    public PetGachaContent this[int index]
    {
        get { return Table[index]; }
    }

    /// <summary>
    /// Converts implicitly, so the asset can be passed as PetGacha.
    /// </summary>
    public static implicit operator PetGacha(PetGachTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
