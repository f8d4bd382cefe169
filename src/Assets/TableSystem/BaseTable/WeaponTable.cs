/*
 * Serializable DataTable holding WeaponContent rows.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponTable : DataTable<WeaponContent>
{

}
