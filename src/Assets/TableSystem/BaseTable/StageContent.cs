/*
 * A serializable record: Scene and StageName strings with integers StageState and ClearGold.
 */
using System;

[Serializable]
public struct StageContent
{
    public string Scene;
    public string StageName;
    public int StageState;
    public int ClearGold;
}
