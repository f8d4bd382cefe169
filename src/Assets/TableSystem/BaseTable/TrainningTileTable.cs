/*
 * Serializable DataTable holding TrainningTileContent rows.
 */
using System;
using UnityEngine;

[Serializable]
public class TrainningTileTable : DataTable<TrainningTileContent>
{

}
