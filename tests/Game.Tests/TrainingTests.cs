using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds the room anew with Room(), which resets the host through TestScene.Game.
/// </summary>
public class TrainingTests
{
	/// <summary>
	/// The player data as saved: Playerdata.dat in the test's save folder, read as JSON.
	/// </summary>
	static Dictionary<string, object> Saved() { return JsonParser.jsonReader(File.ReadAllText(Path.Combine(TestScene.Save, "Playerdata.dat"))); }

	// A number of places "1", "10", … with the digit images "0".."9" (counted, or shown by a damage font).
	static GameObject Digits(GameObject root, string path, int places, bool counted)
	{
		GameObject number = TestScene.Child(root, path);
		for (int place = 1; place <= places; place *= 10)
		{
			if (counted) TestScene.Add<CCountingAnimation>(number, place.ToString());
			for (int d = 0; d < 10; d++) TestScene.Child(number, place + "/" + d).SetActive(false);
		}
		return number;
	}

	/// <summary>
	/// Reads places 10000000 down to 1, so the number needs all eight places. A place with no digit
	/// shown adds nothing, so a gold of 10 reads "10", not "00000010".
	/// </summary>
	static string Shown(Transform number)
	{
		string s = string.Empty;
		for (int place = 10000000; place >= 1; place /= 10)
			for (int d = 0; d < 10; d++)
				if (number.Find(place + "/" + d).gameObject.activeInHierarchy) s += d;
		return s;
	}

	static void Sound(GameObject go, string clip) { go.AddComponent<AudioSource>().clip = new AudioClip { name = clip }; }

	// A marker the player runs past at the bottom of a floor: it makes the next floor.
	static Collider Marker() { return new GameObject("Generate").AddComponent<BoxCollider>(); }

	/// <summary>
	/// The training room (its scene, loaded from the town with sw_0004 equipped): the camera with the gold toast, the
	/// counted gold and the strength toast (CTrainingPlayerCamera), the option popup, the running player
	/// (CPlayer_Training) and the scene's inactive templates it copies: the floor (CTrainningTile) with its six places,
	/// the mobs (CMob_Training) and the gold they drop (CTrainingGoldController, CTrainingGoldGetDirection).
	/// </summary>
	static CPlayer_Training Room()
	{
		CGameSystemManager game = TestScene.Game();
		Host.Frame();
		game.enabled = false;    // the town set the game up already: here the manager only answers look-ups
		CPrefabManager prefabs = CPrefabManager.Instance;
		prefabs.isSetting = true;  // and dressed the player
		// The list is replaced, so it holds exactly these four bodies.
		prefabs.bodybaseidx = new List<string> { "body00", "body01", "body02", "body03" };
		GameObject sword = new GameObject("sw_0004");
		// Kept across LoadLevel, which replaces the town with the room.
		Object.DontDestroyOnLoad(sword);
		sword.SetActive(false);
		TestScene.Add<CCheckWeapontoMob>(sword, "WeaponArea").atk = game.getWeaponAttack("sw_0004");
		prefabs.default_weapone = sword;
		prefabs.userweapons.Add(new UserWeapon("sw_0004", "sw_0004", 0, game.getWeaponStrength("sw_0004"), 0, game.getWeaponAttack("sw_0004"), 4));
		Host.RegisterScene("TrainingRoom", TrainingRoom);
		// The room must be built by the time LoadLevel returns, since Player is looked up at once.
		Application.LoadLevel("TrainingRoom");
		return GameObject.Find("Player").GetComponent<CPlayer_Training>();
	}

	static void TrainingRoom()
	{
		GameObject assets = new GameObject("Templates");
		// The templates stay inactive, so their own scripts never run; only the copies made from
		// them do.
		assets.SetActive(false);
		Camera camera = FirstScene.MainCamera();
		camera.transform.position = new Vector3(0, 0, -10);
		GameObject view = camera.gameObject;
		Animation toast = TestScene.Add<Animation>(view, "Canvas/Toggle2");
		toast.clip = new AnimationClip { name = "tost" };
		TestScene.Add<Text>(view, "Canvas/Toggle2/Text");
		toast.gameObject.SetActive(false);
		TestScene.Add<Text>(view, "Canvas/StrengthTost/Text").text = "+[s] > +[ns]";
		TestScene.Child(view, "Canvas/StrengthTost").SetActive(false);
		// Eight counted places, 1 to 10000000, as Shown reads them.
		Digits(view, "Canvas/Toggle/Gold_Tap/Fonts", 10000000, true);
		CTrainingPlayerCamera follow = view.AddComponent<CTrainingPlayerCamera>();
		follow.toggle = TestScene.Add<RectTransform>(view, "Canvas/Toggle/Gold_Tap/Icon");
		follow.toggle.position = new Vector3(-3, 4, 0);

		GameObject ui = new GameObject("UICamera");
		TestScene.Child(ui, "PopUpUI/OptionPopup/Option/Sound/On");
		TestScene.Child(ui, "PopUpUI/OptionPopup/Option/Sound/Off").SetActive(false);

		// Damage numbers have five places, 1 to 10000, and are not counted.
		GameObject font = Digits(assets, "DamageFont", 10000, false);
		GameObject gold = TestScene.Child(assets, "Gold");
		CTrainingGoldController pay = TestScene.Add<CTrainingGoldController>(gold, "Coins");
		TestScene.Child(gold, "Coins/effect");
		GameObject sparkle = TestScene.Child(assets, "CoinSparkle");
		TestScene.Child(sparkle, "gold").SetActive(false);
		TestScene.Child(sparkle, "spark 19").SetActive(false);
		for (int i = 0; i < 2; i++)
		{
			CTrainingGoldGetDirection coin = TestScene.Add<CTrainingGoldGetDirection>(gold, "Coins/Coin" + i);
			coin.gameObject.AddComponent<Animation>();
			coin.effect = sparkle;
			pay.gold.Add(coin);
		}
		GameObject mobs = TestScene.Child(assets, "Mobs");
		foreach (string name in new[] { "Mob1", "Mob2", "BlackSmith" })
		{
			GameObject m = TestScene.Child(mobs, name);
			TestScene.Add<Animation>(m, "Body");
			GameObject coll = TestScene.Child(m, "Coll");
			coll.tag = "Enemy";
			coll.AddComponent<BoxCollider>();
			CMob_Training mob = m.AddComponent<CMob_Training>();
			mob.coll = coll;
			mob.hpbar = TestScene.Add<Image>(m, "Hp");
			mob.font = font;
			mob.gold = gold;
			mob.effect = TestScene.Child(assets, "HitEffect");
			mob.movespeed = 1;
		}
		// 300 hit points: the amount the smith test hits it for.
		mobs.transform.Find("BlackSmith").GetComponent<CMob_Training>().maxhitpoint = 300;

		GameObject go = new GameObject("Player") { tag = "Player" };
		// Inactive until the end, so CPlayer_Training wakes with its weapon, camera, fonts and
		// floor already set.
		go.SetActive(false);
		go.AddComponent<Rigidbody>().useGravity = false;
		Sound(go, "SMS02");
		Sound(go, "SCF03");
		Sound(go, "jump2");
		TestScene.Add<Animation>(go, "Body");
		TestScene.Child(go, "Coll");
		GameObject trigger = TestScene.Child(go, "Trigger");
		trigger.tag = "PlayerTrigger";
		trigger.AddComponent<BoxCollider>();
		GameObject area = TestScene.Child(go, "Body/Body/Weapon/sw_0004/WeaponArea");
		area.AddComponent<BoxCollider>();
		CPlayer_Training player = go.AddComponent<CPlayer_Training>();
		player.wapone = area.AddComponent<CCheckWeapontoMob>();
		// The blade area is hidden until a swing. The fight test waits for it to show.
		area.SetActive(false);
		player.hpbar = TestScene.Add<Image>(go, "Hp/Bar");
		player.mainCamera = camera;
		player.dir = Vector3.right;
		player.damagefonts = font;

		GameObject floor = TestScene.Child(assets, "Floor");
		CTrainningTile tile = floor.AddComponent<CTrainningTile>();
		tile.point = new List<Transform>();
		for (int i = 0; i < 6; i++)
		{
			Transform place = TestScene.Child(floor, "Point" + i).transform;
			// Places 0 to 2 stand left, at x = -2, -4 and -6. Places 3 to 5 stand right, at x = 2,
			// 4 and 6. All are at y = 1.
			place.localPosition = new Vector3(i < 3 ? -2 - i * 2 : 2 + (i - 3) * 2, 1, 0);
			tile.point.Add(place);
		}
		tile.moblist = mobs;
		tile.player = go.transform;
		player.tileset = floor;
		// The first floor is in the scene: its first row of the table, under the player's feet.
		GameObject first = (GameObject)Object.Instantiate(floor);
		first.name = "Floor1";
		first.GetComponent<CTrainningTile>().listcount = 0;
		first.GetComponent<CTrainningTile>().floor = 1;
		first.SetActive(true);
		go.SetActive(true);
	}

	[Fact]
	public void ThePlayerFightsTheFloorsMobsCollectsTheirGoldAndRunsOnToTheNextFloor()
	{
		CPlayer_Training player = Room();
		Host.Frame();
		CMob_Training[] mobs = Object.FindObjectsOfType<CMob_Training>();
		Assert.Equal(new[] { "Mob1(Clone)", "Mob1(Clone)", "Mob2(Clone)" }, mobs.Select(m => m.name));
		Assert.All(mobs, m => { Assert.Equal(50, m.maxhitpoint); Assert.Equal(5, m.atk); Assert.Equal(10, m.igold); });

		CMob_Training mob = mobs[0];
		Collider body = mob.transform.Find("Coll").GetComponent<Collider>();
		player.SendMessage("OnTriggerStay", body);      // the player runs into the mob and stops to fight it
		Assert.Equal(Vector3.zero, player.GetComponent<Rigidbody>().velocity);
		// It swings a second later (the player counts real milliseconds), the blade out half way through.
		CCheckWeapontoMob blade = player.wapone;
		Stopwatch clock = Stopwatch.StartNew();
		// Real time passes through Thread.Sleep. The 5 s cap ends the wait if the blade never
		// shows.
		while (!blade.gameObject.activeSelf && clock.ElapsedMilliseconds < 5000)
		{
			Thread.Sleep(20);
			Host.Frame();
		}
		Host.Frame();
		blade.SendMessage("OnTriggerStay", body);
		Assert.Equal(50 - 85, mob.getHitPoint());       // body01 lv 1 (15) and sw_0004 (70)
		Host.Frame();

		CTrainingGoldGetDirection[] coins = GameObject.Find("Gold(Clone)").GetComponentsInChildren<CTrainingGoldGetDirection>();
		// The mob's 10 gold is split into two coins of 5.
		Assert.Equal(new[] { 5, 5 }, coins.Select(c => c.gold));
		Collider picker = player.transform.Find("Trigger").GetComponent<Collider>();
		foreach (CTrainingGoldGetDirection coin in coins) coin.SendMessage("OnTriggerStay", picker);
		Host.Run(300, 1f / 60);                          // at a phone's 60 frames a second: a fixed step at most a frame

		// 1000 to start, plus the two coins of 5.
		Assert.Equal(1000 + 10, CPlayerData.Instance.gold);
		Assert.Equal(10, CPlayerData.Instance.addgold);
		Assert.Equal(10, CPlayerData.Instance.remaingold);
		Assert.Equal(1010, (int)Saved()["iGold"]);
		Assert.Equal("10", Shown(Camera.main.transform.Find("Canvas/Toggle/Gold_Tap/Fonts")));
		// The toast names a single coin's 5, not the 10 in total.
		Assert.Equal("Gold earned: 5", Camera.main.transform.Find("Canvas/Toggle2/Text").GetComponent<Text>().text);
		Assert.False(Camera.main.transform.Find("Canvas/Toggle2").gameObject.activeSelf);   // the toast is over
		Assert.False(mob.gameObject.activeSelf);
		Assert.True(player.GetComponent<Rigidbody>().velocity.x > 0);                      // on to the next mob

		// At the bottom of the floor the next one is made below, from the table's next row, stronger each cycle.
		player.SendMessage("OnTriggerStay", Marker());
		Host.Frame();
		CTrainningTile next = GameObject.Find("Floor(Clone)").GetComponent<CTrainningTile>();
		// The next floor is 8 units below the first.
		Assert.Equal(new Vector3(0, -8, 0), next.transform.position);
		// Each marker moves two floors on, so floor 1 is followed by floor 3.
		Assert.Equal(3, next.floor);
		Assert.Equal(2, player.setcycle);    // the three rows of the table wrap after row 1 (maxTile 2)
		CMob_Training[] below = next.GetComponentsInChildren<CMob_Training>();
		Assert.Equal(new[] { "Mob1(Clone)", "Mob2(Clone)", "Mob2(Clone)", "Mob1(Clone)" }, below.Select(m => m.name));
		Assert.All(below, m => { Assert.Equal(75 + 3000, m.maxhitpoint); Assert.Equal(7 + 100, m.atk); Assert.Equal(15 + 500, m.igold); });
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheSmithsOfTheThirtyFifthFloorStrengthenTheWeaponUpToPlusThree()
	{
		CPlayer_Training player = Room();
		Host.Frame();
		// 17 markers take the floor to 1 + 2 × 17 = 35.
		for (int f = 0; f < 17; f++) player.SendMessage("OnTriggerStay", Marker());   // floors 3, 5, … 35
		// The 35th floor lies 17 floors of 8 below the first: y = -136.
		player.transform.position = new Vector3(0, -8 * 17, 0);                        // fallen to the last one
		Host.Run(2);
		CMob_Training[] smiths = Object.FindObjectsOfType<CMob_Training>().Where(m => m.name == "BlackSmith").ToArray();
		Assert.Equal(2, smiths.Length);
		Assert.Equal(35, smiths[0].transform.parent.GetComponent<CTrainningTile>().floor);
		UserWeapon sword = CPrefabManager.Instance.userweapons[0];
		Text toast = Camera.main.transform.Find("Canvas/StrengthTost/Text").GetComponent<Text>();

		// 300 is the smith's whole hit points.
		smiths[0].hit(300, 0, 1, 0);
		Host.Run(40);
		Assert.Equal(1, sword.strength);
		Assert.Contains(sword.atk - 70, new[] { 7, 14 });   // a plain or a great strengthening
		Assert.Equal("+0 > +1", toast.text);
		Assert.True(toast.transform.parent.gameObject.activeSelf);

		// At +3, the highest, the next smith strengthens nothing and shows no toast.
		sword.strength = 3;
		// Hidden by hand, so the toast showing again would mean a strengthening happened.
		toast.transform.parent.gameObject.SetActive(false);
		smiths[1].hit(300, 0, 1, 0);
		Host.Run(40);
		Assert.Equal(3, sword.strength);
		Assert.False(toast.transform.parent.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheRoomsExitTakesThePlayerBackAtOnce()
	{
		CPlayer_Training player = Room();
		Host.RegisterScene(FirstScene.Town, () => FirstScene.MainCamera());
		CNextScene exit = new GameObject("Exit").AddComponent<CNextScene>();
		exit.scenename = FirstScene.Town;
		exit.istraining = true;
		Host.Frame();

		// The player gets a BoxCollider here only to serve as the collider passed. The scene
		// change is checked with no frame run.
		exit.SendMessage("OnTriggerEnter", player.gameObject.AddComponent<BoxCollider>());

		Assert.Equal(FirstScene.Town, Application.loadedLevelName);
		Assert.Empty(Host.Exceptions);
	}
}
