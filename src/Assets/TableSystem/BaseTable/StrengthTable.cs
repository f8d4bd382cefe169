/*
 * Serializable DataTable holding StrengthContent rows.
 */
using System;
using UnityEngine;

[Serializable]
public class StrengthTable : DataTable<StrengthContent>
{

}
