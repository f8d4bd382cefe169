/*
 * Serializable DataTable holding IndemnificationContent rows.
 */
using System;
using UnityEngine;

[Serializable]
public class IndemnificationTable : DataTable<IndemnificationContent>
{

}
