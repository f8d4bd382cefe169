/*
 * Declares a concrete, serializable table of GachaContent rows built on DataTable.
 */
using System;
using UnityEngine;

[Serializable]
public class Gacha : DataTable<GachaContent>
{

}
