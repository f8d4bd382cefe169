/*
 * Owns the gold UI on the main camera: Update hides the Toggle2 toast once its tost animation has
 * stopped, and callSetGold, called by each pickup as it arrives, writes addgold into digit objects
 * named by place value.
 */
using UnityEngine;
using UnityEngine.UI;
public class CTrainingPlayerCamera : MonoBehaviour {
	private Animation _animation;
	private AnimationState _animationstate;
	public RectTransform toggle;
	private long toggletime;
	private int togglestate =0;
	private long starttimer;
	void Start () {
		_animation = transform.FindChild("Canvas/Toggle2").GetComponent<Animation>();
		_animationstate = _animation["tost"];
		starttimer = System.DateTime.Now.Ticks/10000;
	}
	void Update () {
		if(transform.FindChild("Canvas/Toggle2").gameObject.activeInHierarchy){
			if(!_animationstate.enabled){
				transform.FindChild("Canvas/Toggle2").gameObject.SetActive(false);
			}
		}
		starttimer = System.DateTime.Now.Ticks/10000;
	}

	public void callToggleAnimation(){
	}

	public void callSetGold(){
		int a = CPlayerData.Instance.addgold;
		// i runs 1, 10, and so on up to 10000000, naming eight digit children; addgold 305 shows
		// 5, 0 and 3 at 1, 10 and 100 and hides 1000 and above.
		for(int i=1;i<=10000000;i*=10){
			if(CPlayerData.Instance.addgold/i > 0){
				transform.FindChild("Canvas/Toggle/Gold_Tap/Fonts").FindChild(i.ToString()).GetComponent<CCountingAnimation>().resultcounting(CPlayerData.Instance.addgold/i%10);
				transform.FindChild("Canvas/Toggle/Gold_Tap/Fonts").FindChild(i.ToString()).gameObject.SetActive(true);
			}else{
				for(int j=0;j<transform.FindChild("Canvas/Toggle/Gold_Tap/Fonts").FindChild(i.ToString()).childCount;j++){
					transform.FindChild("Canvas/Toggle/Gold_Tap/Fonts").FindChild(i.ToString()).GetChild(j).gameObject.SetActive(false);
					
				}
				transform.FindChild("Canvas/Toggle/Gold_Tap/Fonts").FindChild(i.ToString()).gameObject.SetActive(false);
			}
		}
	}
}
