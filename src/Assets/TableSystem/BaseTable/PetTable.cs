/*
 * Serializable DataTable holding PetContent rows.
 */
using System;
using UnityEngine;

[Serializable]
public class PetTable : DataTable<PetContent>
{

}
