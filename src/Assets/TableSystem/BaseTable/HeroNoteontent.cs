/*
 * A serializable record: a chapter string, seven numbered index strings, an integer reward and a
 * value string.
 */
using System;

[Serializable]
public struct HeroNoteontent
{
    public string strChapter;
    public string strIndex1;
    public string strIndex2;
    public string strIndex3;
    public string strIndex4;
    public string strIndex5;
    public string strIndex6;
    public string strIndex7;
    public int iReward;
    public string strValue;
}
