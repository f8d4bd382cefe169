/*
 * A serializable record: an integer iStrengthLevel followed by five floats, two increase values
 * and three chances.
 */
using System;

[Serializable]
public struct StrengthContent
{
    public int iStrengthLevel;
    public float fSuccessIncreaseValue;
    public float fGreateIncreaseValue;
    public float fShopGreatChance;
    public float fGachaGreatChance;
    public float fTrainningGreatChance;
}
