/*
 * Drives a spawned player skill object. Bullets move along dir and are destroyed once they are
 * farther than range on x from the player's position at Start. Lasers grow their scale along y up
 * to range, then shrink along x until destroyed. FixedUpdate changes the stored scale, and Update
 * applies it to localScale for every non-Bullet type. While the skill overlaps a trigger, it
 * damages enemies and bosses through InterfaceNonePlayer.hit, plays breakable map objects, and
 * destroys itself on any tag listed in removetags. Update and trigger handling do nothing while
 * paused.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class CPlayerSkillBullet : MonoBehaviour {
	public enum SkillType
	{
		Stand,
			Bullet,
			Buff,
			Lazer,
			Aura,
			Heal,
			Rotate,
			Earthquake,

	}
	
	/// <summary>
	/// Only Bullet and Lazer have movement code here; every other type only gets its stored scale
	/// re-applied each frame.
	/// </summary>
	public SkillType Type = SkillType.Bullet;
	public float cooltime = 10;
	public float range = 10;
	public float power = 1;
	public float skilldmg =1;
	/// <summary>
	/// Every hit call passes (int)(skilldmg*weaponedmg), which truncates the result: for example,
	/// 1.5 * 3 = 4.5 is sent as 4.
	/// </summary>
	public float weaponedmg = 1;
	public float speed = 1;
	/// <summary>
	/// Contact with a collider carrying any of these tags destroys the skill object, after any
	/// damage for that contact has been applied.
	/// </summary>
	public List<string> removetags = new List<string>();
	public Sprite _skillIcon;
	public float criticalchance;
	public float criticaldmg;
	public float stunchance;
	public float stuntime;
	public Vector3 dir;
	public string skillname;
	public string skilltext;

	int count;
	Vector3 startpos;
	Vector3 _localscale;
	Rigidbody _rigidbody;
	long currenttime;
	long starttime;
	
	/// <summary>
	/// Boss and BossDummy colliders already damaged are kept here, so each of them is hit only once
	/// per skill object even though OnTriggerStay repeats while they overlap. Enemy contacts are
	/// not tracked.
	/// </summary>
	List<Collider> colls = new List<Collider>();
	List<objects> colls_object = new List<objects>();
	// Use this for initialization
	void Start () {
		// Range is measured from where the object named "Player" stood at spawn, not from the
		// bullet's own starting point.
		startpos = GameObject.Find("Player").transform.position;
		_localscale = transform.root.localScale;
		if(Type == SkillType.Lazer)
		{
			// Only the z rotation is forced to -90; the x and y rotations are kept.
			transform.eulerAngles = new Vector3(transform.eulerAngles.x,transform.eulerAngles.y,-90.0f);
		}
		_rigidbody = GetComponent<Rigidbody>();
		starttime = DateTime.Now.Ticks/10000;
	}
	
	// Update is called once per frame
	void Update () {
		if(CPlayerData.Instance.ispause)
			return;
		if (Type == SkillType.Bullet) {
			// Velocity is overwritten every frame, so the path depends only on dir and speed. For
			// example, dir (1,0,0) with speed 1 gives 10 units per second along x.
			_rigidbody.velocity = dir*speed*10;
			// Only horizontal distance counts; movement on y or z never triggers removal.
			if(Mathf.Abs(startpos.x - transform.position.x) > range)
			{
				// With a range of zero or less, distance never destroys the bullet.
				if(range <= 0)
					return;
				if(transform.FindChild("effect") != null)
				{
					// The effect child has its emission stopped and is detached before Destroy, so
					// it is not destroyed along with the bullet.
					transform.FindChild("effect").GetComponent<EllipsoidParticleEmitter>().emit = false;
					transform.FindChild("effect").parent = null;
				}
				Destroy(gameObject);
			}
		} else {
			transform.localScale = _localscale;
		}
	}
	
	void FixedUpdate () {
		if (Type == SkillType.Lazer) {
			if(_localscale.y < range)
			{
				// For example, with speed 5, range 10 and a start height of 0, y reaches 10 after
				// about 2 seconds. The x shrink that follows runs at 1 unit per second.
				_localscale += Vector3.up*speed*Time.fixedDeltaTime;
			}
			else if(_localscale.x > 0)
			{
				_localscale += Vector3.left*1*Time.fixedDeltaTime;
			}
			else
			{
				Destroy(gameObject);
			}
		}
		starttime = DateTime.Now.Ticks/10000;
	}
	
	void OnTriggerStay (Collider coll){
		if(CPlayerData.Instance.ispause)
			return;
		if (coll.tag.Equals("Enemy")) {
			// The hit receiver is looked up on the collider's parent first, then on its
			// grandparent.
			if(coll.transform.parent.GetComponent<InterfaceNonePlayer>() != null)
				coll.transform.parent.GetComponent<InterfaceNonePlayer>().hit((int)(skilldmg*weaponedmg),transform.FindChild("Coll").position.x,power,0);
			else
				coll.transform.parent.parent.GetComponent<InterfaceNonePlayer>().hit((int)(skilldmg*weaponedmg),transform.FindChild("Coll").position.x,power,0);
		}
		else if(coll.tag.Equals("MapObject"))
		{
			if(!coll.transform.GetComponent<CBrokenAbleObject>().test)
			coll.transform.GetComponent<CBrokenAbleObject>().play();
		}
		else if(coll.tag.Equals("Boss"))
		{
			// A linear search over colls; it is compared by reference to the same Collider.
			bool iscontain = false;
			for(int i = 0; i < colls.Count; i++)
			{
				if(colls[i] == coll)
				{
					iscontain = true;
					break;
				}
			}
			if(!iscontain)
			{
				// Boss damage goes to the InterfaceNonePlayer on the root's "Body" child, not to
				// the collider's own object.
				coll.transform.root.FindChild("Body").GetComponent<InterfaceNonePlayer>().hit((int)(skilldmg*weaponedmg),transform.FindChild("Coll").position.x,power,0);
				colls.Add(coll);
			}
		}
		else if(coll.tag.Equals("BossDummy"))
		{
			bool iscontain = false;
			for(int i = 0; i < colls.Count; i++)
			{
				if(colls[i] == coll)
				{
					iscontain = true;
					break;
				}
			}
			if(!iscontain)
			{
				coll.transform.root.FindChild("Body").GetComponent<InterfaceNonePlayer>().hit((int)(skilldmg*weaponedmg),transform.FindChild("Coll").position.x,power,0);
				colls.Add(coll);
			}
		}
		// Removal is checked after the tag handling above, so the damage for this contact still
		// lands.
		for(int i = 0; i < removetags.Count; i++)
		{
			if (coll.tag == removetags[i]) {
				if(transform.FindChild("effect") != null)
				{
					transform.FindChild("effect").GetComponent<EllipsoidParticleEmitter>().emit = false;
					transform.FindChild("effect").parent = null;
				}
				Destroy (gameObject);
		}
		}
	}
}

public class objects
{
	public GameObject colls;
	public int counts;
	public objects(GameObject c)
	{
		colls = c;
		counts = 0;
	}
}
