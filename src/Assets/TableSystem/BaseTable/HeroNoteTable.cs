/*
 * Serializable DataTable whose rows are HeroNoteontent structs.
 */
using System;
using UnityEngine;

[Serializable]
public class HeroNoteTable : DataTable<HeroNoteontent>
{

}
