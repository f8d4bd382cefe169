/*
 * A serializable record: a string index and four integers, iMaxHitPoint, iAttack, iRegist and
 * iGold.
 */
using System;

[Serializable]
public struct MonsterContent
{
    public string strIndex;
    public int iMaxHitPoint;
    public int iAttack;
    public int iRegist;
    public int iGold;
}
