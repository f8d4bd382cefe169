/*
 * A serializable pair of strings, a scene and an index.
 */
using System;

[Serializable]
public struct LeadeBoardContent
{
    public string scene;
    public string index;
}
