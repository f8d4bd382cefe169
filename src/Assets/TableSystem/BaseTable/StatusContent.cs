/*
 * A serializable record: a string index, integers iHp, iAtt and iUpgradegold, and floats fSpeed
 * and fJump.
 */
using System;

[Serializable]
public struct StatusContent
{
    public string strIndex;
    public int iHp;
    public int iAtt;
    public float fSpeed;
    public float fJump;
    public int iUpgradegold;
}
