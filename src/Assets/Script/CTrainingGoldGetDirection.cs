/*
 * Drives one gold pickup through three states: idle until a PlayerTrigger collider touches it,
 * then playing gold_get with a burst effect, then, once that animation stops, leaving its root and
 * flying in FixedUpdate toward the camera's toggle RectTransform. On arrival it credits its share
 * to the player's gold and addgold, shows the translated toast, refreshes the camera's counter and
 * saves player data.
 */
using UnityEngine;
using UnityEngine.UI;

public class CTrainingGoldGetDirection : MonoBehaviour {
	private CTrainingPlayerCamera _camera;
	private RectTransform target;
	private Animation _animation;
	private AnimationState _animationstate;
	private int state = 0;
	private Vector3 targetpos;
	private float speed =6f;
	public int gold = 0;
	public GameObject effect;
	void Start () {
		_camera = Camera.main.transform.GetComponent<CTrainingPlayerCamera>();
		target =_camera.toggle;
		_animation = GetComponent<Animation>();
	}
	void Update () {
		if(state == 1){
			if(!_animationstate.enabled){
				state = 2;
				Vector3 v = Camera.main.WorldToScreenPoint(this.transform.position);
				Vector3 vv = Camera.main.ScreenToWorldPoint(v);
				// Unity defers Destroy to the end of the frame, so moving this object under the
				// camera on the next lines takes it out of the root before the root is removed.
				Destroy(this.transform.root.gameObject);

				System.GC.Collect();
				this.transform.parent = Camera.main.transform;
				this.transform.position = vv;
				

			}
		}
	}
	void FixedUpdate () {
		if(state == 2){
			// The arrival radius scales with game speed, so faster play, which also means bigger
			// steps, still stops within one step.
			if(Vector3.Distance(target.position,transform.position)>0.15*CGameSystemManager.Instance.gamespeed)
			{
				targetpos = target.position - transform.position;
				targetpos.Normalize();
				transform.position += targetpos*Time.fixedDeltaTime*speed*CGameSystemManager.Instance.gamespeed;
				// Speed grows by 0.01 each fixed step, so the flight accelerates toward the
				// target.
				speed+=0.01f;
			}else{
				GameObject go = Instantiate(effect);
				go.transform.position = target.position;
				go.transform.parent = target;
				
				CPlayerData.Instance.gold+=gold;
				CPlayerData.Instance.addgold+=gold;
				Camera.main.transform.FindChild("Canvas/Toggle2/Text").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation("training_0005").Replace("[gold]",gold.ToString());
				Camera.main.transform.FindChild("Canvas/Toggle2").gameObject.SetActive(true);
				_camera.callSetGold();
				go.transform.FindChild("spark 19").gameObject.SetActive(true);
				go.SetActive(true);
				Destroy(this.gameObject);
				System.GC.Collect();
				CGameSystemManager.Instance.writePlayerData();
				
			}
			
		}
	}

	public void setGoldEffect(){

	}

	private void OnTriggerStay(Collider collider) {
		if(collider.tag.Equals("PlayerTrigger")){
			if(state == 0){
				state = 1;
				_animation.Play("gold_get");
				_animationstate = _animation["gold_get"];
				transform.parent.FindChild("effect").gameObject.SetActive(false);
				GameObject go = Instantiate(effect);
				go.transform.FindChild("gold").gameObject.SetActive(true);
				go.transform.position = this.transform.position;
				go.SetActive(true);
			}
		}
	}
}
