/*
 * A serializable record: a string index and six integers, iHp through iUpAtt.
 */
using System;

[Serializable]
public struct PetContent
{
    public string strIndex;
    public int iHp;
    public int iAtt;
    public int iGrade;
    public int iMaxstength;
    public int iUpHp;
    public int iUpAtt;
}
