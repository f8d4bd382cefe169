/*
 * Abstract component holding a wait time, timing fields and a linked InterfaceMapObject for
 * subclasses.
 */
using UnityEngine;

public abstract class InterfaceSwitchButton : MonoBehaviour
{
	
	
	public float waittime = 2;
	
	protected bool isActivity = false;
	protected long currenttime = 0;
	protected long starttime = 0;

	public InterfaceMapObject objectItem;

	void Start () {
	}

	void Update () {
	}
}
