/*
 * Moves a dropped coin from pickup to the gold counter. In state 0 it waits for the player's
 * trigger, in 1 it plays gold_get, and in 2 it flies toward the camera's toggle target. State 3 is
 * reached on arrival, where the coin adds its gold, refreshes the camera's gold display and
 * destroys itself. Both pickup and arrival spawn a copy of effect, each showing a different child.
 */
using UnityEngine;

// A coin of a stage's gold drop: the stage twin of CTrainingGoldGetDirection.
public class CGoldGetDirection : MonoBehaviour {
	private CPlayerCamera _camera;
	private RectTransform target;
	private Animation _animation;
	private AnimationState _animationstate;
	private int state = 0;
	private Vector3 targetpos;
	private float speed = 6f;
	public int gold = 0;
	public GameObject effect;
	void Start () {
		_camera = Camera.main.transform.GetComponent<CPlayerCamera>();
		target = _camera.toggle;
		_animation = GetComponent<Animation>();
	}
	void Update () {
		if(state == 1){
			if(!_animationstate.enabled){
				state = 2;
				// the coin leaves its drop and flies with the camera; the drop itself is cleared
				// by its CGoldController once every coin is gone
				Vector3 v = this.transform.position;
				this.transform.parent = Camera.main.transform;
				// The position is saved and written back so the reparenting leaves the coin at the
				// same world point.
				this.transform.position = v;
			}
		}
	}
	void FixedUpdate () {
		if(state == 2){
			// Both the stop distance and the step scale with gamespeed, so at gamespeed 2 the coin
			// stops within 0.3 units.
			if(Vector3.Distance(target.position, transform.position) > 0.15f * CGameSystemManager.Instance.gamespeed)
			{
				targetpos = target.position - transform.position;
				targetpos.Normalize();
				transform.position += targetpos * Time.fixedDeltaTime * speed * CGameSystemManager.Instance.gamespeed;
				// The coin speeds up by 0.01 on each physics step.
				speed += 0.01f;
			}else{
				state = 3;
				GameObject go = Instantiate(effect);
				go.transform.position = target.position;
				// The arrival effect is parented to the target so it stays on the counter after
				// the coin is destroyed.
				go.transform.parent = target;

				CPlayerData.Instance.addgold += gold;
				_camera.callToggleAnimation();
				_camera.callSetGold();
				go.transform.FindChild("spark 19").gameObject.SetActive(true);
				go.SetActive(true);
				Destroy(this.gameObject);
				System.GC.Collect();
			}
		}
	}

	private void OnTriggerStay(Collider collider) {
		if(collider.tag.Equals("PlayerTrigger")){
			// Only the first contact in state 0 counts, and later calls do nothing.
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
