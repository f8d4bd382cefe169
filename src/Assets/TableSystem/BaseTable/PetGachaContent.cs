/*
 * A serializable struct with no fields, so it carries no data.
 */
using System;

[Serializable]
public struct PetGachaContent
{
}
