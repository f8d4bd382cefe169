/*
 * Clones each template child under "Original" ObjectPoolCount times into the same-named child
 * under "Copyed", naming copies "0", "1" and so on.
 */
using UnityEngine;

public class CObjectPoolManager : MonoBehaviour {
	public int ObjectPoolCount = 1000;
	// Use this for initialization
	void Start () {
		for(int j=0;j<transform.FindChild("Original").childCount;j++)
		{
			for(int i=0;i<ObjectPoolCount;i++)
			{
				// Three templates with the default count of 1000 give 3000 instances; a missing
				// matching child under "Copyed" makes the parent lookup fail.
				GameObject tempObj = (GameObject)Instantiate(transform.FindChild("Original").GetChild(j).gameObject);
				tempObj.transform.parent = transform.FindChild("Copyed").FindChild(transform.FindChild("Original").GetChild(j).name);
				tempObj.name = i.ToString();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
