/*
 * Plays a cutscene with the game paused: it waits for the target's direction_cut clip, then plays
 * this object's FadeOut. After that it enables the main camera and any Monster Camera child,
 * starts the camera's FadeIn and lifts the pause.
 */
using UnityEngine;

public class CDirectionCut : MonoBehaviour {
		public GameObject target;
		public GameObject maincam;
		Animation _animation;
		Animation _targetanimation;
		int state;
		void Start () {
				_animation = GetComponent<Animation> ();
				_targetanimation = target.GetComponent<Animation> ();
				target.GetComponent<Animation> ().Play ("direction_cut");
				CPlayerData.Instance.ispause=true;
		}
	
		// Update is called once per frame
		void Update () {
				// State 0 waits for the cutscene clip to end and state 1 waits for FadeOut;
				// deactivating this object stops further updates.
				if (state == 0) {
						if (!_targetanimation ["direction_cut"].enabled) {
								state=1;
								_animation.Play("FadeOut");
						}
				} else if (state == 1) {
						if (!_animation ["FadeOut"].enabled) {
								maincam.GetComponent<Camera> ().enabled = true;
								if(maincam.transform.FindChild("Monster Camera")!=null){
									maincam.transform.FindChild("Monster Camera").gameObject.SetActive(true);
								}
								maincam.GetComponent<Animation> ().Play ("FadeIn");
								gameObject.SetActive (false);
								CPlayerData.Instance.ispause=false;
						}
				}
		}
}
