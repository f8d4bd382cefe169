/*
 * Defines a serializable table whose rows are CDNContent, built on the generic DataTable base.
 */
using UnityEngine;
using System;

[Serializable]
public class CDNTable : DataTable<CDNContent>
{
}
