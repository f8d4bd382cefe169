using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A stage, as the scene file "Chapter1 Stage 1_0" holds it, loaded after the first scene: a "Player" with
/// CPlayerController and the hierarchy its Start/Update find, a ground (a BoxCollider on the "Ground" layer whose
/// top is at y = 0), the stage's Main Camera (CPlayerCamera) and the HUD under "UICamera" (CUIController, the
/// joystick's buttons, the game-over popup). The prefabs the scripts instantiate (starter weapon sw_9999, body,
/// damage fonts) are CPrefabManager's, kept under the inactive "StagePrefabs" across scene loads as assets are.
/// Retry reloads the scene through Application.LoadLevel, which builds it again.
/// </summary>
public static class StageScene
{
	/// <summary>
	/// Build registers the builder and loads the level under this one name, so the two calls always
	/// agree.
	/// </summary>
	public const string Name = "Chapter1 Stage 1_0";

	/// <summary>The animations the player's body prefab holds (the controller compares the playing clip's name).</summary>
	public static readonly string[] BodyClips = {
		"Idle", "Run", "Attack", "Skill", "Skill2", "UserSkill2", "Dead", "Tombstone", "Victory",
		"Swim", "Swim_Attack", "Swim_Dead", "Swim_Tombstone" };

	/// <summary>The buffs' effects under Player/Effect (CPlayerController shows "Effect/" + buff).</summary>
	public static readonly string[] Buffs = {
		"Shiled", "Defence", "AddAtk", "AtkUp", "AntiRegiest", "Unbeatable", "IceBreak", "LongBreath", "FastSwim", "Blood" };

	/// <summary>
	/// Static, so every build of the scene (including a Retry reload) runs the same builder again;
	/// each Build replaces it, and null adds nothing.
	/// </summary>
	static Action<GameObject> extra;

	/// <summary>The holder of the prefab assets (inactive: they do not run, their clones do).</summary>
	public static GameObject Assets;

	/// <summary>
	/// Starts the game (TestScene.Game and one frame of the first scene, so the managers are kept across loads),
	/// then loads the stage. build, if given, adds objects to the stage each time it is built (before its objects
	/// wake; the argument is the stage's root holder "Stage").
	/// </summary>
	public static CPlayerController Build(Action<GameObject> build = null)
	{
		// Order matters: Game comes first because Weapon reads its values from CGameSystemManager,
		// and Prefabs comes before the load because Stage reads the fonts and body clone it
		// leaves. The builder is registered before LoadLevel asks for it.
		TestScene.Game();
		extra = build;
		Prefabs();
		Host.Frame();
		Host.RegisterScene(Name, Stage);
		Application.LoadLevel(Name);
		return Controller;
	}

	/// <summary>
	/// GameObject.Find sees only active objects, so these are null before the stage loads or while
	/// a root is off. The getters built on them then throw NullReferenceException.
	/// </summary>
	public static GameObject Player { get { return GameObject.Find("Player"); } }
	public static CPlayerController Controller { get { return Player.GetComponent<CPlayerController>(); } }
	public static GameObject UICamera { get { return GameObject.Find("UICamera"); } }
	public static CUIController Hud { get { return UICamera.GetComponent<CUIController>(); } }
	public static BoxCollider Ground { get { return GameObject.Find("Ground").GetComponent<BoxCollider>(); } }

	/// <summary>The prefab assets CPrefabManager holds for the stage (as the first scene leaves them).</summary>
	static void Prefabs()
	{
		GameObject assets = Assets = new GameObject("StagePrefabs");
		assets.SetActive(false);
		// Keeps the holder through the LoadLevel below and every reload; the player's font fields
		// point into it.
		UnityEngine.Object.DontDestroyOnLoad(assets);
		CPrefabManager prefabs = CPrefabManager.Instance;
		prefabs.bodybaseidx = new List<string> { "body00", "body01", "body02", "body03" };

		// default_w_idx 0 names this weapon only if weapone held nothing before this Add.
		GameObject weapon = Weapon("sw_9999");
		prefabs.weapone.Add(weapon);
		prefabs.default_w_idx = 0;
		prefabs.default_weapone = weapon;

		GameObject body = TestScene.Child(assets, "BodyClone");
		var animation = body.AddComponent<Animation>();
		// Off so the body plays nothing until a clip is asked for by name.
		animation.playAutomatically = false;
		foreach (string clip in BodyClips)
			animation.AddClip(new AnimationClip { name = clip }, clip);
		// The Body offset below cancels the player's: -4.06 + 4.06 = 0 and 1.776 - 0.776 = 1, so
		// the parts sit at (0, 1), the middle of the player's capsule.
		TestScene.Child(body, "Body/Weapon");
		// The player sets the body at (-4.06, 1.776) from his origin; its parts draw him (and hold the weapon) there.
		TestScene.Child(body, "Body").transform.localPosition = new Vector3(4.06f, -0.776f, 0);
		prefabs.default_body_clone = body;

		// Stage finds these names under Assets for the player's three font fields, so a renamed
		// one makes that Find return null.
		Fonts("DamageFont");
		Fonts("ShieldFont");
		Fonts("RestoreFont");
	}

	/// <summary>A weapon prefab named by its index, valued from WeaponTable as CPrebfSettingData does, with what the
	/// stage's attacks and skills find on it: WeaponArea (CCheckWeapontoMob, a trigger BoxCollider) with no skills,
	/// the "Effect" animation and the skills' firing points.</summary>
	public static GameObject Weapon(string index)
	{
		GameObject weapon = TestScene.Child(Assets, "Weapons/" + index);
		var data = weapon.AddComponent<CPrebfSettingData>();
		data.index = data.itemname = index;
		// An index the table lacks gives 0 from these getters, so such a weapon gets price "0" and
		// attack 0 rather than failing.
		data.price = CGameSystemManager.Instance.getWeaponPrice(index).ToString();
		data.maxStrength = CGameSystemManager.Instance.getWeaponStrength(index);
		data.grade = CGameSystemManager.Instance.getWeaponGrade(index);
		CCheckWeapontoMob area = TestScene.Add<CCheckWeapontoMob>(weapon, "WeaponArea");
		area.atk = CGameSystemManager.Instance.getWeaponAttack(index);
		area.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		area.gameObject.SetActive(false);
		// Empty arrays, not null: the weapon has no skill bullets or skill animations.
		area.skillbullet = new GameObject[0];
		area.callSkillAnimation = new string[0];
		GameObject effect = TestScene.Child(weapon, "Effect");
		effect.AddComponent<Animation>().playAutomatically = false;
		effect.SetActive(false);
		TestScene.Child(weapon, "Point");
		TestScene.Child(weapon, "Point_L");
		return weapon;
	}

	/// <summary>A number font prefab: digits "1/0".."10000/9", shown by the scripts one by one.</summary>
	static GameObject Fonts(string name)
	{
		GameObject font = TestScene.Child(Assets, name);
		// i runs 1, 10, 100, 1000, 10000 and stops at 100000: five place values of ten digits, 50
		// hidden children.
		for (int i = 1; i < 100000; i *= 10)
			for (int v = 0; v < 10; v++) TestScene.Child(font, i + "/" + v).SetActive(false);
		return font;
	}

	/// <summary>Builds the stage's objects (the registered builder of the scene).</summary>
	static void Stage()
	{
		var stage = new GameObject("Stage");
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		var ground = new GameObject("Ground") { tag = "Ground", layer = LayerMask.NameToLayer("Ground") };
		var player = new GameObject("Player") { tag = "Player", layer = LayerMask.NameToLayer("Player") };
		var ui = new GameObject("UICamera");
		GameObject[] roots = { stage, camera, ground, player, ui };
		// Every root starts inactive, so no Awake or OnEnable runs until all fields and children
		// exist. The last line wakes them together, in the order of roots.
		foreach (GameObject root in roots) root.SetActive(false);

		// The ground: its top at y = 0.
		ground.transform.position = new Vector3(0, -0.5f, 0);
		// Center y -0.5 and height 1 put the top at -0.5 + 0.5 = 0. At 200 wide it spans x -100 to
		// 100.
		ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 1);

		// The HUD: its camera and 3D buttons stand in front of the stage, the joystick on the left half of its view
		// and the attack and jump buttons on the right.
		ui.transform.position = new Vector3(0, 0, -20);
		// Press and Release turn button positions into screen points through this camera, so the
		// buttons must stay in its view.
		ui.AddComponent<Camera>();
		ui.AddComponent<AudioSource>();
		CUIController hud = ui.AddComponent<CUIController>();
		TestScene.Child(ui, "HUD/Joystick").SetActive(false);
		TestScene.Child(ui, "HUD/Joystick/Base/Addtive");
		Button(ui, "HUD/Joystick/Left", "Left").transform.localPosition = new Vector3(-7, -3, 5);
		Button(ui, "HUD/Joystick/Right", "Right").transform.localPosition = new Vector3(-5, -3, 5);
		Button(ui, "HUD/Joystick/Canvas/Attack", "Attack").transform.localPosition = new Vector3(5, -3, 5);
		Button(ui, "HUD/Joystick/Canvas/Jump", "Jump").transform.localPosition = new Vector3(7, -3, 5);
		Button(ui, "HUD/Joystick/Canvas/Skill", "Skill").gameObject.SetActive(false);
		Button(ui, "HUD/Joystick/Canvas/Skill2", "Skill2").gameObject.SetActive(false);
		TestScene.Add<Button>(ui, "HUD/Joystick/Canvas/Image/Cha_Icon");
		TestScene.Add<Image>(ui, "HUD/Joystick/Canvas/Image/Buff/Image");
		TestScene.Add<CUITimerFillAmount>(ui, "HUD/Joystick/Canvas/Image/Buff/Shadow");
		TestScene.Add<Image>(ui, "HUD/Joystick/Canvas/Image/Buff/Shadow");
		TestScene.Child(ui, "HUD/Joystick/Canvas/Image/Buff").SetActive(false);
		hud.hpbar = TestScene.Add<Image>(ui, "HUD/Joystick/Canvas/Hpbar/Bar");
		hud.hpbar_back = TestScene.Add<Image>(ui, "HUD/Joystick/Canvas/Hpbar/Back");
		TestScene.Add<Image>(ui, "HUD/Joystick/Canvas/Hpbar/Shiled_Bar").fillAmount = 0f;
		hud.pethpbar = TestScene.Add<Image>(ui, "HUD/Joystick/Canvas/PetHpbar/Bar");
		TestScene.Child(ui, "HUD/Joystick/Canvas/PetHpbar").SetActive(false);
		TestScene.Child(ui, "HUD/Canvas2/StageName").SetActive(false);
		TestScene.Add<Animation>(ui, "HUD/Canvas2/Resource_tap/SkillToggle").playAutomatically = false;
		TestScene.Add<Text>(ui, "HUD/Canvas2/Resource_tap/SkillToggle/Text");
		TestScene.Add<Button>(ui, "HUD/Canvas2/Resource_tap/Option/Button");
		TestScene.Child(ui, "HUD/Canvas2/Resource_tap/Complete");
		TestScene.Add<Animation>(ui, "HUD/Canvas2/GoldToggle").playAutomatically = false;
		RectTransform goldToggle = TestScene.Add<RectTransform>(ui, "HUD/Canvas2/GoldToggle/Toggle");
		// The same five place values as Fonts (Fonts/1 to Fonts/10000), each holding hidden digits
		// 0 to 9.
		for (int i = 1; i < 100000; i *= 10)
		{
			GameObject place = TestScene.Add<CCountingAnimation>(ui, "HUD/Canvas2/GoldToggle/Fonts/" + i).gameObject;
			for (int d = 0; d < 10; d++) TestScene.Child(place, d.ToString()).SetActive(false);
			place.SetActive(false);
		}
		hud.block = TestScene.Child(ui, "Block");
		hud.block.SetActive(false);
		foreach (string popup in new[] { "Gameover", "Result", "Info" })
			TestScene.Child(ui, "PopUpUI/" + popup).SetActive(false);
		TestScene.Child(ui, "PopUpUI/Shop").SetActive(false);
		hud.retrybutton = PopupButton(ui, "PopUpUI/Gameover/Retry", "Retry").gameObject;
		PopupButton(ui, "PopUpUI/Gameover/Revive", "Revive");
		PopupButton(ui, "PopUpUI/Gameover/Main", "Main");
		foreach (string setting in new[] { "Sound", "Vibe" })
		{
			TestScene.Child(ui, "PopUpUI/OptionPopup/Option/" + setting + "/On");
			TestScene.Child(ui, "PopUpUI/OptionPopup/Option/" + setting + "/Off").SetActive(false);
		}
		GameObject option = TestScene.Child(ui, "PopUpUI/OptionPopup/Option");
		option.AddComponent<Animation>().playAutomatically = false;
		TestScene.Add<CCloseAnimation>(ui, "PopUpUI/OptionPopup/Option/Button_Close/Button")._target = option;
		TestScene.Child(ui, "PopUpUI/OptionPopup").SetActive(false);
		CUICharge charge = TestScene.Add<CUICharge>(ui, "PopUpUI/Charge");
		charge.diaTap = TestScene.Child(ui, "PopUpUI/Charge/Back/DiaON");
		charge.goldTap = TestScene.Child(ui, "PopUpUI/Charge/Back/GoldON");
		charge.exTap = TestScene.Child(ui, "PopUpUI/Charge/Back/ExON");
		TestScene.Child(ui, "PopUpUI/Charge/Back").SetActive(false);
		charge.gameObject.SetActive(false);
		// PopUpUI is hidden last; each popup under it keeps the state set above when it is shown.
		TestScene.Child(ui, "PopUpUI").SetActive(false);
		TestScene.Add<AudioSource>(ui, "AmbientSound/Forest");
		TestScene.Child(ui, "FireWork").SetActive(false);
		TestScene.Child(ui, "PlayerDeath").SetActive(false);
		TestScene.Child(ui, "NextSeneLoading").SetActive(false);
		TestScene.Add<AudioSource>(ui, "Sound/CloseSound");

		// The stage's camera follows the player (CPlayerCamera); the blind darkens it for debuffs.
		camera.AddComponent<Camera>();
		camera.AddComponent<Animation>().playAutomatically = false;
		camera.transform.position = new Vector3(0, 2, -10);
		// The camera takes the HUD's gold toggle, which is why the HUD is built before the camera
		// here.
		camera.AddComponent<CPlayerCamera>().toggle = goldToggle;
		TestScene.Add<SpriteRenderer>(camera, "Blind").gameObject.SetActive(false);

		// The player: its body (an instance of the body prefab) is replaced by CPrefabManager's on Start.
		player.AddComponent<Rigidbody>().freezeRotation = true;
		// Center y 1 and height 2 span y 0 to 2, so the player's origin is at his feet, resting on
		// the ground's top at y = 0. The trigger box below covers the same span.
		CapsuleCollider capsule = player.AddComponent<CapsuleCollider>();
		capsule.center = new Vector3(0, 1, 0);
		capsule.height = 2;
		foreach (string clip in new[] { "SMS02", "SCF03", "jump2" })
			player.AddComponent<AudioSource>().clip = new AudioClip { name = clip };
		CPlayerController controller = player.AddComponent<CPlayerController>();
		// Find returns null for a name Fonts did not make, and reading gameObject then throws
		// NullReferenceException.
		controller.damagefonts = Assets.transform.Find("DamageFont").gameObject;
		controller.shiledefonts = Assets.transform.Find("ShieldFont").gameObject;
		controller.restorefonts = Assets.transform.Find("RestoreFont").gameObject;
		// The clone copies the prefab's own active flag but not the inactive holder's, so it wakes
		// with the player.
		var body = (GameObject)UnityEngine.Object.Instantiate(CPrefabManager.Instance.default_body_clone);
		body.name = "Body";
		// false keeps the clone's local position, so the inner Body offset stays relative to the
		// player, not to the world.
		body.transform.SetParent(player.transform, false);
		GameObject trigger = TestScene.Child(player, "PlayerTrigger");
		trigger.tag = "PlayerTrigger";
		BoxCollider feel = trigger.AddComponent<BoxCollider>();
		feel.isTrigger = true;
		feel.center = new Vector3(0, 1, 0);
		feel.size = new Vector3(1, 2, 1);
		TestScene.Child(player, "Jump").transform.localPosition = new Vector3(0, -0.05f, 0);
		TestScene.Child(player, "bottom");
		TestScene.Add<AudioSource>(player, "FootStep").gameObject.SetActive(false);
		TestScene.Child(player, "Effect/Effect1").SetActive(false);
		foreach (string buff in Buffs)
		{
			// Effect names must equal the buff names exactly, since the controller builds
			// "Effect/" + buff; each starts hidden.
			TestScene.Add<CTimerEmit>(player, "Effect/" + buff);
			TestScene.Child(player, "Effect/" + buff).SetActive(false);
		}
		TestScene.Add<Animation>(player, "Skill").playAutomatically = false;
		TestScene.Child(player, "Skill").SetActive(false);
		TestScene.Child(player, "TomeStone").SetActive(false);
		controller.breath = TestScene.Add<Image>(player, "Breath/Gauge").gameObject;
		controller.breatheffect = TestScene.Add<EllipsoidParticleEmitter>(player, "Breath/Bubble");
		TestScene.Child(player, "Breath").SetActive(false);

		// The builder sees the stage while every root is still off, so what it adds wakes in the
		// same step as the rest.
		if (extra != null) extra(stage);
		foreach (GameObject root in roots) root.SetActive(true);
	}

	/// <summary>A gold drop: its glow "effect" and its coins (trigger colliders), each flying to the toggle when picked.</summary>
	public static CGoldController Drop(GameObject parent, string name, int totalgold, int coins)
	{
		var effect = TestScene.Child(parent, "GoldEffect");
		TestScene.Child(effect, "gold").SetActive(false);
		TestScene.Child(effect, "spark 19").SetActive(false);
		effect.SetActive(false);
		var drop = TestScene.Child(parent, name);
		// Two units right of the player's start, at the height of his capsule's middle.
		drop.transform.position = new Vector3(2, 1, 0);
		TestScene.Child(drop, "effect");
		var controller = drop.AddComponent<CGoldController>();
		controller.totalgold = totalgold;
		for (int i = 0; i < coins; i++)
		{
			var coin = TestScene.Add<CGoldGetDirection>(drop, "Coin" + i);
			coin.gameObject.AddComponent<Animation>();
			coin.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			coin.effect = effect;
			controller.gold.Add(coin);
		}
		return controller;
	}

	/// <summary>The stage's end under its root: the CNextScene to scenename, the clear direction's start trigger at x,
	/// its sound and the position the player comes back to ("Pos").</summary>
	public static CNextScene End(GameObject stage, string scenename, float x)
	{
		CNextScene end = stage.AddComponent<CNextScene>();
		end.scenename = scenename;
		// A world position at x 120, past the ground's right end at x 100.
		TestScene.Child(stage, "Pos").transform.position = new Vector3(120, 4, 0);
		TestScene.Child(stage, "ClearSound").SetActive(false);
		BoxCollider start = TestScene.Add<BoxCollider>(stage, "Clear_DStart");
		start.isTrigger = true;
		start.transform.localPosition = new Vector3(x, 1, 0);
		return end;
	}

	/// <summary>A platform whose "Body" (a Rigidbody without gravity) carries the rider; it moves along direction.</summary>
	public static CMovementsPlatform Platform(Vector3 direction, bool onStart)
	{
		var go = new GameObject("Platform");
		// Inactive until its fields are set, so CMovementsPlatform's Awake and OnEnable see
		// direction, speed and onStart.
		go.SetActive(false);
		var body = TestScene.Child(go, "Body");
		body.AddComponent<Rigidbody>().useGravity = false;
		body.AddComponent<BoxCollider>();
		body.AddComponent<PlatformBody>();
		var platform = go.AddComponent<CMovementsPlatform>();
		platform.direction = direction;
		platform.movespeed = 2f;
		platform.waittime = 0f;
		platform.onStart = onStart;
		go.SetActive(true);
		return platform;
	}

	/// <summary>Presses the mouse on the HUD's button at the path during the next frame (the player's finger).</summary>
	public static void Press(string path)
	{
		Transform button = UICamera.transform.Find(path);
		Input.PressMouse(0, UICamera.GetComponent<Camera>().WorldToScreenPoint(button.position));
	}

	/// <summary>Lifts the mouse over the HUD's button at the path during the next frame.</summary>
	public static void Release(string path)
	{
		Input.mousePosition = UICamera.GetComponent<Camera>().WorldToScreenPoint(UICamera.transform.Find(path).position);
		Input.ReleaseMouse(0);
	}

	/// <summary>A joystick button (CButtonGetEvent for "Left"/"Right", else CButtonGetEventRight) with its image,
	/// its cool-down shadow and its sound.</summary>
	static CButtons Button(GameObject ui, string path, string dir)
	{
		GameObject go = TestScene.Child(ui, path);
		go.AddComponent<BoxCollider>();
		if (dir == "Left" || dir == "Right")
		{
			go.AddComponent<Image>();
			var button = go.AddComponent<CButtonGetEvent>();
			button.dir = dir;
			return button;
		}
		TestScene.Add<Image>(go, "Image");
		TestScene.Add<Image>(go, "Shadow");
		TestScene.Add<AudioSource>(go, "Sound");
		go.AddComponent<Image>();
		var right = go.AddComponent<CButtonGetEventRight>();
		right.dir = dir;
		return right;
	}

	/// <summary>A popup's 3D button (CInGameButtons) with its image and sound.</summary>
	static CInGameButtons PopupButton(GameObject ui, string path, string properties)
	{
		GameObject go = TestScene.Child(ui, path);
		go.AddComponent<BoxCollider>();
		TestScene.Add<MeshRenderer>(go, "Image");
		TestScene.Add<AudioSource>(go, "Sound");
		var button = go.AddComponent<CInGameButtons>();
		button.properties = properties;
		return button;
	}
}
