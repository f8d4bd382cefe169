/*
 * A serializable record: a scene name, chapter and stage integers, and three index strings.
 */
using System;

[Serializable]
public struct ShopContent
{
    public string strSceneName;
    public int iClearChapter;
    public int iClearStage;
    public string strIndex1;
    public string strIndex2;
    public string strIndex3;
}
