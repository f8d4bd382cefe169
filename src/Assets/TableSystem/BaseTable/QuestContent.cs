/*
 * A serializable record: Scene and Value strings, an integer Count and a Reward string.
 */
using System;

[Serializable]
public struct QuestContent
{
    public string Scene;
    public string Value;
    public int Count;
    public string Reward;
}
