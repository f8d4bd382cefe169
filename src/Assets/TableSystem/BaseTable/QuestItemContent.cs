/*
 * A serializable record of three strings: strIndex, strName and strText.
 */
using System;

[Serializable]
public struct QuestItemContent
{
    public string strIndex;
    public string strName;
    public string strText;
}
