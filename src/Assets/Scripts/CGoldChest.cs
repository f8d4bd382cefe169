/*
 * A chest that spawns a gold drop on each weapon hit, maxCount times in all, then explodes on the
 * next hit by copying its Explosion child and destroying itself.
 */
using UnityEngine;

public class CGoldChest : MonoBehaviour {

	public int maxCount;
	public int totalgold;
	public GameObject gold_prob;

	private int count = 0;

	private Animation _animation;
	private AnimationState _animationstate;
	// Use this for initialization
	void Start () {
		count = maxCount;
		// Integer division: totalgold 100 with maxCount 3 gives each drop 33.
		gold_prob.GetComponent<CGoldController> ().totalgold = totalgold / maxCount;
		_animation = this.GetComponent<Animation>();
		_animationstate = _animation ["chest_ani"];
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider coll)
	{
		if(coll.GetComponent<CCheckWeapontoMob>()!=null){
			if(count>0){
				// A drop spawns only while the opening animation is not playing, so several hits
				// during one opening count once.
				if(!_animationstate.enabled){
				GameObject test = Instantiate(gold_prob) as GameObject;
					test.transform.position=gold_prob.transform.position;
				_animation.Play("chest_ani");
					_animationstate=_animation["chest_ani"];
					test.SetActive(true);
					count--;
				}
			}
			else{
				_animation.Play("chest_ani");
				_animationstate=_animation["chest_ani"];
				GameObject test = Instantiate(this.transform.FindChild("Explosion").gameObject) as GameObject;
				test.transform.position=this.transform.position;
				test.SetActive(true);
				Destroy(this.gameObject);
			}
		}
	}
}
