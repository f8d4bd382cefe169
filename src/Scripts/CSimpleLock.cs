/*
 * Holds a lock object reference assigned in the inspector.
 */
using UnityEngine;

public class CSimpleLock : MonoBehaviour {

	
	public GameObject lockobject;
	
}
