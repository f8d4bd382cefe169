/*
 * One table row keyed by Index with six slots, 0 to 5. Each slot has a mob name, hit points, an
 * attack value and gold, held in parallel fields that share the slot's digit.
 */
using System;

[Serializable]
public struct TrainningTileContent
{
    public int Index;
    public string strMob0;
    public string strMob1;
    public string strMob2;
    public string strMob3;
    public string strMob4;
    public string strMob5;
    public int iHitpoint0;
    public int iHitpoint1;
    public int iHitpoint2;
    public int iHitpoint3;
    public int iHitpoint4;
    public int iHitpoint5;
    public int iHitAtk0;
    public int iHitAtk1;
    public int iHitAtk2;
    public int iHitAtk3;
    public int iHitAtk4;
    public int iHitAtk5;
    public int iGold0;
    public int iGold1;
    public int iGold2;
    public int iGold3;
    public int iGold4;
    public int iGold5;
}
