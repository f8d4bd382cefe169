using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Real-time PvP (JOBS.md 23) and raid (24) through the Google Play Games room stand-in: the run plays the
// other players (RealTime.AddPeer / Deliver) and reads what the local player sent (RealTime.Sent).
public class RealTimeTests
{
	const string Arena = "Level2 Stage 1_0";
	const string Raid = "Raid1 Stage 1_0";

	static RealTimeMultiplayerClient Room { get { return PlayGamesPlatform.Instance.RealTime; } }

	// ---- building the scenes ----

	// an object at its parent's place, as the parts of a prefab stand with it
	static GameObject Make(string name, Transform parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	// the object at path under root, made with its parents where missing
	static GameObject Path(GameObject root, string path)
	{
		Transform t = root.transform;
		foreach (string part in path.Split('/'))
		{
			Transform next = t.FindChild(part);
			if (next == null) next = Make(part, t).transform;
			t = next;
		}
		return t.gameObject;
	}

	// damage fonts and counters: places "1", "10", ... each holding the digits "0".."9"
	static GameObject Digits(string name, int places, bool counting, Transform parent = null)
	{
		GameObject go = Make(name, parent);
		for (int place = 1, i = 0; i < places; i++, place *= 10)
		{
			GameObject p = Make(place.ToString(), go.transform);
			if (counting) p.AddComponent<CCountingAnimation>();
			for (int d = 0; d < 10; d++) Make(d.ToString(), p.transform, false);
		}
		return go;
	}

	static readonly string[] BodyParts = {
		"Body", "Body/L", "Body/R_Arm", "Body/R_Arm/L", "Body/R_Arm/R_Shoulder", "Body/R_Arm/R_Shoulder/L", "Body/L_Arm ", "Body/L_Arm /L",
		"Body/L_Arm /L_Shoulder", "Body/L_Arm /L_Shoulder/L", "Body/L_Arm /Shield", "Body/Deco", "Body/Deco/L", "R_Leg", "R_Leg/L", "L_Leg",
		"L_Leg/L", "Dead_Weapon", "Dead_Shield", "Body/Head", "Body/Head/L", "Body/Head/Eyes", "Body/Head/Eyes/L", "Body/Head/Mouth" };
	static readonly string[] BodySources = {
		"Body", "Body/L_Body", "Body/R_Arm", "Body/R_Arm/LR_Arm", "Body/R_Arm/R_Shoulder", "Body/R_Arm/R_Shoulder/LR_Shoulder", "Body/L_Arm ", "Body/L_Arm /LL_Arm",
		"Body/L_Arm /L_Shoulder", "Body/L_Arm /L_Shoulder/LL_Shoulder", "Body/L_Arm /Shield", "Body/Deco", "Body/Deco/L_Deco", "R_Leg", "R_Leg/LR_Leg", "L_Leg",
		"L_Leg/LL_Leg", "Dead_Weapon", "Dead_Shield", "Body/Head", "Body/Head/L_Head", "Body/Head/Eyes", "Body/Head/Eyes/Damage_Eyes", "Body/Head/Mouth" };

	static GameObject Body(Transform parent, string name, string[] parts)
	{
		GameObject body = Make(name, parent);
		foreach (string part in parts)
			Path(body, part).AddComponent<SpriteRenderer>().sprite = new Sprite { name = name + "/" + part };
		return body;
	}

	static AudioSource Sound(GameObject go, string clip)
	{
		AudioSource a = go.AddComponent<AudioSource>();
		a.clip = new AudioClip { name = clip };
		return a;
	}

	// What the town leaves to the arena (kept with DontDestroyOnLoad): tables, player data, prefabs.
	static void Town(string save)
	{
		Host.Reset();
		PlayGamesPlatform.Reset();
		Host.SetDataPath(System.IO.Path.Combine(save, "Data"));
		Host.RegisterScene("Town", () => { });

		// CGameSystemManager and CTransLateSystemManager set the game up in the town already: here they only answer look-ups.
		GameObject system = Make("GameSystemManager");
		CGameSystemManager gsm = system.AddComponent<CGameSystemManager>();
		gsm.enabled = false;
		system.AddComponent<CTransLateSystemManager>().enabled = false;
		gsm.StatusFile = Resources.Load<PlayerStatusTableFile>("Tables/StatusTable");
		gsm.DefaultFile = Resources.Load<DefaultTableFile>("Tables/DefaultTable");
		gsm.PetTableFile = Resources.Load<PetTableFile>("Tables/PetTable");
		gsm.googleAnalytics = system.AddComponent<GoogleAnalyticsV4>();
		UnityEngine.Object.DontDestroyOnLoad(system);

		GameObject camera = Make("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<Animation>();
		Path(camera, "Blind").AddComponent<SpriteRenderer>();
		UnityEngine.Object.DontDestroyOnLoad(camera);

		CPrefabManager prefabs = CPrefabManager.Instance;
		prefabs.isSetting = true;
		prefabs.bodybaseidx = new List<string> { "body00", "body01" };
		prefabs.default_b_idx = 0;
		prefabs.body_idx = "0_0";
		prefabs.body_contains = Make("Bodies");
		Body(prefabs.body_contains.transform, "body00", BodySources);
		Body(prefabs.body_contains.transform, "body01", BodySources);
		GameObject sword = Make("Sword", prefabs.transform, false);
		Path(sword, "WeaponArea").AddComponent<CCheckWeapontoMob>().atk = 5;
		prefabs.weapone = new List<GameObject> { sword };
		prefabs.default_w_idx = 0;
		prefabs.default_weapone = sword;
		prefabs.body_contains.transform.parent = prefabs.transform;

		CPlayerData data = CPlayerData.Instance;
		Host.Frame(1f / 30);
		data.lv = 1;
		data.gold = 1000;
		data.playerHitPoint = data.playerMaxHitPoint = 100;
		data.isSound = data.isVibe = true;
		Assert.Empty(Host.Exceptions);
	}

	// The HUD and popups of the stage UI that the real-time players use.
	static CUIController UICamera()
	{
		GameObject ui = Make("UICamera");
		ui.AddComponent<Camera>();
		ui.AddComponent<AudioSource>();
		foreach (string p in new[] { "HUD/Joystick/Base/Addtive", "HUD/Joystick/Canvas/Skill", "HUD/Joystick/Canvas/Skill2", "HUD/Canvas2/StageName", "AmbientSound/Forest", "PopUpUI/Info" })
			Path(ui, p);
		Path(ui, "HUD/Joystick/Canvas/Image/Cha_Icon").AddComponent<Button>();
		Path(ui, "HUD/Canvas2/Resource_tap/Option/Button").AddComponent<Button>();
		Path(ui, "PopUpUI/OptionPopup/Option/Button_Close/Button").AddComponent<CCloseAnimation>();
		Path(ui, "PopUpUI/OptionPopup").SetActive(false);
		foreach (string popup in new[] { "Gameover", "Result" })
		{
			GameObject p = Path(ui, "PopUpUI/" + popup);
			p.SetActive(false);
			p.AddComponent<CRealTimeSetResult>().total = Digits("Total", 7, true, p.transform).transform;
		}
		CUIController c = ui.AddComponent<CUIController>();
		c.hpbar = Path(ui, "HUD/Hp").AddComponent<Image>();
		c.pethpbar = Path(ui, "HUD/PetHp/Fill").AddComponent<Image>();
		c.block = Make("Block", ui.transform, false);
		return c;
	}

	// The local player, as the arena and raid scenes hold it.
	static T LocalPlayer<T>(Vector3 at) where T : CPlayerController
	{
		GameObject go = Make("Player");
		go.transform.position = at;
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<CapsuleCollider>();
		Sound(go, "SMS02");
		Sound(go, "SCF03");
		Sound(go, "jump2");
		GameObject body = Path(go, "Body");
		body.AddComponent<Animation>();
		Path(go, "Effect/Effect1").SetActive(false);
		Sound(Path(go, "FootStep"), "step");
		GameObject area = Path(body, "Body/Weapon/Sword/WeaponArea");
		area.AddComponent<BoxCollider>();
		CCheckWeapontoMob weapon = area.AddComponent<CCheckWeapontoMob>();
		weapon.skillbullet = new GameObject[0];
		T player = go.AddComponent<T>();
		player.weapon = area.transform;
		player.weaponecollision = weapon;
		player.damagefonts = Digits("DamageFont", 5, false);
		player.shiledefonts = Digits("ShieldFont", 5, false);
		return player;
	}

	// The skill a bullet of the other player is made from (the local player's skills hold every skill).
	static void Skills(Transform skills)
	{
		GameObject fire = Make("FireBall", skills, false);
		fire.AddComponent<Rigidbody>().useGravity = false;
		CRealTimePlayerSkillBullet b = fire.AddComponent<CRealTimePlayerSkillBullet>();
		b.skillname = "skill_0001";
		b.Type = CPlayerSkillBullet.SkillType.Bullet;
		b.range = 20;
	}

	// Another player in the scene, before the room says who it is.
	static CPlayer_Other OtherPlayer(string name, Vector3 at)
	{
		GameObject go = Make(name);
		go.transform.position = at;
		go.AddComponent<Rigidbody>().isKinematic = true;
		Body(go.transform, "Body", BodyParts).AddComponent<Animation>();
		Path(go, "Body/Body/Weapon");
		Path(go, "FootStep");
		Path(go, "Effect/Shiled").SetActive(false);
		Path(go, "Effect/Shiled").AddComponent<CRealTimeSetTimer>();
		GameObject trigger = Path(go, "Trigger");
		trigger.tag = "PlayerTrigger";
		trigger.AddComponent<BoxCollider>().isTrigger = true;
		CPlayer_Other other = go.AddComponent<CPlayer_Other>();
		other.damagefonts = Digits("DamageFont", 5, false);
		GameObject bar = Path(go, "HpBar");
		Path(bar, "Label/HP").AddComponent<Text>();
		other.hpbar = Path(bar, "Fill").AddComponent<Image>();
		other.maxhitpoint = 100;
		return other;
	}

	static string NewSave()
	{
		string save = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-realtime-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(save);
		return save;
	}

	static CRealTimePlayerController player;
	static CPlayer_Other bob;

	// The arena: the town loads it, its Start looks for a quick game.
	static void StartArena(Action<CPlayerController> dress = null)
	{
		Town(NewSave());
		Host.RegisterScene(Arena, () =>
		{
			UICamera();
			player = LocalPlayer<CRealTimePlayerController>(new Vector3(3f, 1f, 0f));
			if (dress != null) dress(player);
			player.skills = Make("Skills", player.transform).transform;
			Skills(player.skills);
			bob = OtherPlayer("Other", new Vector3(10f, 1f, 0f));
			Make("RealTime").AddComponent<CRealTimeManager>();
		});
		Application.LoadLevel(Arena);
		Host.Frame(1f / 30);
	}

	static void Send(string from, string line, bool reliable = false)
	{
		Room.Deliver(from, reliable, Encoding.UTF8.GetBytes(line));
	}

	static List<string> Sent(string prefix)
	{
		return Room.Sent.Select(m => Encoding.UTF8.GetString(m.Data)).Where(s => s.StartsWith(prefix)).ToList();
	}

	// Bob joins; each tells the other who they are.
	static void Match()
	{
		Room.AddPeer("p_bob", "Bob");
		string mine = Sent("set:setting:").Single();
		Send("p_bob", "set:setting:0_0:0::" + mine.Split(':').Last(), true);
		Host.Frame(1f / 30);
	}

	// ---- PvP ----

	[Fact]
	public void PvpSendsTheLocalPlayerAndAppliesTheOtherPlayersLines()
	{
		StartArena();
		CRealTimeManager match = CRealTimeManager.Instance;
		Assert.Equal((uint)CGameSystemManager.Instance.pvpver1, Room.Variant);
		Assert.Empty(Room.Sent);

		Match();
		Assert.Equal(CRealTimeManager.State.Playing, match.state);
		Assert.Equal(500, match.usegold);
		Assert.Equal(1000, match.totalgold);
		Assert.Equal(500, CPlayerData.Instance.gold);
		Assert.StartsWith("set:setting:0_0:0::", Sent("set:setting:").Single());

		// the local player goes out as set:pos lines
		Assert.Equal("set:pos:0:3.00:1.00:0:ID:100", Sent("set:pos:").Last());
		player.transform.position = new Vector3(4.5f, 2f, 0f);
		Host.Frame(1f / 30);
		Assert.Equal("set:pos:0:4.50:2.00:0:ID:100", Sent("set:pos:").Last());

		// Bob's setting, position, animation and hit points go to his CPlayer_Other
		Assert.Equal("p_bob", bob.pid);
		Assert.Same(CPrefabManager.Instance.body_contains.transform.FindChild("body00/Body").GetComponent<SpriteRenderer>().sprite,
			bob.transform.FindChild("Body/Body").GetComponent<SpriteRenderer>().sprite);
		Assert.NotNull(bob.weapon);
		Send("p_bob", "set:pos:180:-2.50:1.50:1:ML:80");
		Assert.Equal(new Vector3(-2.5f, 1.5f, 0f), bob.transform.position);
		Assert.Equal(180f, bob.transform.eulerAngles.y, 3);
		Assert.Equal(80, bob.hitpoint);
		Assert.Equal(0.8f, bob.hpbar.fillAmount, 3);
		Assert.Equal("80", bob.transform.FindChild("HpBar/Label/HP").GetComponent<Text>().text);
		Assert.True(bob.transform.FindChild("Body").GetComponent<Animation>().IsPlaying("Run"));

		// Bob's buff: his shield comes on for the time he sent once his skill animation ends
		Send("p_bob", "use:Shiled:5");
		Send("p_bob", "set:pos:180:-2.50:1.50:20:Shiled:80");
		Host.Run(40);
		Assert.True(bob.transform.FindChild("Effect/Shiled").gameObject.activeSelf);
		Assert.Equal(5f, bob.transform.FindChild("Effect/Shiled").GetComponent<CRealTimeSetTimer>().timer);
		// a second, shorter buff lasts its own time, not the first one's
		GameObject shield = bob.transform.FindChild("Effect/Shiled").gameObject;
		Send("p_bob", "set:pos:180:-2.50:1.50:0:ID:80");
		Host.Run(260);
		Assert.False(shield.activeSelf);
		Send("p_bob", "use:Shiled:2");
		Send("p_bob", "set:pos:180:-2.50:1.50:20:Shiled:80");
		Host.Run(40);
		Send("p_bob", "set:pos:180:-2.50:1.50:0:ID:80");
		Assert.True(shield.activeSelf);
		Host.Run(100);
		Assert.False(shield.activeSelf);

		// the local weapon touches Bob: the hit goes out with the attack the weapon set. Bob comes onto the local
		// player for two fixed steps (the touch begins on the first, OnTriggerEnter, and hits on the second,
		// OnTriggerStay, which sends a hit on every step), then goes back
		Send("p_bob", "set:pos:180:4.50:2.00:0:ID:80");
		Host.Frame(Time.fixedDeltaTime);
		Assert.Empty(Sent("hit:"));
		Host.Frame(Time.fixedDeltaTime);
		Send("p_bob", "set:pos:180:-2.50:1.50:0:ID:80");
		Host.Frame(1f / 30);
		Assert.Equal("hit:p_bob:1:15", Sent("hit:").Single());
		Assert.True(Room.Sent.Last(m => Encoding.UTF8.GetString(m.Data).StartsWith("hit:")).IsReliable);

		// Bob's hit on the local player lowers the local hit points; a hit on someone else does not
		Send("p_bob", "hit:p_bob:1:0");
		Assert.Equal(100, CPlayerData.Instance.playerHitPoint);
		Send("p_bob", "hit:p_local:-1:30", true);
		Assert.Equal(70, CPlayerData.Instance.playerHitPoint);
		Assert.Equal("set:damage:p_bob:p_local:30", Sent("set:damage:").Single());
		Assert.Equal(0.7f, UnityEngine.Object.FindObjectOfType<CUIController>().hpbar.fillAmount, 3);

		// Bob's damage shows on him
		Send("p_bob", "set:damage:p_local:p_bob:15", true);
		GameObject font = UnityEngine.Object.FindObjectsOfType<GameObject>()
			.Single(g => g.name.StartsWith("DamageFont") && g.activeInHierarchy && g.transform.position == bob.transform.position + Vector3.up * 1.6f);
		Assert.True(font.transform.FindChild("1/5").gameObject.activeSelf);
		Assert.True(font.transform.FindChild("10/1").gameObject.activeSelf);

		// with the Blood buff, a swing that meets Bob once his unbeatable time is over gives back a third of the hit
		player.restorefonts = Digits("RestoreFont", 5, false);
		CPlayerData.Instance.buff.Add(new UserBuff("Blood", 60f, 1f));
		Host.Run(50);
		player.MeleeAttack();
		Host.Run(4, Time.fixedDeltaTime);
		Send("p_bob", "set:pos:180:4.50:2.00:0:ID:80");
		Host.Frame(Time.fixedDeltaTime);
		Host.Frame(Time.fixedDeltaTime);
		Send("p_bob", "set:pos:180:-2.50:1.50:0:ID:80");
		Assert.Equal(2, Sent("hit:").Count);
		Assert.Equal(75, CPlayerData.Instance.playerHitPoint);

		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PvpBulletsOfTheOtherPlayerAreMadeOnceAndMoved()
	{
		StartArena();
		Match();
		Send("p_bob", "set:sb:skill_0001:AB12:180:3.00:1.00:0");
		Send("p_bob", "set:sb:skill_0001:AB12:180:3.50:1.00:0");
		Host.Frame(1f / 30);
		CRealTimePlayerSkillBullet b = CRealTimeManager.Instance.bullets.Single();
		Assert.False(b.isorigin);
		Assert.Equal("AB12", b.uidx);
		Send("p_bob", "set:sb:skill_0001:AB12:180:4.00:1.00:0");
		Assert.Equal(new Vector3(4f, 1f, 0f), b.transform.position);
		Host.Frame(1f / 30);
		Assert.Same(b, CRealTimeManager.Instance.bullets.Single());
		Assert.Single(UnityEngine.Object.FindObjectsOfType<CRealTimePlayerSkillBullet>());
		// a skill the local player does not know makes nothing
		Send("p_bob", "set:sb:skill_9999:CD34:180:4.00:1.00:0");
		Host.Frame(1f / 30);
		Assert.Single(CRealTimeManager.Instance.bullets);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PvpTheOtherPlayersDeathWinsThePotAndTheRating()
	{
		StartArena();
		CGooglePlayController.Instance.Init();
		Match();
		Send("p_bob", "set:pos:180:-2.50:1.00:100:DD:0");
		CRealTimeManager match = CRealTimeManager.Instance;
		Assert.Equal(CRealTimeManager.State.Finished, match.state);
		Assert.Equal(16, match.uprating);
		Assert.Equal(1, CPlayerData.Instance.wincount);
		Host.Frame(1f / 30);
		Assert.EndsWith(":1010:VC:100", Sent("set:pos:").Last());
		// no hit lands after the end
		Send("p_bob", "hit:p_local:1:30", true);
		Assert.Equal(100, CPlayerData.Instance.playerHitPoint);

		// the victory lasts 5 s, then the result pays 80% of the pot
		Thread.Sleep(5100);
		Host.Run(3);
		CRealTimeSetResult result = GameObject.Find("UICamera").transform.FindChild("PopUpUI/Result").GetComponent<CRealTimeSetResult>();
		Assert.True(result.gameObject.activeSelf);
		Assert.Equal(800, result._total);
		Assert.Equal(500 + 800, CPlayerData.Instance.gold);
		Assert.Empty(Host.Exceptions);

		// the next start reads the rating back from its board
		Host.Reset();
		PlayGamesPlatform.Restart();
		new GameObject("GooglePlayController").AddComponent<CGooglePlayController>().Init();
		Assert.Equal(16, CGooglePlayController.Instance.totalrating);
	}

	[Fact]
	public void PvpTheLocalPlayersDeathLosesTheStake()
	{
		StartArena();
		Match();
		Send("p_bob", "hit:p_local:1:150", true);
		CRealTimeSetResult gameover = GameObject.Find("UICamera").transform.FindChild("PopUpUI/Gameover").GetComponent<CRealTimeSetResult>();
		Assert.True(gameover.gameObject.activeInHierarchy);
		Assert.Equal(-500, gameover._total);
		Host.Frame(1f / 30);
		Assert.Equal(500, CPlayerData.Instance.gold);
		Assert.Equal(CRealTimeManager.State.Finished, CRealTimeManager.Instance.state);
		Assert.Contains(":DD:0", Sent("set:pos:").Last());
		// Bob leaving afterwards wins the local player nothing
		Room.RemovePeer("p_bob");
		Assert.Equal(0, CPlayerData.Instance.wincount);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PvpTheOtherPlayerLeavingEndsTheMatchInVictory()
	{
		StartArena();
		Match();
		Room.RemovePeer("p_bob");
		Assert.Equal(CRealTimeManager.State.Finished, CRealTimeManager.Instance.state);
		Assert.Equal(1, CPlayerData.Instance.wincount);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PvpLeavingEndsTheMatchAndTheRoom()
	{
		StartArena();
		Match();
		CRealTimeManager.Instance.disconnected();
		Assert.Equal(CRealTimeManager.State.Finished, CRealTimeManager.Instance.state);
		Assert.False(Room.IsRoomConnected());
		int sent = Room.Sent.Count;
		Host.Run(3);
		Assert.Equal(sent, Room.Sent.Count);
		Assert.Equal(0, CPlayerData.Instance.wincount);

		// leaving the arena scene leaves the room too
		StartArena();
		Match();
		Application.LoadLevel("Town");
		Assert.Null(CRealTimeManager.Instance);
		Assert.False(Room.IsRoomConnected());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PvpNothingGoesOutBeforeTheRoomConnects()
	{
		StartArena();
		Host.Run(5);
		Assert.Empty(Room.Sent);
		Assert.Equal(1000, CPlayerData.Instance.gold);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PvpRealTimeTrapsStartWhenTheCountDownEnds()
	{
		StartArena();
		CRealTimeRotationTrap trap = Make("Trap").AddComponent<CRealTimeRotationTrap>();
		Path(trap.gameObject, "Body");
		Host.Frame(1f / 30);
		Assert.Equal(-2, trap.state);
		Match();
		Assert.Equal(-1, trap.state);
		Assert.Equal(CRealTimeManager.Instance.tick + CRealTimeRoom.countdown, trap.startticks);
		Assert.Empty(Host.Exceptions);
	}

	// On an ice map, with a pet that does not break ice
	static void OnIceWithAPet(CPlayerController p)
	{
		p.isonice = true;
		GameObject pet = Make("Pet", p.transform);
		pet.AddComponent<Animation>();
		pet.AddComponent<CPetFollowplayer>().type = 0;
		CPetPrebfSettingData petdata = pet.AddComponent<CPetPrebfSettingData>();
		petdata.skillstrings = new[] { "Speed" };
		petdata.skills = new CPlayerSkillBullet[0];
		p.breath = Path(Make("Breath"), "Bar");
		p.breath.AddComponent<Image>();
		p.breatheffect = Make("Bubbles").AddComponent<EllipsoidParticleEmitter>();
		CPlayerData.Instance.petHitPoint = CPlayerData.Instance.petMaxHitPoint = 50;
	}

	// the player slides on the ice again after a swim
	static void SwimOnIce(CPlayerController p)
	{
		Host.Frame(1f / 30);
		Assert.True(p.isonice);
		p.setSwim(true);
		Host.Frame(1f / 30);
		Assert.False(p.isonice);
		p.setSwim(false);
		Host.Frame(1f / 30);
		Assert.True(p.isonice);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PvpLeavingTheWaterOnIceSlidesAgain()
	{
		StartArena(OnIceWithAPet);
		SwimOnIce(player);
	}

	// ---- raid ----

	static CRealTimeRaidPlayerController raider;
	static CRealTimeRaidMonsterController boss;

	// The raid scene: the local player, two other players' places, the boss and the result screen.
	static void StartRaid(Action<CPlayerController> dress = null)
	{
		Town(NewSave());
		CPlayerData.Instance.raidcoin = 3;
		CPlayerData.Instance.claws = 4;
		Host.RegisterScene(Raid, () =>
		{
			CUIController ui = UICamera();
			GameObject result = ui.transform.FindChild("PopUpUI/Result").gameObject;
			UnityEngine.Object.DestroyImmediate(result.GetComponent<CRealTimeSetResult>());
			CUIRaidResult ranking = result.AddComponent<CUIRaidResult>();
			ranking.ranks = new List<Transform>();
			for (int i = 0; i < 4; i++)
			{
				GameObject rank = Make("Rank" + (i + 1), result.transform, false);
				Path(rank, "Label/damage").AddComponent<TextMesh>();
				Path(rank, "Label/name").AddComponent<TextMesh>();
				Path(rank, "me").SetActive(false);
				ranking.ranks.Add(rank.transform);
			}
			Path(result, "Result/Frame/Main").SetActive(false);
			Path(result, "Result/Frame/Arena").SetActive(false);

			raider = LocalPlayer<CRealTimeRaidPlayerController>(new Vector3(3f, 1f, 0f));
			if (dress != null) dress(raider);
			raider.skills = Make("Skills", raider.transform).transform;
			Skills(raider.skills);
			OtherPlayer("Other1", new Vector3(10f, 1f, 0f));
			OtherPlayer("Other2", new Vector3(12f, 1f, 0f));

			GameObject go = Make("Boss");
			GameObject body = Path(go, "Body");
			body.AddComponent<Animation>();
			body.AddComponent<Rigidbody>().isKinematic = true;
			body.AddComponent<CPathFallow>();
			GameObject coll = Path(go, "Coll");
			coll.tag = "Enemy";
			coll.AddComponent<BoxCollider>().isTrigger = true;
			boss = go.AddComponent<CRealTimeRaidMonsterController>();
			boss.maxhitpoint = 1000;
			boss.hpbar = Path(go, "HpBar/Fill").AddComponent<Image>();
			Path(go, "HpBar").SetActive(false);
			boss.effect = Make("HitEffect", null, false);
			boss.font = Digits("DamageFont", 5, false);
			boss.gold = Make("Gold", null, false);

			Make("RealTime").AddComponent<CRealTimeRaidManager>();
		});
		Application.LoadLevel(Raid);
		Host.Frame(1f / 30);
	}

	// Bob and Cat join.
	static void Gather()
	{
		Room.AddPeer("p_bob", "Bob");
		Room.AddPeer("p_cat", "Cat");
		Send("p_bob", "set:setting:0_0:0::0", true);
		Send("p_cat", "set:setting:0_0:0::0", true);
		Host.Frame(1f / 30);
	}

	// the local weapon's swing on the boss, sent by hand: the raid's count of it is checked, not the contact (which
	// Unity would also send to the local player, hurting him); the boss stands away from the player, so no overlap sends it
	static void Swing()
	{
		raider.weaponecollision.removecolls();
		raider.weaponecollision.gameObject.SendMessage("OnTriggerStay", boss.transform.FindChild("Coll").GetComponent<Collider>());
	}

	[Fact]
	public void RaidHitsScoreAndTheFallenBossRanksThePlayers()
	{
		StartRaid();
		CRealTimeRaidManager raid = CRealTimeRaidManager.Instance;
		Assert.Equal((uint)CGameSystemManager.Instance.raidver1, Room.Variant);
		Gather();
		Assert.Equal(2, CPlayerData.Instance.raidcoin);
		Assert.Equal(new[] { "p_bob", "p_local" }, raid.players.Select(p => p.id));
		Assert.Equal(new[] { "p_bob", "p_cat" }, UnityEngine.Object.FindObjectsOfType<CPlayer_Other>().Select(o => o.pid).OrderBy(x => x));
		Assert.Equal(raid.tick + CRealTimeRoom.countdown, boss.starttick);
		// a swing during the count-down neither hurts the boss nor counts
		Host.Run(2);
		Swing();
		Assert.Equal(0, raid.myScore);
		Assert.Equal(1000, boss.getHitPoint());
		Assert.Empty(Sent("set:score:"));

		// the count-down is over
		boss.starttick = 0;
		Host.Run(2);

		// the local player's hit lowers the boss, counts and goes out
		Swing();
		Assert.Equal(15, raid.myScore);
		Assert.Equal(985, boss.getHitPoint());
		Assert.Equal("set:score:15:15", Sent("set:score:").Single());
		Assert.True(Room.Sent.Last().IsReliable);

		// the others' hits lower the boss and enter players
		Send("p_bob", "set:score:40:40", true);
		Send("p_cat", "set:score:20:20", true);
		Assert.Equal(925, boss.getHitPoint());
		Assert.Equal(40, raid.players.Single(p => p.id == "p_bob").score);
		RaidPlayer cat = raid.players.Single(p => p.id == "p_cat");
		Assert.Equal("Cat", cat.name);
		Assert.Equal(20, cat.score);
		Swing();
		Assert.Equal(30, raid.myScore);

		// Bob fells the boss: Bob, the local player, Cat
		Send("p_bob", "set:score:910:950", true);
		Assert.Equal(CRealTimeRaidManager.State.Resulting, raid.state);
		Assert.Equal(new[] { "p_bob", "p_local", "p_cat" }, raid.players.Select(p => p.id));
		Assert.Equal(1, raid.myRank);
		Assert.Equal(30, raid.myScore);
		Assert.Equal(20, raid.claws);
		Assert.Equal(4 + 20, CPlayerData.Instance.claws);
		// nothing counts after the fall
		Send("p_cat", "set:score:20:40", true);
		Swing();
		Assert.Equal(20, raid.players.Single(p => p.id == "p_cat").score);
		Assert.Equal(30, raid.myScore);
		Host.Frame(1f / 30);
		Assert.EndsWith(":1010:VC:100", Sent("set:pos:").Last());

		// the victory lasts 5 s, then the result screen shows the ranking
		Thread.Sleep(5100);
		Host.Run(3);
		CUIRaidResult ranking = UnityEngine.Object.FindObjectOfType<CUIRaidResult>();
		Assert.NotNull(ranking);
		Assert.Equal("Bob", ranking.ranks[0].FindChild("Label/name").GetComponent<TextMesh>().text);
		Assert.Equal("950", ranking.ranks[0].FindChild("Label/damage").GetComponent<TextMesh>().text);
		Assert.Equal("30", ranking.ranks[1].FindChild("Label/damage").GetComponent<TextMesh>().text);
		Assert.True(ranking.ranks[1].FindChild("me").gameObject.activeSelf);
		Assert.False(ranking.ranks[0].FindChild("me").gameObject.activeSelf);
		Assert.Equal("Cat", ranking.ranks[2].FindChild("Label/name").GetComponent<TextMesh>().text);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void RaidLeavingEndsTheRaid()
	{
		StartRaid();
		Gather();
		boss.starttick = 0;
		Host.Run(2);
		CRealTimeRaidManager raid = CRealTimeRaidManager.Instance;
		raid.disconnected();
		Assert.Equal(CRealTimeRaidManager.State.Finished, raid.state);
		Assert.False(Room.IsRoomConnected());
		Swing();
		Assert.Equal(0, raid.myScore);
		Assert.Equal(1000, boss.getHitPoint());
		// a boss that falls afterwards pays nothing
		raid.setVic();
		Assert.Equal(0, raid.claws);
		Assert.Equal(4, CPlayerData.Instance.claws);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void RaidOthersLeavingDoNotEndItButDeathDoes()
	{
		StartRaid();
		Gather();
		boss.starttick = 0;
		Host.Run(2);
		CRealTimeRaidManager raid = CRealTimeRaidManager.Instance;
		Send("p_bob", "set:score:40:40", true);
		Room.RemovePeer("p_bob");
		Room.RemovePeer("p_cat");
		Assert.Equal(CRealTimeRaidManager.State.Playing, raid.state);
		Swing();
		Assert.Equal(15, raid.myScore);
		Assert.Equal(40, raid.players.Single(p => p.id == "p_bob").score);

		CPlayerData.Instance.playerHitPoint = 0;
		Host.Frame(1f / 30);
		Assert.Equal(CRealTimeRaidManager.State.Finished, raid.state);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void RaidLeavingTheWaterOnIceSlidesAgain()
	{
		StartRaid(OnIceWithAPet);
		SwimOnIce(raider);
	}
}
