/*
 * A named piece of CDN content together with its version text.
 */
using System;

[Serializable]
public struct CDNContent
{
    public string name;
    public string ver;
}
