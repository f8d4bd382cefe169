/*
 * Wraps the quest item table in a ScriptableObject asset so its rows live in an editor-created
 * file; every member reads the one Table field.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "QuestItemTable", menuName = "Table/QuestItem", order = 1)]
public class QuestItemTextFile : ScriptableObject
{
    [TableTest(typeof(QuestItemContent))]
    public QuestItemTable Table;

    public int Count
    {
        get { return Table.Count; }
    }

    public QuestItemContent this[int index]
    {
        get { return Table[index]; }
    }

    public static implicit operator QuestItemTable(QuestItemTextFile file)
    //인덱스테이블 파일을 테이블 파일로 캐스팅해줆
    {
        return file.Table;
    }
}
