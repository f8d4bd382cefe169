/*
 * ScriptableObject from the Table/Strength menu that keeps a StrengthTable and forwards count, row
 * reads and a cast.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StrengthTable", menuName = "Table/Strength", order = 1)]
public class StrengthTableFile : ScriptableObject
{
    [TableTest(typeof(StrengthContent))]
    public StrengthTable Table;

    public int Count
    {
        get { return Table.Count; }
    }
    
    public StrengthContent this[int index]
    {
        get { return Table[index]; }
    }

    /// <summary>
    /// Returns the inner table by reference, not a copy.
    /// </summary>
    public static implicit operator StrengthTable(StrengthTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줄
    {
        return file.Table;
    }
}
