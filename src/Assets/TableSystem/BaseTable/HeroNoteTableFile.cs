/*
 * Asset from the Table/HeroNote menu that wraps a HeroNoteTable; Count and the indexer both read
 * through to its Rows.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HeroNoteTable", menuName = "Table/HeroNote", order = 1)]
public class HeroNoteTableFile : ScriptableObject
{
    [TableTest(typeof(HeroNoteontent))]
    public HeroNoteTable Table;

    public int Count
    {
        get { return Table.Count; }
    }
    
    public HeroNoteontent this[int index]
    {
        get { return Table[index]; }
    }

    /// <summary>
    /// Returns the inner table itself, so changes to it affect this asset.
    /// </summary>
    public static implicit operator HeroNoteTable(HeroNoteTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
