/*
 * A serializable pair of a string Index and a float chance.
 */
using System;

[Serializable]
public struct GachaContent
{
    public string Index;
    public float chance;
}
