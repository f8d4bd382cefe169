/*
 * ScriptableObject from the Table/Pet menu that wraps a PetTable and forwards reads of its rows.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PetTable", menuName = "Table/Pet", order = 1)]
public class PetTableFile : ScriptableObject
{
    [TableTest(typeof(PetContent))]
    public PetTable Table;

    public int Count
    {
        get { return Table.Count; }
    }
    
    /// <summary>
    /// Only reads; rows are changed through the table itself.
    /// </summary>
    public PetContent this[int index]
    {
        get { return Table[index]; }
    }

    public static implicit operator PetTable(PetTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줄
    {
        return file.Table;
    }
}
