/*
 * A serializable record: a string index, two integer costs, and integers iAtt, iGrade and
 * iMaxstength.
 */
using System;

[Serializable]
public struct WeaponContent
{
    public string strIndex;
    public int iGoldcost;
    public int iDiacost;
    public int iAtt;
    public int iGrade;
    public int iMaxstength;
}
