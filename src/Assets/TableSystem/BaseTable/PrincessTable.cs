/*
 * Serializable DataTable holding PrincessContent rows.
 */
using System;
using UnityEngine;

[Serializable]
public class PrincessTable : DataTable<PrincessContent>
{

}
