/*
 * Serializable DataTable holding ShopContent rows.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopTable : DataTable<ShopContent>
{

}
