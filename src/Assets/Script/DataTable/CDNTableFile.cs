/*
 * Wraps a CDNTable in an asset created from the Table/CDN menu, passing count and indexed reads
 * straight to it. The implicit conversion lets the asset be used wherever a CDNTable is expected.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CDNTable", menuName = "Table/CDN", order = 1)]
public class CDNTableFile : ScriptableObject
{
	[TableTest( typeof( CDNContent ) )]
	public CDNTable Table;

	public int Count
	{
		get { return Table.Count; }
	}

	public CDNContent this[ int index ]
	{
		get { return Table[ index ]; }
	}
	
	public static implicit operator CDNTable( CDNTableFile d )
	{
		return d.Table;
	}
}
