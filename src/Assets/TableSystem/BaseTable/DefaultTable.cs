/*
 * Serializable table of DefaultContent rows built on DataTable.
 */
using System;
using UnityEngine;

[Serializable]
public class DefaultTable : DataTable<DefaultContent>
{

}
