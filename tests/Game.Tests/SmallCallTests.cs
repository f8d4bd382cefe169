/*
 * Drives the game's small components the way the engine would: each test builds a minimal object
 * graph, advances the Host harness with Frame or Run, and sends trigger messages with SendMessage.
 * It then asserts on the renderers, transforms, animations and shared CPlayerData state those
 * components leave behind. Each test begins with Host.Reset so that objects and singleton state
 * from earlier tests do not carry over. Stage tests call StageScene.Build and run two frames
 * before adding their own objects. Host.Exceptions collects whatever the scripts threw, and most
 * tests end by asserting that it is empty.
 */
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 28: the small components, driven as Unity drives them (Awake/Start/Update/OnEnable, the physics engine's
// trigger and collision messages sent with SendMessage, the public calls the scene's buttons make).
public class SmallCallTests
{
	/// <summary>
	/// Returns a collider on a new, unpositioned object with the given name and tag; it is only
	/// handed to components as the other collider of a SendMessage trigger call, never placed in
	/// contact with them.
	/// </summary>
	static Collider Touch(string name, string tag)
	{
		return new GameObject(name) { tag = tag }.AddComponent<BoxCollider>();
	}

	[Fact]
	public void ColourSortingOffsetAndRotationSettersSetWhatTheyDraw()
	{
		Host.Reset();
		// Every setter component is attached before Host.Run, and all checks come after it, so
		// each setter has had Awake, Start and ten Updates to apply its value.
		var sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
		sprite.gameObject.AddComponent<CSetColor>().color = Color.red;
		var image = new GameObject("Image").AddComponent<Image>();
		image.color = Color.green;
		// The image is green first, and the assertion later expects (0, 1, 0, 0.25): the colour
		// channels stay as they were and only alpha is replaced.
		image.gameObject.AddComponent<CImageAlphaControll>().alpha = 0.25f;
		var text = new GameObject("Text").AddComponent<Text>();
		text.gameObject.AddComponent<CImageAlphaControll>().alpha = 0.5f;
		var mesh = new GameObject("Mesh").AddComponent<MeshRenderer>();
		// The order number given here is expected back as sortingOrder; the mesh and line
		// renderers are also expected on the "UI" layer, the particle renderer on "Default".
		mesh.gameObject.AddComponent<CSortLayerOder>().oderlayer = 7;
		var line = new GameObject("Line").AddComponent<LineRenderer>();
		line.gameObject.AddComponent<CSortLayerOder>().oderlayer = 8;
		var particle = new GameObject("Particle").AddComponent<ParticleRenderer>();
		particle.gameObject.AddComponent<CSortLayerOder>().oderlayer = 9;
		var effect = new GameObject("Effect").AddComponent<ParticleRenderer>();
		effect.sortingLayerName = "UI";
		// Checked with no frame run, so ParticleSortingLayer must act as soon as it is added,
		// moving the renderer from "UI" to "Default" and setting order 12.
		effect.gameObject.AddComponent<ParticleSortingLayer>();
		Assert.Equal("Default", effect.sortingLayerName);
		Assert.Equal(12, effect.sortingOrder);
		var water = new GameObject("Water").AddComponent<MeshRenderer>();
		// Ten frames of 0.1 s add up to one second, so a Speed of 0.5 should leave the texture
		// offset's x at 0.5 (to three places).
		water.gameObject.AddComponent<Offset>().Speed = 0.5f;
		var parent = new GameObject("Rotating");
		var upright = TestScene.Child(parent, "Upright");
		upright.AddComponent<CRotationLock>();

		// The parent turns 90° about z; the child with CRotationLock is expected to end at
		// identity in world space while the parent stays at 90°.
		parent.transform.Rotate(0, 0, 90);
		Host.Run(10, 0.1f);

		Assert.Equal(Color.red, sprite.color);
		Assert.Equal(new Color(0, 1, 0, 0.25f), image.color);
		Assert.Equal(0.5f, text.color.a);
		Assert.Equal(7, mesh.sortingOrder);
		Assert.Equal("UI", mesh.sortingLayerName);
		Assert.Equal(8, line.sortingOrder);
		Assert.Equal("UI", line.sortingLayerName);
		Assert.Equal(9, particle.sortingOrder);
		Assert.Equal("Default", particle.sortingLayerName);
		Assert.Equal(0.5f, water.material.GetTextureOffset("_MainTex").x, 3);
		Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, upright.transform.rotation), 2);
		Assert.Equal(90f, Quaternion.Angle(Quaternion.identity, parent.transform.rotation), 2);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CharacterAndTileSetsSwapSpritesForTheSamePartOfTheChosenSet()
	{
		Host.Reset();
		// Resources.Root is static and shared by every test, so it is saved here and restored in
		// the finally block even if an assertion fails.
		string root = Resources.Root;
		// A new GUID folder per run keeps repeated or parallel runs from sharing art files.
		string art = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(art, "Character"));
		// The files are empty, so only their names count: the face starts as set01_head and should
		// become set02_head, the head of the chosen set, not set02_body.
		foreach (string name in new[] { "set01_head", "set02_body", "set02_head" })
			File.WriteAllBytes(Path.Combine(art, "Character", name + ".png"), new byte[0]);
		Resources.Root = art;
		try
		{
			var face = new GameObject("Face");
			// The face is kept inactive while its components are added, so SetName is already
			// "set02" when the object is enabled and the component wakes.
			face.SetActive(false);
			face.AddComponent<Image>().sprite = new Sprite { name = "set01_head" };
			face.AddComponent<CChangeCharacterSet>().SetName = "set02";
			face.SetActive(true);
			Host.Frame();
			Assert.Equal("set02_head", face.GetComponent<Image>().sprite.name);
		}
		finally { Resources.Root = root; }

		// the stage's tiles take the sprite of the same piece in the tileset CPrefabTile holds
		var tileset = new GameObject("TilesetPrefab").AddComponent<CPrefabTile>();
		var cave = new Sprite { name = "cave" };
		// The tile named Forest_Set01_03 should take the sprite of Cave_Set01_03 (the same
		// Set01_03 piece), not that of Cave_Set01_02.
		TestScene.Add<SpriteRenderer>(tileset.gameObject, "Cave_Set01_02").sprite = new Sprite();
		TestScene.Add<SpriteRenderer>(tileset.gameObject, "Cave_Set01_03").sprite = cave;
		var tile = new GameObject("Tile").AddComponent<SpriteRenderer>();
		tile.sprite = new Sprite { name = "Forest_Set01_03" };
		tile.gameObject.AddComponent<CChangeTileset>();
		Host.Frame();
		Assert.Same(cave, tile.sprite);
		// CPrefabTile.Instance is never assigned by the test, so the tileset component is expected
		// to register itself.
		Assert.Same(tileset, CPrefabTile.Instance);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void MenuButtonsShowTheirTargetsAndListsAndScrollStaysInItsLimit()
	{
		Host.Reset();
		GameObject ui = new GameObject("UICamera");
		// The tap sound is never handed to the button, yet it is expected to play, so the button
		// must find it by this name and path under "UICamera".
		var tap = TestScene.Add<AudioSource>(ui, "Sound/TapSound");
		GameObject scroll = TestScene.Child(ui, "PopUpUI/Scroll");
		var frames = TestScene.Add<CWeaponFrame>(scroll, "Scroll View/Viewport/Content/Frames");
		GameObject pets = TestScene.Child(ui, "PopUpUI/PetScroll");
		Transform petContent = TestScene.Child(pets, "Scroll View/Viewport/Content").transform;
		GameObject inventory = TestScene.Child(ui, "PopUpUI/Inventory");
		GameObject dim = TestScene.Child(ui, "Menu/Dim");
		// Every target starts inactive so the button's effect of showing each one can be seen.
		foreach (GameObject go in new[] { scroll, pets, inventory, dim }) go.SetActive(false);
		var button = TestScene.Add<CTargetOnOff>(ui, "Menu/Button");
		button.target = button.target3 = inventory;
		button.scrollview = scroll;
		button.petscrollview = pets;
		button.onenabletogether = dim;
		button.type1 = 1;
		// With targetActAfterThis false, targetAct is expected to hide the button itself.
		button.targetActAfterThis = false;
		// The content is moved away from the origin so the reset to zero on opening the list can
		// be observed.
		frames.transform.parent.localPosition = new Vector3(0, 300, 0);

		button.targetAct();
		Assert.True(inventory.activeSelf);
		Assert.True(scroll.activeSelf);
		Assert.Equal(1, frames.type);
		Assert.Equal(Vector3.zero, frames.transform.parent.localPosition);
		Assert.True(tap.isPlaying);
		Assert.False(button.gameObject.activeSelf);

		// Re-enabling the button is expected to show its onenabletogether object (dim).
		button.gameObject.SetActive(true);
		Assert.True(dim.activeSelf);
		pets.SetActive(false);
		petContent.localPosition = new Vector3(0, 200, 0);
		// targetAct4 is expected to show the pet list, return its content to the origin and set
		// the weapon frames' type to 2.
		button.targetAct4();
		Assert.True(pets.activeSelf);
		Assert.Equal(Vector3.zero, petContent.localPosition);
		Assert.Equal(2, frames.type);

		// a popup hides what it covers while it is shown; a toggle plays its popup's animation
		GameObject hud = TestScene.Child(ui, "HUD");
		GameObject popup = TestScene.Child(ui, "PopUpUI/Popup");
		popup.SetActive(false);
		// Added while the popup is inactive, so the component's enable happens at the next
		// SetActive: the HUD is expected hidden on enable and shown again on disable.
		popup.AddComponent<CTargetDisable>()._target = hud;
		popup.SetActive(true);
		Assert.False(hud.activeSelf);
		popup.SetActive(false);
		Assert.True(hud.activeSelf);
		var toggle = TestScene.Add<CTargetPlayAnimation>(ui, "HUD/Toggle_popup");
		toggle._animation = TestScene.Add<Animation>(ui, "HUD/Toggle_popup/Popup");
		toggle.playanimation();
		Assert.True(toggle._animation.isPlaying);

		// the list's content scrolls no further than its rows below the first three (74 each)
		var limit = TestScene.Add<CScrollViewLimit>(ui, "PopUpUI/List/Content");
		// Five rows, three of them free: (5 − 3) × 74 = 148 is the furthest y the content may
		// scroll, so y 500 clamps to 148 and x 5 to 0.
		for (int i = 0; i < 5; i++) TestScene.Child(limit.gameObject, "Rows/" + i);
		limit.transform.localPosition = new Vector3(5, 500, 0);
		limit.checklimit();
		Assert.Equal(new Vector3(0, 148, 0), limit.transform.localPosition);
		limit.transform.localPosition = new Vector3(0, 100, 0);
		limit.checklimit();
		Assert.Equal(new Vector3(0, 100, 0), limit.transform.localPosition);
		// DestroyImmediate is used because checklimit runs in the same frame, and Object.Destroy
		// only removes objects at the end of the frame. With two rows left, the limit is 0.
		for (int i = 2; i < 5; i++) Object.DestroyImmediate(limit.transform.Find("Rows/" + i).gameObject);
		limit.checklimit();
		Assert.Equal(Vector3.zero, limit.transform.localPosition);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>A switch locked by a lockpick popup (under the HUD) that opens a door when picked.</summary>
	static CLockpickRound LockedSwitch(out CSimpleDoor door, out GameObject sw)
	{
		// The door's "Image" child is expected to be hidden once the lock is picked.
		door = new GameObject("Door").AddComponent<CSimpleDoor>();
		TestScene.Child(door.gameObject, "Image");
		// StageScene.UICamera looks up the stage's "UICamera", so this helper only works after
		// StageScene.Build.
		GameObject lockpick = TestScene.Child(StageScene.UICamera, "Lockpick");
		lockpick.SetActive(false);
		// The animation does not autoplay, so an "unlock" clip found playing later was started by
		// the lockpick code.
		lockpick.AddComponent<Animation>().playAutomatically = false;
		GameObject pick = TestScene.Child(lockpick, "Pick");
		pick.AddComponent<AudioSource>();
		var round = pick.AddComponent<CLockpickRound>();
		round.fonts = TestScene.Add<Text>(lockpick, "Count");
		round.bar = TestScene.Child(lockpick, "Bar").transform;
		round.Area = TestScene.Child(lockpick, "Area").transform;
		round.objectItem = door;
		// Two successful picks are needed; the count text is expected to read "2", then "1", then
		// "0".
		round.count = 2;
		round.speed = 1;
		sw = new GameObject("Switch");
		sw.AddComponent<BoxCollider>().isTrigger = true;
		sw.AddComponent<CSimpleLock>().lockobject = lockpick;
		// The switch is the object that is expected to be deactivated once the lock opens.
		round.trigger = sw;
		return round;
	}

	/// <summary>
	/// Presses at screen (0, 0) in one frame and releases in the next, so the down and the up are
	/// seen by separate Updates.
	/// </summary>
	static void Click()
	{
		Input.PressMouse(0, Vector3.zero);
		Host.Run(1);
		Input.ReleaseMouse(0);
		Host.Run(1);
	}

	[Fact]
	public void PlayerHittingALockedSwitchPicksTheLockAndOpensTheDoor()
	{
		Host.Reset();
		CPlayerController player = StageScene.Build();
		Host.Run(2);
		CSimpleDoor door;
		GameObject sw;
		CLockpickRound round = LockedSwitch(out door, out sw);
		GameObject lockpick = round.transform.parent.gameObject;

		// Merely touching the switch is expected to leave the lock closed; only after MeleeAttack
		// does the same message open the lockpick and pause the game.
		player.SendMessage("OnTriggerStay", sw.GetComponent<Collider>());
		Assert.False(lockpick.activeSelf);
		player.MeleeAttack();
		player.SendMessage("OnTriggerStay", sw.GetComponent<Collider>());
		Assert.True(lockpick.activeSelf);
		Assert.True(CPlayerData.Instance.ispause);
		Assert.Equal("2", round.fonts.text);

		Collider area = Touch("Area", "UnlockArea");
		// Each pass keeps the pick inside the UnlockArea and clicks, so the count falls from 2 to
		// 1 and then to 0, which opens the door.
		for (int i = 1; i >= 0; i--)
		{
			round.SendMessage("OnTriggerStay", area);
			Click();
			Assert.Equal(i.ToString(), round.fonts.text);
		}
		Assert.False(sw.activeSelf);
		Assert.Equal(1, door.state);
		Assert.False(door.transform.Find("Image").gameObject.activeSelf);
		Assert.False(CPlayerData.Instance.ispause);
		Assert.True(lockpick.GetComponent<Animation>().IsPlaying("unlock"));
		// After 35 frames the lockpick popup is expected to have closed after its unlock
		// animation.
		Host.Run(35);
		Assert.False(lockpick.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void LockpickMissedOutsideTheAreaCostsHitPointsAndClosesTheLock()
	{
		Host.Reset();
		CPlayerController player = StageScene.Build();
		Host.Run(2);
		CSimpleDoor door;
		GameObject sw;
		CLockpickRound round = LockedSwitch(out door, out sw);
		// With both values at 100, the expected result of a miss (80 hit points, HP bar at 0.8)
		// shows a cost of 20.
		CPlayerData.Instance.playerHitPoint = CPlayerData.Instance.playerMaxHitPoint = 100;
		round.transform.parent.gameObject.SetActive(true);
		Host.Run(1);

		round.SendMessage("OnTriggerStay", Touch("Area", "UnlockArea"));
		// The exit follows the stay, so the click happens with the pick outside the area.
		round.SendMessage("OnTriggerExit", Touch("Area", "UnlockArea"));
		Click();
		Assert.Equal(80, CPlayerData.Instance.playerHitPoint);
		Assert.Equal(0.8f, StageScene.Hud.hpbar.fillAmount, 3);
		Assert.False(round.transform.parent.gameObject.activeSelf);
		Assert.False(CPlayerData.Instance.ispause);
		Assert.True(sw.activeSelf);
		Assert.Equal(0, door.state);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PlayerHittingAMoveDoorFadesToItsTarget()
	{
		Host.Reset();
		CPlayerController player = StageScene.Build();
		Host.Run(2);
		var target = new GameObject("Exit").AddComponent<CNextMoveTarget>();
		// The exit sits at x = 20; the player is expected there straight after the trigger
		// message, before the fade has run.
		target.transform.position = new Vector3(20, 0, 0);
		var door = new GameObject("MoveDoor").AddComponent<CNextMoveTarget>();
		door.target = target;
		door.gameObject.AddComponent<BoxCollider>().isTrigger = true;

		player.MeleeAttack();
		player.SendMessage("OnTriggerStay", door.GetComponent<Collider>());
		Assert.Equal(new Vector3(20, 0, 0), player.transform.position);
		Assert.True(CPlayerData.Instance.ispause);
		Assert.True(Camera.main.GetComponent<Animation>().IsPlaying("FadeOut"));
		// Forty frames later the pause is expected to be lifted and the camera to be playing
		// FadeIn.
		Host.Run(40);
		Assert.False(CPlayerData.Instance.ispause);
		Assert.True(Camera.main.GetComponent<Animation>().IsPlaying("FadeIn"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PressCrushesThePlayerOnlyAgainstTheGround()
	{
		Host.Reset();
		StageScene.Build();
		Host.Run(2);
		var check = new GameObject("Check").AddComponent<CCheckPressUp>();
		// One frame lets the new press check run its Start before messages reach it.
		Host.Run(1);
		int hp = CPlayerData.Instance.playerHitPoint;
		Collider player = Touch("PlayerTrigger", "PlayerTrigger");
		Collider ground = StageScene.Ground;

		// Ground before player, then the player leaving before ground again, is expected to cost
		// nothing: only ground contact while the player is still inside should crush.
		check.SendMessage("OnTriggerStay", ground);
		check.SendMessage("OnTriggerStay", player);
		check.SendMessage("OnTriggerExit", player);
		check.SendMessage("OnTriggerStay", ground);
		Assert.Equal(hp, CPlayerData.Instance.playerHitPoint);

		// The player is inside when the ground touches, so hit points are expected to drop to 0,
		// with the game paused, the game-over popup shown and its retry button hidden.
		check.SendMessage("OnTriggerStay", player);
		check.SendMessage("OnTriggerStay", ground);
		Assert.Equal(0, CPlayerData.Instance.playerHitPoint);
		Assert.True(CPlayerData.Instance.ispause);
		Assert.True(StageScene.UICamera.transform.Find("PopUpUI/Gameover").gameObject.activeInHierarchy);
		Assert.False(StageScene.Hud.retrybutton.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void EggFloorTrapAndCurrentReactToWhatTouchesThem()
	{
		Host.Reset();
		TestScene.Game();
		var egg = new GameObject("Egg");
		egg.AddComponent<Animation>();
		egg.AddComponent<CSuicideEgg>();
		GameObject floorTrap = new GameObject("FloorTrap");
		GameObject floor = TestScene.Child(floorTrap, "Floor");
		GameObject trap = TestScene.Child(floorTrap, "Trap");
		trap.SetActive(false);
		floorTrap.AddComponent<CActiveFloorTrap>();
		var matter = new GameObject("Matter").AddComponent<Rigidbody>();
		matter.useGravity = false;
		var floating = matter.gameObject.AddComponent<CFloatingMatter>();
		floating.speed = 2;
		floating.direct = -1;
		Host.Frame();

		Animation eggAnimation = egg.GetComponent<Animation>();
		Assert.True(eggAnimation.IsPlaying("egg_idle"));
		// An untagged collider is expected to leave the egg idle; only the "PlayerWeapone" tag
		// sets it off.
		egg.SendMessage("OnTriggerStay", Touch("Box", "Untagged"));
		Assert.True(eggAnimation.IsPlaying("egg_idle"));
		egg.SendMessage("OnTriggerStay", Touch("Weapon", "PlayerWeapone"));
		Assert.True(eggAnimation.IsPlaying("egg_explosion"));
		// While paused, the egg is expected to survive 40 frames; two frames after unpausing it is
		// gone.
		CPlayerData.Instance.ispause = true;
		Host.Run(40);
		Assert.NotNull(GameObject.Find("Egg"));
		CPlayerData.Instance.ispause = false;
		Host.Run(2);
		Assert.Null(GameObject.Find("Egg"));

		// the trap shows once its floor is broken, and goes with its trap
		Host.Frame();
		Assert.False(trap.activeSelf);
		Object.Destroy(floor);
		// Object.Destroy is deferred, so frames are run before the trap is expected to show, and
		// again before the whole FloorTrap is expected gone.
		Host.Run(2);
		Assert.True(trap.activeSelf);
		Object.Destroy(trap);
		Host.Run(2);
		Assert.Null(GameObject.Find("FloorTrap"));

		// a current lifts the floating matter and carries it its way
		matter.SendMessage("OnTriggerStay", Touch("Water", "Untagged"));
		// Touching "Water" leaves the velocity at zero; only an object named "CurrentZone" is
		// expected to move the matter, with x negative to match direct = −1.
		Assert.Equal(Vector3.zero, matter.velocity);
		matter.SendMessage("OnTriggerStay", Touch("CurrentZone", "Untagged"));
		Assert.Equal(new Vector3(-3.2f, 1.6f, 0), matter.velocity);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void DirectionCutPlaysThenFadesOutBeforeTheCameraFadesIn()
	{
		Host.Reset();
		TestScene.Game();
		var cam = new GameObject("StageCamera");
		cam.AddComponent<Camera>().enabled = false;
		cam.AddComponent<Animation>().playAutomatically = false;
		GameObject monsterCam = TestScene.Child(cam, "Monster Camera");
		monsterCam.SetActive(false);
		var target = new GameObject("Boss");
		target.AddComponent<Animation>().playAutomatically = false;
		var cut = new GameObject("DirectionCut");
		cut.AddComponent<Animation>().playAutomatically = false;
		var direction = cut.AddComponent<CDirectionCut>();
		direction.target = target;
		direction.maincam = cam;

		// The first frame starts the boss's "direction_cut" clip and pauses the game.
		Host.Frame();
		Assert.True(target.GetComponent<Animation>().IsPlaying("direction_cut"));
		Assert.True(CPlayerData.Instance.ispause);
		// After 32 frames the cut fades out; 5 frames later the stage camera is still off; 35 more
		// and the cut is hidden, the camera and monster camera are on, FadeIn plays and the pause
		// ends.
		Host.Run(32);
		Assert.True(cut.GetComponent<Animation>().IsPlaying("FadeOut"));
		Host.Run(5);
		Assert.True(cut.activeSelf);
		Assert.False(cam.GetComponent<Camera>().enabled);
		Host.Run(35);
		Assert.False(cut.activeSelf);
		Assert.True(cam.GetComponent<Camera>().enabled);
		Assert.True(monsterCam.activeSelf);
		Assert.True(cam.GetComponent<Animation>().IsPlaying("FadeIn"));
		Assert.False(CPlayerData.Instance.ispause);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BushSwingsItsTopWithTheTimeThatPassesUnlessPaused()
	{
		Host.Reset();
		TestScene.Game();
		var bush = new GameObject("Bush");
		Mesh mesh = bush.AddComponent<MeshFilter>().mesh;
		// The top vertices are 1 and 3 (y = 1) and the bottom ones are 0 and 2 (y = 0).
		mesh.vertices = new[] { new Vector3(-0.5f, 0, 0), new Vector3(0.5f, 1, 0), new Vector3(0.5f, 0, 0), new Vector3(-0.5f, 1, 0) };
		var swing = bush.AddComponent<BushDirection>();
		swing.delaytime = 0f;
		Host.Frame();
		Host.Frame();
		// Real time is slept between frames because the swing is expected to follow the time that
		// actually passes, not the harness's frame count.
		Thread.Sleep(30);
		Host.Frame();
		Vector3[] v = bush.GetComponent<MeshFilter>().mesh.vertices;
		// The top should lean right past 0.6 while keeping its 1-unit width, and the bottom vertex
		// stays at 0.5.
		Assert.True(v[1].x > 0.6f);
		Assert.Equal(1f, v[1].x - v[3].x, 3);
		Assert.Equal(0.5f, v[2].x);

		float top = v[1].x;
		CPlayerData.Instance.ispause = true;
		// Paused, the same real-time wait is expected to leave the top vertex exactly where it
		// was.
		Thread.Sleep(30);
		Host.Frame();
		Assert.Equal(top, bush.GetComponent<MeshFilter>().mesh.vertices[1].x);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void RunQueryKeepsTheDatabaseInThePersistentDataFolder()
	{
		Host.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		// Points the persistent data path at the temporary folder, where a database file already
		// exists.
		Host.SetDataPath(dir);
		string db = Path.Combine(dir, "register_db.sqlite3");
		File.WriteAllBytes(db, new byte[] { 1, 2, 3 });

		new Database().RunQuery("select 1");

		// The file is expected byte for byte unchanged after the query, so an existing database in
		// the folder is used as it is rather than replaced.
		Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(db));
	}
}
