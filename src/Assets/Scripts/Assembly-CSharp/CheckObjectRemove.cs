/*
 * Holds a list of target objects and reports whether none of them is still active.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckObjectRemove : MonoBehaviour {

    public List<GameObject> removeTargets = new List<GameObject>();

    private bool isEmpty = true;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void clearList(){
        removeTargets.Clear();
        isEmpty = true;
    }

    /// <summary>
    /// Returns true for an empty list or when every target is inactive, and false as soon as one
    /// active target is found.
    /// </summary>
    public bool IsEmpty(){
        if( removeTargets.Count <= 0)
        {
            isEmpty = true;
            return isEmpty;
        }
        for (int i = 0; i < removeTargets.Count; i++) {
            if(removeTargets[i].gameObject.active){
                isEmpty = false;
                return isEmpty; 
            }
        }
        return true;

    }
}
