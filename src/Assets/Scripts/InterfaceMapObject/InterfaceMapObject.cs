/*
 * Abstract map-object base whose subclasses implement switchControll; holds activity flag,
 * timestamps, wait time and state.
 */
using UnityEngine;

public abstract class InterfaceMapObject : MonoBehaviour
{
    public abstract void switchControll(int i);
	protected bool isActivity = false;
	protected long currenttime = 0;
	protected long starttime = 0;
	public float waittime = 2;
	public int state;

	void Start () {
	}

	void Update () {
	}
}
