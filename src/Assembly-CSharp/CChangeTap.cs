using UnityEngine;

public class CChangeTap : MonoBehaviour {
		public GameObject target;
		// Use this for initialization
		void Start () {
		}
	
		// Update is called once per frame
		void Update () {
	
		}

		public void press()
		{
				transform.parent.gameObject.SetActive(false);
				target.SetActive(true);
		}
}
