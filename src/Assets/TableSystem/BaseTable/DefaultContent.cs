/*
 * A serializable record of five integers: Gold, Cash, ClearChapter, ClearStage and ticket.
 */
using System;

[Serializable]
public struct DefaultContent
{
    public int Gold;
    public int Cash;
    public int ClearChapter;
    public int ClearStage;
    public int ticket;
}
