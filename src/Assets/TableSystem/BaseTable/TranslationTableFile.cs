/*
 * Asset from the Table/Translation menu that holds a TranslationTable; the translation manager
 * reads its Table.Rows directly.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TranslationTable", menuName = "Table/Translation", order = 1)]
public class TranslationTableFile : ScriptableObject
{
    [TableTest(typeof(TranslationContent))]
    public TranslationTable Table;

    /// <summary>
    /// Throws unless Table and its Rows are assigned.
    /// </summary>
    public int Count
    {
        get { return Table.Count; }
    }
    
    public TranslationContent this[int index]
    {
        get { return Table[index]; }
    }

    public static implicit operator TranslationTable(TranslationTableFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
