/*
 * Works out the player's weapon attack and applies weapon hits to enemies, bosses, breakable
 * objects, hazards and other players through trigger callbacks. Start and setweapone build atk
 * from the level-based attack table, the equipped weapon's own atk and any pet bonus, and keep a
 * pet-free copy in backupatk, which Update and restoreatk fall back to. OnTriggerStay hits each
 * target once: it records struck targets in colls and colls_object and turns off their physics
 * contact. It stays that way until removecolls is called. Blood buffs heal the player by a share
 * of the damage dealt and show the amount as digit sprites.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CCheckWeapontoMob : MonoBehaviour {

	/// <summary>
	/// Passed unchanged as the third argument of every hit call, with regiest as the fourth.
	/// </summary>
	public float power = 1.0f;
	public int atk = 1;
	public float cooltime;
	public GameObject effect;
	public GameObject skilleffect;
	public GameObject [] skillbullet;
	public float criticalchance;
	public float criticaldmg;
	public float stunchance;
	public float stuntime;
	/// <summary>
	/// When above zero, each enemy hit also starts addattack, which deals this much extra damage
	/// 0.21 seconds later.
	/// </summary>
	public int addatk;
	/// <summary>
	/// Bonus from a pet with the AddAtk skill: ten percent of atk, truncated, so an atk of 57 gives
	/// 5. It is added to atk for most enemy hits.
	/// </summary>
	public int petatk;
	public string[] callSkillAnimation;
	/// <summary>
	/// Colliders whose contact with this weapon's BoxCollider was turned off. removecolls turns
	/// contact back on for every non-null entry in this list.
	/// </summary>
	private List<Collider> colls = new List<Collider>();
	/// <summary>
	/// Targets already struck, used to reject repeat hits until removecolls clears the list.
	/// </summary>
	private List<GameObject> colls_object = new List<GameObject>();
	public float regiest;

	/// <summary>
	/// Attack without the pet bonus; Update and restoreatk copy it back into atk.
	/// </summary>
	private int backupatk;
	/// <summary>
	/// Skill hit areas skip Start's attack calculation and the per-frame reset in Update.
	/// </summary>
	public bool isskilluse;
	// Use this for initialization
	void Start () {

		// On another player's character this component is disabled. If it is not a skill area, its
		// object is then destroyed just below.
		if(transform.root.GetComponent<CPlayer_Other>()!=null)
		{
			enabled = false;
		}

		if(isskilluse)
		{	return;			}

		if(transform.root.GetComponent<CPlayer_Other>()!=null) {
			Destroy(gameObject);
			return;		}


		// Lookup key for the attack table: the body entry, an underscore, then the level padded to
		// two digits, so level 7 ends in "_07".
		string rc = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx]+"_";
		rc += CPlayerData.Instance.lv.ToString("D2");

		int effatt = 0;
		// Pet attack is the pet's base attack plus strength times its per-upgrade attack. For
		// example, a base of 10, strength 3 and an upgrade value of 2 give 16.
		if(CPrefabManager.Instance.default_pet != null)
		{	
			UserPet upp = null;
			// The last user pet whose itemindex matches the equipped pet's index is the one used.
			for(int ee=0;ee<CPrefabManager.Instance.userpets.Count;ee++)
			{
				if(CPrefabManager.Instance.userpets[ee].itemindex.Equals(
					CPrefabManager.Instance.default_pet.GetComponent<CPetPrebfSettingData>().index))
				{
					upp = CPrefabManager.Instance.userpets[ee];
				}
			}
			effatt = CGameSystemManager.Instance.getPetAtt(upp.itemindex) 
			         + upp.strength*CGameSystemManager.Instance.getPetUpAtt(upp.itemindex);
		}


		// The weapon's own atk is read from the WeaponArea child of the equipped weapon prefab.
		backupatk = 
			CGameSystemManager.Instance.getAttack(rc) 
			+ CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea")
				.GetComponent<CCheckWeapontoMob>().atk;

		atk =
				CGameSystemManager.Instance.getAttack(rc)
				+ effatt
				+ CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea")
				.GetComponent<CCheckWeapontoMob>().atk;

		// The AddAtk bonus is based on atk, which already includes the pet attack. Several AddAtk
		// entries give the same value, not a larger one.
		if(transform.root.FindChild("Pet")!=null)
		{
			for(int ii=0;
			    ii<transform.root.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings.Length;ii++)
			{
				if(transform.root.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[ii]
				                  .Equals("AddAtk"))
				{
					petatk = (int)(atk*0.1f);
				}
			}
		}

		// The realtime manager receives atk only when one exists, and it is told only here, not in
		// setweapone.
		if(CRealTimeManager.Instance != null) {

			CRealTimeManager.Instance.setaAtk(atk);
		}

	}

	/// <summary>
	/// Every frame with no Pet child under the root, both pet bonuses are dropped and atk goes back
	/// to the pet-free value.
	/// </summary>
	void Update() {

		if(transform.root.FindChild("Pet")==null && !isskilluse)
		{
			petatk = 0;
			atk = backupatk;
		}
	}

	public void restoreatk()
	{
		petatk = 0;
		atk = backupatk;
	}

	/// <summary>
	/// Repeats Start's attack calculation without the ownership checks and without telling the
	/// realtime manager.
	/// </summary>
	public void setweapone()
	{
		
		string rc = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx]+"_";
		rc += CPlayerData.Instance.lv.ToString("D2");
		
		int effatt = 0;
		if(CPrefabManager.Instance.default_pet != null)
		{	
			UserPet upp = null;
			for(int ee=0;ee<CPrefabManager.Instance.userpets.Count;ee++)
			{
				if(CPrefabManager.Instance.userpets[ee].itemindex.Equals(
					CPrefabManager.Instance.default_pet.GetComponent<CPetPrebfSettingData>().index))
				{
					upp = CPrefabManager.Instance.userpets[ee];
				}
			}
			effatt = CGameSystemManager.Instance.getPetAtt(upp.itemindex) 
				+ upp.strength*CGameSystemManager.Instance.getPetUpAtt(upp.itemindex);
		}

		
		backupatk = 
			CGameSystemManager.Instance.getAttack(rc) 
				+ CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea")
				.GetComponent<CCheckWeapontoMob>().atk;
		
		atk = 
			CGameSystemManager.Instance.getAttack(rc) 
				+ effatt
				+ CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea")
				.GetComponent<CCheckWeapontoMob>().atk;
		
		if(transform.root.FindChild("Pet")!=null)
		{
			for(int ii=0;
			    ii<transform.root.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings.Length;ii++)
			{
				if(transform.root.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[ii]
				                  .Equals("AddAtk"))
				{
					petatk = (int)(atk*0.1f);
				}
			}
		}
	}

	void OnCollisionEnter(Collision coll) {
	}

	/// <summary>
	/// Call between swings. Otherwise a target recorded here can never be hit again, because the
	/// lookups in OnTriggerStay return as soon as they find it.
	/// </summary>
	public void removecolls() {

		for(int i=0;i<colls.Count;i++) {
			if(colls[i] != null)
				Physics.IgnoreCollision(GetComponent<BoxCollider>(), colls[i], false);
		}
		colls.Clear();
		colls_object.Clear();
	}
	
	/// <summary>
	/// Colliders on layer 9 and non-enemy triggers are ignored. Solid colliders still get the
	/// effect.
	/// </summary>
	void OnTriggerEnter(Collider coll) {
		if(coll.gameObject.layer == 9)
			return;
		if(!coll.tag.Equals("Enemy") && coll.isTrigger)
			return;
		if(effect != null) {
			GameObject eff = (GameObject)Instantiate(effect);
			eff.transform.position = transform.position;
			eff.transform.localEulerAngles = transform.root.localEulerAngles;
			eff.SetActive(true);
			// The golem's block runs only when an effect prefab is set and the collider is named
			// GColl3.
			if (coll.name.Equals("GColl3") && coll.transform.root.GetComponent<CGolem>() != null)
				coll.transform.root.GetComponent<CGolem>().block();
		}
	}

	void OnTriggerStay(Collider coll) {

		// Other-player targets are handled before the pause check, so they are processed even
		// while paused. Targets with a state of 100 or more, and the weapon's own character, are
		// skipped.
		if(coll.tag.Equals("PlayerTrigger") && coll.transform.root.GetComponent<CPlayer_Other>() != null) {

			if(coll.transform.root.GetComponent<CPlayer_Other>().playerstate>=100)
				return;

			if(transform.root.GetComponent<CPlayer_Other>() != null && coll.transform.root.GetComponent<CPlayer_Other>().Equals(
				transform.root.GetComponent<CPlayer_Other>()))
				return;

			if(CRealTimeManager.Instance != null) {


				// The direction sent with the hit is -1 when the root's y rotation is above 90
				// degrees, and 1 otherwise.
				if(transform.root.eulerAngles.y > 90.0f) {
					CRealTimeManager.Instance.hitPlayer ("hit:"
					                                     + coll.transform.root.GetComponent<CPlayer_Other>().pid
					                                     + ":-1:");
				}else {
					CRealTimeManager.Instance.hitPlayer ("hit:"
					                                     + coll.transform.root.GetComponent<CPlayer_Other>().pid
					                                     + ":1:");
				}

				// The hit message goes out on every stay callback. Healing and the 1.5 second
				// invulnerability apply only when the target's unbeatable time has run out.
				if(coll.transform.root.GetComponent<CPlayer_Other>().getUnbeatabletime()<=0.0f) {
					for(int i=0;i<CPlayerData.Instance.buff.Count;i++) {
						if(CPlayerData.Instance.buff[i].buff.Equals("Blood") && coll.transform.root.GetComponent<CPlayer_Other>().hitpoint>0) {
							GameObject resfonts = (GameObject)Instantiate(transform.root.GetComponent<CPlayerController>().restorefonts);
							resfonts.transform.position = transform.root.position + (Vector3.up*2.0f);
							// Damage is cast to int before the division by 3. With atk 40, petatk
							// 4 and a buff value 0.5 this gives (int)22.0 = 22, and 22 / 3 = 7.
							int hit = (int)((atk+petatk)*CPlayerData.Instance.buff[i].value)/3;
							// Shows one digit per place for places 1 through 10000, under children
							// named after the place and then the digit. For 305 this shows 5 under
							// "1", 0 under "10" and 3 under "100"; the thousands are skipped
							// because 305/1000 is 0.
							for(int j =1; j<100000 ; j*=10) {
								if(hit/j>0) {
									int val = (hit/j)%10;
									resfonts.transform.FindChild(j.ToString()).FindChild(val.ToString()).gameObject.SetActive(true);
								}
							}
							CPlayerData.Instance.playerHitPoint += hit;
							// Healing never takes the player above playerMaxHitPoint.
							if(CPlayerData.Instance.playerHitPoint>CPlayerData.Instance.playerMaxHitPoint) {
								CPlayerData.Instance.playerHitPoint = CPlayerData.Instance.playerMaxHitPoint;
							} 
							GameObject.Find("UICamera").GetComponent<CUIController>().setPlayerHitPoint();
							
						}

					}

					coll.transform.root.GetComponent<CPlayer_Other>().setUnbeatabletime(1.5f);
				}

			}
		}

		if(CPlayerData.Instance.ispause)
			return;
		if(coll.tag.Equals("Enemy")) {
			// Enemy colliders come in three layouts. In the first, the parent has the enemy
			// interface and a CReturnToBody. In the second, the parent has the interface alone. In
			// the third, the interface is on the grandparent.
			if(coll.transform.parent.GetComponent<InterfaceNonePlayer>()!= null) {

				bool back = false;
				// For body parts with CReturnToBody, repeat hits are checked against the body
				// root. This lets several parts of one body count as a single target.
				if(coll.transform.parent.GetComponent<CReturnToBody>() != null) {
					for(int i=0;i<colls_object.Count;i++) {
						if(colls_object[i] == coll.transform.parent.GetComponent<CReturnToBody>().root.gameObject) {
							back = true;
							return;
						}
					}

					if(!back) {
						for(int i=0;i<CPlayerData.Instance.buff.Count;i++) {
							if(CPlayerData.Instance.buff[i].buff.Equals("Blood") && coll.transform.parent.GetComponent<InterfaceNonePlayer>().getHitPoint()>0) {
								GameObject resfonts = (GameObject)Instantiate(transform.root.GetComponent<CPlayerController>().restorefonts);
								resfonts.transform.position = transform.root.position + (Vector3.up*2.0f);
								// This branch heals from atk plus petatk. The two branches below
								// heal from atk only: with atk 40, petatk 4 and value 0.5 this
								// gives 22 here and 20 there.
								int hit = (int)((atk+petatk)*CPlayerData.Instance.buff[i].value);
								for(int j =1; j<100000 ; j*=10) {
									if(hit/j>0) {
										int val = (hit/j)%10;
										resfonts.transform.FindChild(j.ToString()).FindChild(val.ToString()).gameObject.SetActive(true);
									}
								}
								CPlayerData.Instance.playerHitPoint += hit;
								if(CPlayerData.Instance.playerHitPoint>CPlayerData.Instance.playerMaxHitPoint) {
									CPlayerData.Instance.playerHitPoint = CPlayerData.Instance.playerMaxHitPoint;
								} 
								GameObject.Find("UICamera").GetComponent<CUIController>().setPlayerHitPoint();
								
							}
						}
						
						coll.transform.parent.GetComponent<InterfaceNonePlayer>().hit((atk+petatk), transform.root.position.x,
						                                                              power, regiest);
						if(addatk > 0)
							StartCoroutine("addattack", coll.transform.parent.GetComponent<InterfaceNonePlayer>());

						if(CRealTimeRaidManager.Instance != null) {
							
							// Returning here also skips adding the body to colls_object below.
							if(coll.transform.root.GetComponent<CPlayer_Other>() != null)
								return;
							
							CRealTimeRaidManager.Instance.sendHit((atk+petatk));
						}


						colls_object.Add(coll.transform.parent.GetComponent<CReturnToBody>().root.gameObject);
					}
					return;
				}


				for(int i=0;i<colls_object.Count;i++) {
					if(colls_object[i] == coll.transform.parent.gameObject) {
						back = true;
						return;
					}
				}

				if(!back) {
					for(int i=0;i<CPlayerData.Instance.buff.Count;i++) {
						if(CPlayerData.Instance.buff[i].buff.Equals("Blood") && coll.transform.parent.GetComponent<InterfaceNonePlayer>().getHitPoint()>0) {
							GameObject resfonts = (GameObject)Instantiate(transform.root.GetComponent<CPlayerController>().restorefonts);
							resfonts.transform.position = transform.root.position + (Vector3.up*2.0f);
							int hit = (int)((atk)*CPlayerData.Instance.buff[i].value);
							for(int j =1; j<100000 ; j*=10) {
								if(hit/j>0) {
									int val = (hit/j)%10;
									resfonts.transform.FindChild(j.ToString()).FindChild(val.ToString()).gameObject.SetActive(true);
								}
							}
							CPlayerData.Instance.playerHitPoint += hit;
							if(CPlayerData.Instance.playerHitPoint>CPlayerData.Instance.playerMaxHitPoint) {
								CPlayerData.Instance.playerHitPoint = CPlayerData.Instance.playerMaxHitPoint;
							} 
							GameObject.Find("UICamera").GetComponent<CUIController>().setPlayerHitPoint();
							
						}
					}
					
					coll.transform.parent.GetComponent<InterfaceNonePlayer>().hit((atk+petatk), transform.root.position.x,
				                                                              power, regiest);
					if(addatk > 0)
						StartCoroutine("addattack", coll.transform.parent.GetComponent<InterfaceNonePlayer>());
					colls.Add(coll);

					// Turning contact off stops further trigger callbacks for this collider until
					// removecolls turns it back on.
					Physics.IgnoreCollision(GetComponent<BoxCollider>(), coll, true);

					if(CRealTimeRaidManager.Instance != null) {

						if(coll.transform.root.GetComponent<CPlayer_Other>() != null)
							return;

						CRealTimeRaidManager.Instance.sendHit((atk+petatk));
					}

					colls_object.Add(coll.transform.parent.gameObject);
				}
			}
			else {
				// Here the hit goes to the grandparent, and the grandparent is what gets recorded.
				bool back = false;
				for(int i=0;i<colls_object.Count;i++) {
					if(colls_object[i] == coll.transform.parent.parent.gameObject) {
						back = true;
						return;
					}
				}
				
				if(!back) {
					for(int i=0;i<CPlayerData.Instance.buff.Count;i++) {
						if(CPlayerData.Instance.buff[i].buff.Equals("Blood") && coll.transform.parent.parent.GetComponent<InterfaceNonePlayer>().getHitPoint()>0) {
							GameObject resfonts = (GameObject)Instantiate(transform.root.GetComponent<CPlayerController>().restorefonts);
							resfonts.transform.position = transform.root.position + (Vector3.up*2.0f);
							int hit = (int)((atk)*CPlayerData.Instance.buff[i].value);
							for(int j =1; j<100000 ; j*=10) {
								if(hit/j>0) {
									int val = (hit/j)%10;
									resfonts.transform.FindChild(j.ToString()).FindChild(val.ToString()).gameObject.SetActive(true);
								}
							}
							CPlayerData.Instance.playerHitPoint += hit;
							if(CPlayerData.Instance.playerHitPoint>CPlayerData.Instance.playerMaxHitPoint) {
								CPlayerData.Instance.playerHitPoint = CPlayerData.Instance.playerMaxHitPoint;
							} 
							GameObject.Find("UICamera").GetComponent<CUIController>().setPlayerHitPoint();
							
						}
					}
					coll.transform.parent.parent.GetComponent<InterfaceNonePlayer>().hit((atk+petatk), transform.root.position.x,
				                                                                     power, regiest);
					if(addatk > 0)
						StartCoroutine("addattack", coll.transform.parent.parent.GetComponent<InterfaceNonePlayer>());

					Physics.IgnoreCollision(GetComponent<BoxCollider>(), coll, true);
					
					colls_object.Add(coll.transform.parent.parent.gameObject);
					colls.Add(coll);

					if(CRealTimeRaidManager.Instance != null) {
						
						if(coll.transform.root.GetComponent<CPlayer_Other>() != null)
							return;
						
						CRealTimeRaidManager.Instance.sendHit((atk+petatk));
					}


				}
			}
		}else if(coll.tag.Equals("EnemyBullet")) {
			// The value passed in place of the root's x position is -1 when the y rotation is
			// above 90, 1 when it is below 10, and 0 between. The spikeball goes only into
			// colls_object, so removecolls does not turn its contact back on.
			if(coll.name.Equals("spikeball")) {
				Vector3 temp = Vector3.zero;
				if(transform.root.eulerAngles.y > 90.0f) {
					temp.x = -1.0f;
				}
				if(transform.root.eulerAngles.y < 10.0f) {
					temp.x = 1.0f;
				}
				coll.GetComponent<InterfaceNonePlayer>().hit(atk, temp.x
				                                             , power, regiest);
				Physics.IgnoreCollision(GetComponent<BoxCollider>(), coll, true);
				colls_object.Add(coll.gameObject);
			}
		}else if(coll.tag.Equals("MapObject")) {
			// The breakable object plays only while its test flag is false.
			if(!coll.transform.GetComponent<CBrokenAbleObject>().test)
				coll.transform.GetComponent<CBrokenAbleObject>().play();
		}else if(coll.tag.Equals("Boss")) {
			// Boss hits are checked by collider rather than by object, so each boss collider can
			// be hit once. The damage always goes to the root's Body child, using atk without
			// petatk.
			bool t = false;
			for(int i=0;i<colls.Count;i++) {
				if(colls[i]==coll) {
					t = true;
					return;
				}
			}
			if(!t) {
				coll.transform.root.FindChild("Body").GetComponent<InterfaceNonePlayer>().hit(atk,transform.root.position.x
				                                                                              , power, regiest);
				Physics.IgnoreCollision(GetComponent<BoxCollider>(), coll, true);
				colls.Add(coll);
				// The network hit message carries the Body's name and is sent only when a client
				// connection exists.
				if(CNetWork.Instance.getClient()!=null) {
					CNetWork.Instance.send("hit : " +
					                       coll.transform.root.FindChild("Body").GetComponent<InterfaceNonePlayer>().name);
				}
			}
		}else if(coll.tag.Equals("BossDummy")) {
			// Same as the boss case, without the network message.
			bool t = false;
			for(int i=0;i<colls.Count;i++) {
				if(colls[i]==coll) {
					t = true;
					return;
				}
			}
			if(!t) {
				coll.transform.root.FindChild("Body").GetComponent<InterfaceNonePlayer>().hit(atk,transform.root.position.x
				                                                                              , power, regiest);
				Physics.IgnoreCollision(GetComponent<BoxCollider>(), coll, true);
				colls.Add(coll);
			}
		}
	}

	/// <summary>
	/// Delayed follow-up hit for addatk. It is reported to the raid manager whenever one exists,
	/// without the other-player check used for the main hit.
	/// </summary>
	IEnumerator addattack(InterfaceNonePlayer npc) {
		yield return new WaitForSeconds(0.21f);
		npc.hit (addatk, transform.root.position.x, power, regiest);

		if(CRealTimeRaidManager.Instance != null) {
			CRealTimeRaidManager.Instance.sendHit(addatk);
		}
	}


}
