/*
 * One notice row: a date string and the notice text in each language, one field per language code.
 */
using System;

[Serializable]
public struct NoticeContent
{
    public string date;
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
