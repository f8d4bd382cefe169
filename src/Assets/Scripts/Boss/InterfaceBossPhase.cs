/*
 * Abstract boss-phase component holding a hit-point percentage, repeat count, speed and timer
 * list; subclasses implement enter, stay and exit trigger handling, each taking an int by
 * reference.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class InterfaceBossPhase : MonoBehaviour {
	public int phaseCutHitPointPercent = 10;
	public int repeatcount = 2;
	public float speed = 1;

	public List<float> timer;
	public GameObject startOnActive;
	protected int state;
	public abstract void TriggerEnter(Collider collider, ref int i);
	public abstract void TriggerStay(Collider collider, ref int i);
	public abstract void TriggerExit(Collider collider, ref int i);

	void Start () {
	}

	void Update () {
	}
}
