/*
 * A serializable record: a Scene string and three integers, time1, time2 and time3.
 */
using System;

[Serializable]
public struct TimeTableContent
{
    public string Scene;
    public int time1;
    public int time2;
    public int time3;
}
