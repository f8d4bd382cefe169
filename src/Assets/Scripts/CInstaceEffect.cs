using UnityEngine;

public class CInstaceEffect : MonoBehaviour
{
	public GameObject effect;
	public Transform target;
	public bool bChild;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void instanceEffect (Vector3 pos)
	{
		GameObject obj = Instantiate (effect);
		obj.transform.position = pos;
		if (bChild) {
			obj.transform.parent = target;
		}
		obj.gameObject.SetActive (true);
	}
}
