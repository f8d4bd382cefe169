using UnityEngine;

public class CFoldWindow : MonoBehaviour {
		public GameObject fold;
		public GameObject unfold;
		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
		
		}

		public void fold_window(){
				fold.gameObject.SetActive(true);
				unfold.gameObject.SetActive(false);
		}
		public void unfold_window(){
				fold.gameObject.SetActive(false);
				unfold.gameObject.SetActive(true);
		}
}
