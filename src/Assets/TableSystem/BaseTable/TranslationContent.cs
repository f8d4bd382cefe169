/*
 * A serializable record of three strings: idx, langaue and text.
 */
using System;

[Serializable]
public struct TranslationContent
{
    public string idx;
    public string langaue;
    public string text;
}
