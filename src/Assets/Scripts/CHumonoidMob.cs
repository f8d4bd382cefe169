/*
 * Drives a boss that cycles between an active phase, a tired phase and a close-range attack,
 * timing everything in wall-clock milliseconds rather than Time.deltaTime. Start converts the
 * per-pattern intervals and the tiredness length to milliseconds. Update then subtracts the time
 * since the previous frame and re-enables each pattern object whenever its countdown runs out.
 * When the player comes within one unit on x, it plays an attack, then teleports to a random point
 * and faces the player, passing that facing on to the barrage. hit lowers hit points, spawns an
 * effect and refreshes the bar.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CHumonoidMob : InterfaceNonePlayer
{
	public GameObject effect;
	Transform body;
	public Transform player;//보여야 하는 조건
	public List<Transform> pattern;
	public List<Transform> point;
	public List<float> time;
	/// <summary>
	/// Remaining milliseconds per pattern; index i pairs with time[i] and pattern[i], so pattern
	/// must be at least as long as time.
	/// </summary>
	List<long> currents = new List<long> ();
	long currenttimer;
	/// <summary>
	/// Timestamp of the previous Update in milliseconds, used to measure each frame's elapsed time.
	/// </summary>
	long starttimer;
	Vector3 targetpos;//이동 목적지 
	Animator _animator;
	public float tiredtime = 5.0f;
	public CShowHitPoint hpbar;
	int hitpoint;
	int dir = 1;
	// Use this for initialization
	void Start ()
	{
		body = transform.FindChild ("Body");
		_animator = body.transform.FindChild ("Ani").FindChild ("0").GetComponent<Animator> ();
		// 0 is active, 1 tired, 3 the close-range attack.
		state = 0;
		hitpoint = maxhitpoint;
		for (int i = 0; i < time.Count; i++) {
			currents.Add ((long)(time [i] * 1000));
		}
		// With tiredtime 5.0 the active phase lasts 5000 ms, and the tired phase later gets half
		// of that, 2500 ms.
		currenttimer = (long)(tiredtime * 1000);
		starttimer = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (state == 0) {//평상시
			float dis = Mathf.Abs (player.position.x - body.transform.position.x);
			// Only horizontal distance counts, so a player directly above or below still triggers
			// the attack.
			if (dis < 1.0f) {
				state = 3;
				Debug.Log (state);
				body.transform.FindChild ("Ani").FindChild ("0").gameObject.SetActive (false);
				body.transform.FindChild ("Ani").FindChild ("2").gameObject.SetActive (true);
				body.transform.FindChild ("BarrageA_1").gameObject.SetActive (false);
				body.transform.FindChild ("effect").gameObject.SetActive (true);
				_animator = body.transform.FindChild ("Ani").FindChild ("2").GetComponent<Animator> ();
				_animator.SetTime (0);
				_animator.Play ("ted_atk");
				return;
			}
			for (int index = 0; index < currents.Count; index++) {
				if (currents [index] > 0) {
					currents [index] -= (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - starttimer;
				} else {
					currents [index] = (long)(time [index] * 1000);
					// Children are re-enabled first so a pattern whose parts were deactivated
					// shows them all again.
					for (int j = 0; j < pattern [index].childCount; j++) {
						pattern [index].GetChild (j).gameObject.SetActive (true);
					}
					pattern [index].gameObject.SetActive (true);
				}
			}

			if (currenttimer > 0) {
				currenttimer -= (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - starttimer;
			} else {
				currenttimer = (long)(tiredtime * 500);
				state = 1;
				body.transform.FindChild ("Ani").FindChild ("0").gameObject.SetActive (false);
				body.transform.FindChild ("Ani").FindChild ("1").gameObject.SetActive (true);
				body.transform.FindChild ("BarrageA_1").gameObject.SetActive (false);
			}
		} else if (state == 1) {//지침
			if (currenttimer > 0) {
				currenttimer -= (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - starttimer;
			} else {
				currenttimer = (long)(tiredtime * 1000);
				state = 0;
				body.transform.FindChild ("Ani").FindChild ("0").gameObject.SetActive (true);
				body.transform.FindChild ("Ani").FindChild ("1").gameObject.SetActive (false);
				body.transform.FindChild ("BarrageA_1").gameObject.SetActive (true);
			}
		} else if (state == 3) {
			// GetTime above 1.0 is treated as the attack animation having finished.
			if (_animator.GetTime () > 1.0f) {
				state = 0;
				body.transform.FindChild ("Ani").FindChild ("0").gameObject.SetActive (true);
				body.transform.FindChild ("Ani").FindChild ("2").gameObject.SetActive (false);
				body.transform.FindChild ("BarrageA_1").gameObject.SetActive (true);
				body.transform.FindChild ("effect").gameObject.SetActive (false);
				_animator = body.transform.FindChild ("Ani").FindChild ("0").GetComponent<Animator> ();
				_animator.Play ("Ted_Idle");
				// Random.Range with int bounds excludes the upper bound, so any index from 0 to
				// point.Count - 1 can be chosen.
				int randp = UnityEngine.Random.Range (0, point.Count);
				transform.position = point [randp].position;
				// Facing is recomputed from the new position: standing to the right of the player
				// keeps the default rotation, otherwise it turns 180 degrees.
				if ((transform.position.x - player.position.x) >= 0.0f) {
					transform.localRotation = Quaternion.identity;
					dir = 1;
					body.transform.FindChild ("BarrageA_1").FindChild ("0").GetComponent<CBarrage_R> ().dir = 1;
				} else { 
					transform.localRotation = Quaternion.identity;
					transform.Rotate (0, 180, 0);
					dir = -1;
					body.transform.FindChild ("BarrageA_1").FindChild ("0").GetComponent<CBarrage_R> ().dir = -1;
				}
			}
		}
		starttimer = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
	}


	public override void addBuff (int i)
	{
	}

	public override void addDeBuff (int i)
	{
	}

	public override void reset ()
	{
	}

	public override void hit (int i, float x, float strangth, float r)
	{
		hitpoint -= i;
		GameObject hiteffect = MonoBehaviour.Instantiate (effect);	
		hiteffect.transform.position = body.position;
		hiteffect.SetActive (true);
		hpbar.changeHitPoint (maxhitpoint, hitpoint);
		if (hitpoint <= 0) {
			Destroy (this.gameObject);
		}

	}

	public override int getHitPoint ()
	{
		return 0;
	}

	void OnTriggerStay (Collider collider)
	{
	}
}
