/*
 * Binds the generic row-array table to CompetiveContent rows for Unity serialization.
 */
using System;
using UnityEngine;

[Serializable]
public class CompetiveTable : DataTable<CompetiveContent>
{

}
