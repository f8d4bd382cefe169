/*
 * Holds the weapon, pet, body and icon prefabs and the player's owned weapons and pets across
 * scenes. Start marks the object DontDestroyOnLoad. Instance returns the cached manager, or else
 * finds one in the scene, or else creates a "PrefabManager" object with a new one.
 */
using UnityEngine;
using System.Collections.Generic;

public class CPrefabManager : MonoBehaviour {
	public List<GameObject> weapone = new List<GameObject>();
	public List<GameObject> weapone_ui = new List<GameObject>();
	public GameObject default_weapone;
	/// <summary>
	/// The table index of the equipped weapon, compared with UserWeapon.tableindex when a weapon is
	/// strengthened.
	/// </summary>
	public int default_w_idx = 47;
	public List<UserWeapon> userweapons = new List<UserWeapon>();

	public GameObject petlist;
	public GameObject default_pet;
	public List<UserPet> userpets = new List<UserPet>();

	public GameObject body_contains;
	public GameObject default_body_clone;
	public List<string> bodybaseidx = new List<string>();
	public int default_b_idx = 1;
	public string body_idx = "1_0";
	public bool isSetting = false;

	public List<Sprite> playericon = new List<Sprite>();
	public List<Sprite> playeruiicon = new List<Sprite>();
	public List<Sprite> jobicon = new List<Sprite>();
	public List<Sprite> weaponicon = new List<Sprite>();
	private static CPrefabManager instance;

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (gameObject);
	}

	public static CPrefabManager Instance{
		get {
			if (instance == null) {
				instance = FindObjectOfType (typeof(CPrefabManager)) as CPrefabManager;
				
				if (instance == null) {
					var obj = new GameObject ("PrefabManager");
					instance = obj.AddComponent<CPrefabManager> ();
				}
			}
			return instance;
		}
	}
}
