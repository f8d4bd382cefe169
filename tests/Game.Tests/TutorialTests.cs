/*
 * Drives the tutorial's step chain, player and HUD through simulated frames. It checks how steps
 * advance, how a finished tutorial and a cleared tutorial stage are saved, and how the skill
 * button's cooldown runs. Every test calls Managers first, because Player instantiates the sword
 * prefab that Managers registers. Hud, Steps and Player build their objects inactive and switch
 * them on last, so the whole hierarchy exists before Unity's Awake and OnEnable run. Progress is
 * read back through On, the highest active step, and through Settings, the parsed
 * VolatileData.dat.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
	/// <summary>
	/// Scene name shared by the two stage tests' RegisterScene and LoadLevel calls, so both must
	/// spell it the same.
	/// </summary>
	const string TutorialStage = "Tutorial Stage 1_0";

	/// <summary>
	/// The tests cast the parsed "step" entry to int and "tuto" to bool, so a missing key or a
	/// different value type throws inside the test.
	/// </summary>
	static Dictionary<string, object> Settings() { return JsonParser.jsonReader(File.ReadAllText(Path.Combine(TestScene.Save, "VolatileData.dat"))); }

	/// <summary>
	/// The clip is an empty AudioClip that carries only a name, e.g. Sound(go, "jump2") gives a
	/// clip named "jump2".
	/// </summary>
	static void Sound(GameObject go, string clip) { go.AddComponent<AudioSource>().clip = new AudioClip { name = clip }; }

	/// <summary>The managers as the town leaves them (CGameSystemManager's setting() has run: here it only answers
	/// look-ups) and the starter sword prefab (an asset: scene loads keep it).</summary>
	static GameObject Managers()
	{
		CGameSystemManager game = TestScene.Game();
		Host.Frame();
		game.enabled = false;
		CPrefabManager prefabs = CPrefabManager.Instance;
		prefabs.isSetting = true;
		prefabs.bodybaseidx = new List<string> { "body00", "body01", "body02", "body03" };
		// The name "sw_9999" is also the key passed to getWeaponAttack below. DontDestroyOnLoad
		// keeps the sword across the stage tests' LoadLevel. It stays inactive as a template, and
		// only the clones Player makes are switched on.
		GameObject sword = new GameObject("sw_9999");
		UnityEngine.Object.DontDestroyOnLoad(sword);
		sword.SetActive(false);
		CCheckWeapontoMob area = TestScene.Add<CCheckWeapontoMob>(sword, "WeaponArea");
		area.atk = game.getWeaponAttack("sw_9999");
		// The starter sword has no skills unless a test fills this array, as the skill test does.
		area.skillbullet = new GameObject[0];
		prefabs.default_weapone = sword;
		return sword;
	}

	/// <summary>The HUD the tutorial player finds: joystick, skill buttons (CTutorialButtonGetEventRight), option,
	/// info and shop popups, the scene loading screen.</summary>
	static GameObject Hud()
	{
		GameObject ui = new GameObject("UICamera");
		ui.SetActive(false);
		ui.AddComponent<Camera>();
		TestScene.Child(ui, "HUD/Joystick/Base/Addtive");
		TestScene.Add<Button>(ui, "HUD/Joystick/Canvas/Image/Cha_Icon");
		TestScene.Add<Button>(ui, "HUD/Canvas2/Resource_tap/Option/Button");
		TestScene.Child(ui, "HUD/Canvas2/Resource_tap/Complete");
		TestScene.Add<Animation>(ui, "HUD/Canvas2/Resource_tap/Toggle");
		TestScene.Add<CCloseAnimation>(ui, "PopUpUI/OptionPopup/Option/Button_Close/Button");
		// The popups start hidden. The shop test expects Shop to become activeInHierarchy, which
		// needs both Shop and its PopUpUI parent to be turned on.
		TestScene.Child(ui, "PopUpUI/OptionPopup").SetActive(false);
		TestScene.Child(ui, "PopUpUI/Info").SetActive(false);
		TestScene.Child(ui, "PopUpUI/Shop").SetActive(false);
		TestScene.Child(ui, "PopUpUI").SetActive(false);
		TestScene.Child(ui, "NextSeneLoading").SetActive(false);
		// Both skill buttons start inactive, each tagged with its own name as dir. With a
		// one-skill sword the skill test expects only "Skill" to be switched on.
		foreach (string skill in new[] { "Skill", "Skill2" })
		{
			GameObject button = TestScene.Child(ui, "HUD/Joystick/Canvas/" + skill);
			TestScene.Add<Image>(button, "Image");
			TestScene.Add<Image>(button, "Shadow");
			TestScene.Child(button, "Sound").AddComponent<AudioSource>();
			button.AddComponent<Image>();
			button.AddComponent<CTutorialButtonGetEventRight>().dir = skill;
			button.SetActive(false);
		}
		ui.SetActive(true);
		return ui;
	}

	/// <summary>The tutorial's player (CTutorialPlayerController) with the starter sword in its hand.</summary>
	static CTutorialPlayerController Player(GameObject tutorial)
	{
		GameObject go = new GameObject("Player") { tag = "Player" };
		go.SetActive(false);
		go.AddComponent<Rigidbody>().useGravity = false;
		go.AddComponent<CapsuleCollider>();
		Sound(go, "SMS02");
		Sound(go, "SCF03");
		Sound(go, "jump2");
		Animation body = TestScene.Add<Animation>(go, "Body");
		foreach (string clip in new[] { "Idle", "Run", "Attack", "Victory" })
			body.AddClip(new AnimationClip { name = clip }, clip);
		TestScene.Child(go, "Jump");
		Sound(TestScene.Child(go, "FootStep"), "step");
		TestScene.Child(go, "Effect/Effect1").SetActive(false);
		// The clone brings the prefab's WeaponArea with it. That child gets a BoxCollider and
		// starts inactive, and its CCheckWeapontoMob becomes weaponecollision.
		GameObject sword = (GameObject)Object.Instantiate(CPrefabManager.Instance.default_weapone);
		sword.transform.parent = TestScene.Child(go, "Body/Body/Weapon").transform;
		Transform area = sword.transform.Find("WeaponArea");
		area.gameObject.AddComponent<BoxCollider>();
		area.gameObject.SetActive(false);
		sword.SetActive(true);
		CTutorialPlayerController player = go.AddComponent<CTutorialPlayerController>();
		player.weapon = area;
		player.weaponecollision = area.GetComponent<CCheckWeapontoMob>();
		// The stage tests pass null here because the stage has no step chain.
		player.tutorial = tutorial;
		go.SetActive(true);
		return player;
	}

	/// <summary>The town's tutorial: steps "0".."10", each showing its hint while it is on.</summary>
	static CTutorialController[] Steps(GameObject tutorial)
	{
		// The chain is built from 10 down to 0 so that steps[i + 1] already exists when step i
		// links to it. For example, steps[3].nextstep is steps[4], and step 10's nextstep is null.
		// Only step 0 starts active.
		var steps = new CTutorialController[11];
		tutorial.SetActive(false);
		for (int i = 10; i >= 0; i--)
		{
			GameObject step = TestScene.Child(tutorial, i.ToString());
			GameObject hint = TestScene.Child(tutorial, "Hints/" + i);
			hint.SetActive(false);
			step.SetActive(i == 0);
			steps[i] = step.AddComponent<CTutorialController>();
			steps[i].tutorialstep = i;
			steps[i].nextstep = i < 10 ? steps[i + 1] : null;
			// Each step lists its own hint in both objects and onobjects, so the hint shows only
			// while that step is on.
			steps[i].objects.Add(hint);
			steps[i].onobjects.Add(hint);
		}
		tutorial.SetActive(true);
		return steps;
	}

	/// <summary>
	/// Spreads a press and a release at (100, 100) over two frames, so components see each change
	/// in a separate Update.
	/// </summary>
	static void Tap()
	{
		Input.PressMouse(0, new Vector3(100, 100, 0));
		Host.Frame();
		Input.ReleaseMouse(0);
		Host.Frame();
	}

	/// <summary>
	/// Returns the highest index whose object is activeSelf, or -1 when none is. For example, with
	/// steps 3 and 4 both active it returns 4.
	/// </summary>
	static int On(CTutorialController[] steps)
	{
		int on = -1;
		for (int i = 0; i < steps.Length; i++) if (steps[i].gameObject.activeSelf) on = i;
		return on;
	}

	[Fact]
	public void TheTownTutorialLeadsFromTheShopToItsEndAndIsRememberedDone()
	{
		Managers();
		GameObject ui = Hud();
		GameObject tutorial = new GameObject("Tutorial");
		CTutorialController[] steps = Steps(tutorial);
		CTutorialPlayerController player = Player(tutorial);
		GameObject shop = new GameObject("WeaponShop");
		Collider door = TestScene.Add<BoxCollider>(shop, "Shop");
		door.tag = "ObjectTrigger";
		AudioSource open = TestScene.Add<AudioSource>(shop, "Sound/Open");
		Host.Frame();
		Assert.True(tutorial.transform.Find("Hints/0").gameObject.activeSelf);

		Tap();                                            // the first steps wait for the player, not for taps
		Assert.Equal(0, On(steps));

		player.SendMessage("OnTriggerStay", door);        // the player walks to the shop
		Assert.Equal(1, On(steps));
		Assert.False(tutorial.transform.Find("Hints/0").gameObject.activeSelf);
		Assert.True(tutorial.transform.Find("Hints/1").gameObject.activeSelf);

		// The attack must come before the trigger, because a trigger alone only moved step 0 to
		// step 1.
		player.MeleeAttack();                             // and knocks on it (the attack button)
		player.SendMessage("OnTriggerStay", door);
		Assert.Equal(2, On(steps));
		Assert.True(ui.transform.Find("PopUpUI/Shop").gameObject.activeInHierarchy);
		Assert.False(ui.transform.Find("HUD/Canvas2/Resource_tap/Complete").gameObject.activeSelf);
		Assert.True(open.isPlaying);
		Assert.True(CPlayerData.Instance.ispause);

		// What the shop's Buy (CBuyAnyThing.popgetActBuyWeapone) and the popup's accept (CPublicPopup.accept) call first.
		GameObject.Find("Tutorial").transform.FindChild("2").GetComponent<CTutorialController>().nextStep();
		GameObject.Find("Tutorial").transform.FindChild("3").GetComponent<CTutorialController>().nextStep();
		Assert.Equal(4, On(steps));
		for (int i = 4; i < 6; i++)                       // the steps' buttons
		{
			// Each step gets a Next button wired to its nextStep. Pressing 4's button and then 5's
			// leaves step 6 on.
			Button next = TestScene.Add<Button>(steps[i].gameObject, "Next");
			next.onClick.AddListener(steps[i].nextStep);
			next.Press();
		}
		Assert.Equal(6, On(steps));
		Host.Frame();
		// Each tap advances one step: 6 to 7 and so on up to 10. After the tap on 10, On returns
		// -1 and the saved step is 11, one past the last index.
		for (int i = 6; i <= 10; i++)
		{
			Tap();
			Assert.Equal(i == 10 ? -1 : i + 1, On(steps));
		}

		Assert.False(tutorial.transform.Find("Hints/10").gameObject.activeSelf);
		Assert.Equal(11, (int)Settings()["step"]);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ATutorialDoneBeforeIsPutAwayWhenTheTownOpens()
	{
		Managers();
		// The stored step 11 is set before the first frame, and that frame is expected to hide the
		// whole tutorial.
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.tutorialstep = 11;
		GameObject tutorial = new GameObject("Tutorial");
		Steps(tutorial);

		Host.Frame();

		Assert.False(tutorial.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ClearingTheTutorialStageTakesThePlayerToTheTownsSteps()
	{
		Managers();
		Host.RegisterScene(FirstScene.Town, () => FirstScene.MainCamera());
		Host.RegisterScene(TutorialStage, () => {
			FirstScene.MainCamera();
			Hud();
			Player(null).playerSpeed = 1.2f;
		});
		Application.LoadLevel(TutorialStage);
		// These values are set after LoadLevel. The clear is expected to copy laptime into
		// finishlaptime and to refill hit points from 40 to playerMaxHitPoint.
		CPlayerData.Instance.playerHitPoint = 40;
		CPlayerData.Instance.laptime = 61000;
		Host.Frame();
		CTutorialPlayerController player = GameObject.Find("Player").GetComponent<CTutorialPlayerController>();
		Rigidbody body = player.GetComponent<Rigidbody>();

		// Only the collider's object name, Clear_DStart, marks this trigger.
		player.SendMessage("OnTriggerStay", new GameObject("Clear_DStart").AddComponent<BoxCollider>());
		Assert.True(CPlayerData.Instance.ispause);
		Assert.Equal(CPlayerData.Instance.laptime, CPlayerData.Instance.finishlaptime);
		Host.Run(3);
		Assert.Equal(1.2f * 5, body.velocity.x, 3);         // it runs off to the right on its own
		Assert.False(GameObject.Find("UICamera/HUD/Joystick/Canvas/Image/Cha_Icon").GetComponent<Button>().enabled);

		// The Clear_DEnd trigger stops the body, shows the loading screen, saves tuto true with
		// step 9, and writes Playerdata.dat.
		player.SendMessage("OnTriggerStay", new GameObject("Clear_DEnd").AddComponent<BoxCollider>());
		Assert.Equal(Vector3.zero, body.velocity);
		Assert.True(GameObject.Find("UICamera/NextSeneLoading").activeSelf);
		Assert.Equal(CPlayerData.Instance.playerMaxHitPoint, CPlayerData.Instance.playerHitPoint);
		Dictionary<string, object> settings = Settings();
		Assert.True((bool)settings["tuto"]);
		Assert.Equal(9, (int)settings["step"]);
		Assert.True(File.Exists(Path.Combine(TestScene.Save, "Playerdata.dat")));
		Host.Frame();

		Assert.Equal(FirstScene.Town, Application.loadedLevelName);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void InTheTutorialStageTheSkillButtonTakesTheSwordsSkillAndCoolsDownWhileThePlayIsOn()
	{
		GameObject sword = Managers();
		GameObject skill = new GameObject("FireSlash");
		// DontDestroyOnLoad keeps the skill object alive through the LoadLevel below, like the
		// sword.
		UnityEngine.Object.DontDestroyOnLoad(skill);
		skill.SetActive(false);
		CPlayerSkillBullet bullet = skill.AddComponent<CPlayerSkillBullet>();
		bullet.cooltime = 2f;
		bullet._skillIcon = new Sprite();
		CCheckWeapontoMob blade = sword.transform.Find("WeaponArea").GetComponent<CCheckWeapontoMob>();
		blade.skillbullet = new[] { skill };
		blade.callSkillAnimation = new[] { "Skill" };
		Host.RegisterScene(TutorialStage, () => {
			FirstScene.MainCamera();
			Hud();
			Player(null);
		});
		Application.LoadLevel(TutorialStage);
		// Two frames pass before the HUD is checked.
		Host.Frame();
		Host.Frame();

		GameObject button = GameObject.Find("UICamera/HUD/Joystick/Canvas/Skill");
		Assert.True(button.activeSelf);
		Assert.False(GameObject.Find("UICamera/HUD/Joystick/Canvas/Skill2").activeSelf);
		Assert.Same(bullet._skillIcon, button.transform.Find("Image").GetComponent<Image>().sprite);
		Image shadow = button.transform.Find("Shadow").GetComponent<Image>();
		Assert.True(shadow.fillAmount > 0.9f);

		// With 30 frames per second of play and a 2 second cooltime, one second leaves the shadow
		// half full (0.5). The 30 paused frames leave it unchanged. The final 40 frames add about
		// 1.33 seconds, more than the 1 second left, so the fill reaches 0 or below.
		Host.Run(30);                                        // one second of play
		Assert.Equal(0.5f, shadow.fillAmount, 1);
		CPlayerData.Instance.ispause = true;                 // a popup holds the play
		Host.Run(30);
		Assert.Equal(0.5f, shadow.fillAmount, 1);
		CPlayerData.Instance.ispause = false;
		Host.Run(40);
		Assert.True(shadow.fillAmount <= 0f);
		Assert.Empty(Host.Exceptions);
	}
}
