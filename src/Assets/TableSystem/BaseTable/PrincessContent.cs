/*
 * One table row: an index, an item, a start time string, a duration in hours, type and value
 * integers, and a text per language code.
 */
using System;

[Serializable]
public struct PrincessContent
{
    public string index;
    public string item;
    public string starttime;
    public int durationhour;
    public int type;
    public int value;
    public string ko;
    public string ja;
    public string en;
    public string ct;
    public string cs;
    public string fr;
    public string de;
    public string es;
    public string hi;
    public string id;
    public string it;
    public string pt;
    public string ru;
    public string th;
    public string tr;
    public string vi;
}
