/*
 * Runs a melee enemy that chases the player along x and stops within 0.6 units. On touching the
 * PlayerTrigger it plays a windup and then an attack before chasing again. Hits may stagger it
 * into a guard animation. At zero hit points it plays that same guard clip as a dying animation,
 * then destroys itself once the clip finishes. Pause freezes it in place.
 */
using System;
using UnityEngine;

public class CRage_Spirits : InterfaceNonePlayer
{
	public Transform player;//보여야 하는 조건
	public float speed = 1.0f;
	int hitpoint;
	int targetdir = -1;
	Animator _animator;
	Rigidbody _rigidbody;
	public GameObject hiteffect;
	public GameObject deathffect;
	// Use this for initialization
	void Start ()
	{
		_animator = GetComponent<Animator> ();
		_rigidbody = GetComponent<Rigidbody> ();
		hitpoint = maxhitpoint;
	}

	void Update ()
	{
		if (CPlayerData.Instance.ispause) {
			_rigidbody.velocity = Vector3.zero;
			return;
		}

		// Checked before the hit-point guard below so a dying enemy is still removed.
		if (state == 4) {
			if (_animator.GetTime () >= 1) {
				Destroy (this.gameObject);
			}
		}

		if (hitpoint <= 0) {
			return;
		}

		if (state == 0) {//추적상태 
			if (Vector3.Distance (transform.position, player.position) > 0.6f) {
				// The root and Body rotations and Body's local z offset are reset only when the
				// chase direction changes, and that change also stops the old velocity.
				if (transform.position.x - player.position.x < 0.0f) {
					if (targetdir < 0) {
						Quaternion q = Quaternion.identity;
						q.eulerAngles = Vector3.zero;
						transform.localRotation = q;
						q.eulerAngles = new Vector3 (0.0f, 180.0f, 0.0f);
						_rigidbody.velocity = Vector3.zero;
						transform.FindChild ("Viking_Body").FindChild ("Body").localPosition = new Vector3 (0.0f, -0.097f, -0.158f);
						transform.FindChild ("Viking_Body").FindChild ("Body").localRotation = q;

					}
					targetdir = 1;
				} else {
					if (targetdir > 0) {
						Quaternion q = Quaternion.identity;
						q.eulerAngles = new Vector3 (0.0f, 180.0f, 0.0f);
						transform.localRotation = q;
						_rigidbody.velocity = Vector3.zero;
						transform.FindChild ("Viking_Body").FindChild ("Body").localPosition = new Vector3 (0.0f, -0.097f, 0.158f);
						transform.FindChild ("Viking_Body").FindChild ("Body").localRotation = q;

					}
					targetdir = -1;
				}
				Vector3 current = _rigidbody.velocity;
				current.x = speed * 5.0f * targetdir;
				_rigidbody.velocity = (current);
			} else {
				_rigidbody.velocity = Vector3.zero;
			}
		} else if (state == 1) {//공격전조 
			if (_animator.GetTime () >= 1) {
				state = 2;
				_animator.Play ("Attack");
				_animator.SetTime (0);
			}
		} else if (state == 2) { 
			if (_animator.GetTime () >= 1) {
				state = 0;
				_animator.Play ("Run");
			}
		} else if (state == 3) {
			if (_animator.GetTime () >= 1) {
				state = 0;
				_animator.Play ("Run");
			}
		}
	}

	public override void reset ()
	{
	}

	public override void addBuff (int i)
	{
	}

	public override void addDeBuff (int i)
	{
	}

	public override void hit (int i, float x, float strangth, float r)
	{
		_rigidbody.velocity = Vector3.zero;
		hitpoint -= i;
		if (hitpoint <= 0) {
			GameObject deatheffect = MonoBehaviour.Instantiate (deathffect);	
			deatheffect.transform.position = transform.position + new Vector3 (0.0f, 0.3f, -0.2f);
			deatheffect.SetActive (true);
			_animator.Play ("Gaurd");
			_animator.SetTime (0);
			state = 4;
		} else {
			GameObject effect = MonoBehaviour.Instantiate (hiteffect);	
			effect.transform.position = transform.position + new Vector3 (0.0f, 0.2f, -0.2f);
			effect.SetActive (true);
			// rand runs from 0 to 99, so with regist 30 the values 31 to 99, 69 in 100, cause a
			// stagger; with regist 99 or more a stagger never happens.
			int rand = UnityEngine.Random.Range (0, 100);
			if (rand > regist) {
				// A guard that is already playing is not restarted by further hits.
				if (!_animator.GetCurrentAnimatorStateInfo (0).IsName ("Gaurd")) {
					_animator.Play ("Gaurd");
					_animator.SetTime (0);
					state = 3;
				}
			}
		}
	}

	void OnTriggerStay (Collider collider)
	{
		if (state == 0) {
			if (collider.tag.Equals ("PlayerTrigger")) {
				_rigidbody.velocity = Vector3.zero;
				state = 1;		
				_animator.Play ("Idle");
				_animator.SetTime (0);
			}
		} else if (state == 4) {//죽는중 
			CPlayerData.Instance.addDeBuff (new DeBuff (0, 2.0f));
		}
	}

	public override int getHitPoint ()
	{
		return hitpoint;
	}
}
