/*
 * Builds a stage through StageScene and places frogs, a lift, a tile, a bat or skill prefabs in
 * it. It then steps the engine with Host while HUD buttons are pressed and released by their
 * hierarchy paths. Each test begins with Host.Reset. Prefab edits such as the weapon's reach or
 * skills are made before the first frames run. Assertions read hit points, velocities, positions,
 * animations, popup visibility and the save file. Every test ends by checking that no frame threw.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Playing a stage (StageScene): the mouse presses the joystick's buttons as the player's finger does (the engine
/// runs the scripts as Unity's editor), and the engine's contacts land him, hurt him and carry him. The skills are
/// called as their buttons call them (SkillAttack/UserSkill), the popup buttons' OnClick handlers (regame, revive)
/// as the scene wires them.
/// </summary>
public class PlayerTests
{
	/// <summary>A frog (CFrogMonster, 100 hit points, attack 30) at x with its trigger "Coll" tagged Enemy.</summary>
	static void Frog(GameObject stage, float x, int atk = 30)
	{
		var frog = new GameObject("Frog");
		frog.transform.parent = stage.transform;
		frog.transform.position = new Vector3(x, 0, 0);
		frog.AddComponent<Animation>().playAutomatically = false;
		CFrogMonster mob = frog.AddComponent<CFrogMonster>();
		mob.maxhitpoint = 100;
		mob.atk = atk;
		// The hit box is a child named Coll, tagged Enemy and on the Monster layer. FrogColl finds
		// it by the path Stage/Frog/Coll, so these names must stay as they are.
		GameObject coll = TestScene.Child(frog, "Coll");
		coll.tag = "Enemy";
		coll.layer = LayerMask.NameToLayer("Monster");
		coll.AddComponent<BoxCollider>().isTrigger = true;
	}

	/// <summary>
	/// Looks the frog up by its path under the stage object on every use. If more than one Frog
	/// sits under Stage, the first match found is used.
	/// </summary>
	static CFrogMonster FrogMob { get { return GameObject.Find("Stage/Frog").GetComponent<CFrogMonster>(); } }
	// The frog steps onto the player; the contact reaches him in the next physics step.
	static void FrogMeetsThePlayer() { FrogMob.transform.position = new Vector3(0.5f, 0, 0); Host.Run(2); }
	static Collider FrogColl { get { return GameObject.Find("Stage/Frog/Coll").GetComponent<Collider>(); } }
	static Rigidbody Body(CPlayerController player) { return player.GetComponent<Rigidbody>(); }
	/// <summary>
	/// Popups live under the UI camera's PopUpUI child. Transform.Find also reaches inactive
	/// children, so hidden popups are found too.
	/// </summary>
	static GameObject Popup(string path) { return StageScene.UICamera.transform.Find("PopUpUI/" + path).gameObject; }
	const string Left = "HUD/Joystick/Left", Right = "HUD/Joystick/Right", Jump = "HUD/Joystick/Canvas/Jump";
	// A tap on a HUD button: pressed and let go in the next frame.
	static void Tap(string button) { StageScene.Press(button); Host.Frame(); StageScene.Release(button); }

	[Fact]
	public void PlayerPlaysAStageWithTheMouseThroughToItsClear()
	{
		Host.Reset();
		CPlayerController player = StageScene.Build(stage => {
			StageScene.Drop(stage, "GoldDrop", 40, 1);
			StageScene.End(stage, "Chapter1 Stage 2_0", 14);
		});
		// The lift waits for the player: he starts it on entering the trigger over its deck.
		CMovementsPlatform lift = StageScene.Platform(Vector3.right, false);
		lift.transform.position = new Vector3(8, 1.25f, 0);
		// A trigger 4 wide and 1.5 high around the lift is what the player enters. The deck child
		// below it is the solid part he stands on.
		BoxCollider start = lift.gameObject.AddComponent<BoxCollider>();
		start.isTrigger = true;
		start.size = new Vector3(4, 1.5f, 1);
		Transform deck = lift.transform.Find("Body");
		// The deck is centred at y 0.25 and is 0.5 thick, so its top is at y 0.5. That is the
		// height he is expected to stand at after the jump.
		deck.position = new Vector3(8, 0.25f, 0);
		deck.GetComponent<BoxCollider>().size = new Vector3(4, 0.5f, 1);
		// He starts 1 unit up and must have fallen onto the ground at y 0 within ten frames.
		player.transform.position = new Vector3(0, 1, 0);
		Host.Run(10);
		Assert.Equal(0f, player.transform.position.y, 3);

		// Right held: he runs through the coin; Jump: he lands on the lift.
		StageScene.Press("HUD/Joystick/Right");
		// After 24 frames of running he should be near x 4, short of the deck that spans x 6 to
		// 10.
		Host.Run(24);
		Assert.InRange(player.transform.position.x, 3.7f, 4.3f);
		StageScene.Press("HUD/Joystick/Canvas/Jump");
		Host.Run(5);
		Assert.True(player.transform.position.y > 0.5f);
		Host.Run(25);
		// Letting go of Right on the deck must stop him at once: two frames later his x velocity
		// is exactly 0.
		StageScene.Release("HUD/Joystick/Right");
		Host.Run(2);
		Assert.Equal(0.5f, player.transform.position.y, 2);
		Assert.Equal(0f, Body(player).velocity.x);

		// Standing still, he rides the lift into the clear zone.
		float x = player.transform.position.x, deckX = deck.position.x;
		// Over the next 30 frames his movement must equal the deck's to one decimal, so he is
		// carried rather than left behind.
		Host.Run(30);
		Assert.Equal(deck.position.x - deckX, player.transform.position.x - x, 1);
		Assert.True(player.transform.position.x > x + 1.5f);
		Host.Run(60);
		// The 40 gold comes from the GoldDrop placed with 40 when the stage was built. The
		// firework and clearstage 1 show the clear zone was reached.
		Assert.Equal(40, CPlayerData.Instance.addgold);
		Assert.True(GameObject.Find("UICamera/FireWork").activeSelf);
		Assert.Equal(1, CPlayerData.Instance.clearstage);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheAttackButtonSwingsTheWeaponWhichHitsAMonsterInItsReachOnceASwing()
	{
		Host.Reset();
		CPlayerController player = StageScene.Build(stage => Frog(stage, 1.6f));
		// The sword's reach: its area (with a body of its own) reaches in front of the player.
		Transform area = CPrefabManager.Instance.default_weapone.transform.Find("WeaponArea");
		// The box is centred 1 unit ahead of the player and is 1.5 wide, so it covers 0.25 to 1.75
		// in front of him. The frog at 1.6 is inside it.
		area.GetComponent<BoxCollider>().center = new Vector3(1, 0, 0);
		area.GetComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1);
		// Unity reports trigger contacts only when one of the pair has a Rigidbody. A kinematic
		// one adds the contacts without physics moving the area.
		area.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		Host.Run(2);

		StageScene.Press("HUD/Joystick/Canvas/Attack");
		Host.Run(5);
		Assert.True(player.weapon.gameObject.activeInHierarchy);
		// The first swing takes the frog from 100 to 75. Five more frames of the same swing must
		// not hit again. The player, not touching the frog, keeps 150.
		Assert.Equal(100 - (15 + 10), FrogMob.getHitPoint());
		Host.Run(5);
		Assert.Equal(75, FrogMob.getHitPoint());
		Assert.Equal(150, CPlayerData.Instance.playerHitPoint);

		// Thirty more frames end the swing and hide the weapon even though the button is still
		// held.
		Host.Run(30);
		Assert.False(player.weapon.gameObject.activeInHierarchy);
		// The area, switched off after the swing, forgets the pair it ignored: the next swing hits again.
		StageScene.Release("HUD/Joystick/Canvas/Attack");
		// The button must be up for a frame before the next press counts as a new swing. That
		// swing takes the frog from 75 to 50.
		Host.Frame();
		StageScene.Press("HUD/Joystick/Canvas/Attack");
		Host.Run(5);
		Assert.Equal(50, FrogMob.getHitPoint());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PlayerJumpsOnlyFromTheGroundAndNotWhileStunned()
	{
		Host.Reset();
		CPlayerController player = StageScene.Build();
		Host.Run(2);

		// From the ground a tap sets the upward velocity to exactly 10.
		Tap(Jump);
		Assert.Equal(10f, Body(player).velocity.y, 3);
		Host.Run(5);
		float rising = Body(player).velocity.y;
		// A tap in mid-air must not jump again, so the rising speed keeps dropping.
		Tap(Jump);
		Assert.True(Body(player).velocity.y < rising);

		// Thirty frames let him land first, so the stun is tried from the ground. Clearing issturn
		// restores the jump of 10 at once.
		Host.Run(30);
		CPlayerData.Instance.issturn = true;
		Tap(Jump);
		Assert.Equal(0f, Body(player).velocity.y);
		CPlayerData.Instance.issturn = false;
		Tap(Jump);
		Assert.Equal(10f, Body(player).velocity.y, 3);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void MonsterHurtsThePlayerWhoIsThenUnbeatableForTwoSeconds()
	{
		Host.Reset();
		// The frog starts 3 units away so nothing touches the player before FrogMeetsThePlayer
		// moves it.
		CPlayerController player = StageScene.Build(stage => Frog(stage, 3));
		Host.Run(2);
		Assert.Equal(150, CPlayerData.Instance.playerHitPoint);

		FrogMeetsThePlayer();
		// The frog's attack of 30 takes 150 to 120, and the bar shows 120 / 150 = 0.8.
		Assert.Equal(120, CPlayerData.Instance.playerHitPoint);
		Assert.Equal(0.8f, StageScene.Hud.hpbar.fillAmount, 3);
		// The hit also spawns a DamageFont clone holding the shown number.
		Assert.NotNull(GameObject.Find("DamageFont(Clone)/10/3"));

		// Still touching the frog, he is not hurt again until two seconds have passed.
		Host.Run(5);
		Assert.Equal(120, CPlayerData.Instance.playerHitPoint);
		// playerPrevHitPoint and the back bar follow the loss more slowly: a few frames on they
		// have left 150 but are not yet down to 120.
		Assert.True(CPlayerData.Instance.playerPrevHitPoint < 150);
		Assert.True(StageScene.Hud.hpbar_back.fillAmount < 1f);
		Host.Run(50);
		Assert.Equal(120, CPlayerData.Instance.playerHitPoint);
		// Between 55 and 65 frames after the first hit the protection ends, and the still-touching
		// frog hits again: 120 − 30 = 90. The hit does not pause the game.
		Host.Run(10);
		Assert.Equal(90, CPlayerData.Instance.playerHitPoint);
		Assert.False(CPlayerData.Instance.ispause);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PlayerDiesAtNoHitPointsAndTheGameOverPopupOffersRetry()
	{
		Host.Reset();
		// An attack of 200 exceeds the full 150, so one hit kills him, and hit points stop at 0
		// rather than going below.
		CPlayerController player = StageScene.Build(stage => Frog(stage, 3, 200));
		Host.Run(2);

		FrogMeetsThePlayer();
		Assert.Equal(0, CPlayerData.Instance.playerHitPoint);
		// Death pauses the game and shows Gameover. retrycount reads 1 here and 2 after the retry.
		Assert.True(CPlayerData.Instance.ispause);
		Assert.True(Popup("Gameover").activeInHierarchy);
		Assert.Equal(1, CGameSystemManager.Instance.retrycount);
		Assert.Equal(0f, StageScene.Hud.hpbar.fillAmount);

		Host.Run(2);
		// Two frames on, the body plays Dead, the Rigidbody is kinematic and the HUD block is
		// shown. About 40 frames later the animation has moved on to Tombstone.
		Animation body = player.transform.Find("Body").GetComponent<Animation>();
		Assert.True(body.IsPlaying("Dead"));
		Assert.True(Body(player).isKinematic);
		Assert.True(StageScene.Hud.block.activeSelf);
		Host.Run(40);
		Assert.True(body.IsPlaying("Tombstone"));

		// Retry: the button's OnClick (CInGameButtons.regame) runs during a frame; the stage loads again at its end.
		Popup("Gameover/Retry").GetComponent<CInGameButtons>().Invoke("regame", 0f);
		// One frame later the stage has been loaded again, retrycount has gone from 1 to 2 and hit
		// points are back at the maximum.
		Host.Run(1);
		Assert.Equal(StageScene.Name, Application.loadedLevelName);
		Assert.Equal(2, CGameSystemManager.Instance.retrycount);
		Assert.Equal(CPlayerData.Instance.playerMaxHitPoint, CPlayerData.Instance.playerHitPoint);
		Host.Run(3);
		// The reload builds a new controller, so the old reference must not be used again. The new
		// player lands on the ground with a full bar and no pause.
		CPlayerController again = StageScene.Controller;
		Assert.NotSame(player, again);
		Assert.False(CPlayerData.Instance.ispause);
		Assert.False(Popup("Gameover").activeInHierarchy);
		Assert.Equal(0f, again.transform.position.y, 3);
		Assert.Equal(1f, StageScene.Hud.hpbar.fillAmount);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ReviveSpendsATicketAndWithoutOneOpensTheCharge()
	{
		Host.Reset();
		CPlayerController player = StageScene.Build(stage => Frog(stage, 3, 200));
		Host.Run(2);
		// A fresh player starts with 5 revive tickets.
		Assert.Equal(5, CPlayerData.Instance.ticektcount);
		FrogMeetsThePlayer();
		Host.Run(2);

		CInGameButtons revive = Popup("Gameover/Revive").GetComponent<CInGameButtons>();
		// revive is called directly, as the Revive button calls it. It spends one ticket (5 → 4)
		// and writes the new count to Playerdata.dat in the save folder at once.
		revive.revive();
		Assert.Equal(4, CPlayerData.Instance.ticektcount);
		Assert.Contains("\"iTicket\":4", File.ReadAllText(Path.Combine(TestScene.Save, "Playerdata.dat")));
		Assert.Equal(150, CPlayerData.Instance.playerHitPoint);
		Assert.False(CPlayerData.Instance.ispause);
		Assert.False(Popup("Gameover").activeSelf);
		Assert.False(Body(player).isKinematic);
		Assert.Equal(5f, player.unbeatabletime);
		// The revive grants 5 seconds of protection, so the frog, still touching him, cannot hurt
		// him in the next frames.
		Host.Run(2);
		Assert.Equal(150, CPlayerData.Instance.playerHitPoint);

		// With no tickets left, revive spends nothing and opens the Charge popup with its GoldON
		// part shown.
		CPlayerData.Instance.ticektcount = 0;
		revive.revive();
		Assert.Equal(0, CPlayerData.Instance.ticektcount);
		Assert.True(Popup("Charge/Back/GoldON").activeInHierarchy);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SwimmingSlowsThePlayerAndHeDrownsWhenHisBreathRunsOut()
	{
		Host.Reset();
		CPlayerController player = StageScene.Build();
		player.waterJumpPower = 3f;
		Host.Run(2);

		// setSwim(true) raises the body's drag to 20, shows the breath gauge and plays Swim. A
		// jump in water with waterJumpPower 3 then sets 30 upward, where a jump on land sets 10.
		player.setSwim(true);
		Assert.Equal(20f, Body(player).drag);
		Assert.True(player.breath.transform.parent.gameObject.activeSelf);
		Assert.True(player.transform.Find("Body").GetComponent<Animation>().IsPlaying("Swim"));
		Tap(Jump);
		Assert.Equal(30f, Body(player).velocity.y, 3);

		// The breath drains without hurting him: after 150 frames the gauge is half full and hit
		// points are still 150. Within 160 more frames he has drowned, with Gameover shown and
		// Swim_Dead playing.
		Host.Run(150);
		Assert.Equal(0.5f, player.breath.GetComponent<Image>().fillAmount, 2);
		Assert.Equal(150, CPlayerData.Instance.playerHitPoint);
		Host.Run(160);
		Assert.Equal(0, CPlayerData.Instance.playerHitPoint);
		Assert.True(Popup("Gameover").activeInHierarchy);
		Assert.True(player.transform.Find("Body").GetComponent<Animation>().IsPlaying("Swim_Dead"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void OnIceThePlayerGathersSpeedAndSlidesOnUntilHeSwims()
	{
		Host.Reset();
		CPlayerController player = StageScene.Build();
		// isonice is set before any frame runs, so the player starts on ice.
		player.isonice = true;
		Host.Run(2);

		StageScene.Press(Right);
		Host.Frame();
		// On ice the first held frame gives only 0.5 of speed. Twenty frames later it has built up
		// to between 5 and 5.5.
		Assert.Equal(0.5f, Body(player).velocity.x, 3);
		Host.Run(20);
		float speed = Body(player).velocity.x;
		Assert.InRange(speed, 5f, 5.5f);
		// Released, he keeps exactly that speed for the next five frames, with nothing slowing
		// him.
		StageScene.Release(Right);
		Host.Run(5);
		Assert.Equal(speed, Body(player).velocity.x);

		// setSwim(true) clears isonice and setSwim(false) restores it with drag back at 0, so
		// leaving the water keeps the ice state.
		player.setSwim(true);
		Assert.False(player.isonice);
		player.setSwim(false);
		Assert.True(player.isonice);
		Assert.Equal(0f, Body(player).drag);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>A skill prefab (CPlayerSkillBullet) with its hit point "Coll"; a Bullet flies on its own Rigidbody.</summary>
	static GameObject Skill(string name, CPlayerSkillBullet.SkillType type)
	{
		// The prefab is made under StageScene.Assets. Its trigger collider and gravity-free
		// Rigidbody let a fired clone move and collide by itself.
		GameObject skill = TestScene.Child(StageScene.Assets, name);
		var bullet = skill.AddComponent<CPlayerSkillBullet>();
		bullet.Type = type;
		// The icon sprite carries the skill's name so the skill button's image can be checked
		// against it.
		bullet._skillIcon = new Sprite { name = name };
		skill.AddComponent<Rigidbody>().useGravity = false;
		skill.AddComponent<BoxCollider>().isTrigger = true;
		TestScene.Child(skill, "Coll");
		return skill;
	}

	/// <summary>Gives the starter weapon (before the player's Start takes it) the skills, called by these animations.</summary>
	static void Skills(GameObject[] skills, string[] animations)
	{
		// The skills are set on the starter weapon's WeaponArea, not on the player. The skill
		// prefabs and the animation names are passed as two parallel arrays.
		CCheckWeapontoMob area = CPrefabManager.Instance.default_weapone.transform.Find("WeaponArea").GetComponent<CCheckWeapontoMob>();
		area.skillbullet = skills;
		area.callSkillAnimation = animations;
		area.skilleffect = TestScene.Child(StageScene.Assets, "SkillEffect");
	}

	[Fact]
	public void SkillFiresABulletThatHitsMonstersAndItsButtonCoolsDown()
	{
		Host.Reset();
		CPlayerController player = StageScene.Build(stage => Frog(stage, 1.5f));
		GameObject prefab = Skill("Slash", CPlayerSkillBullet.SkillType.Bullet);
		CPlayerSkillBullet skill = prefab.GetComponent<CPlayerSkillBullet>();
		// Cooldown 3, range 2 and skilldmg 2 are set on the prefab, so every fired clone carries
		// them.
		skill.cooltime = 3;
		skill.range = 2;
		skill.skilldmg = 2;
		Skills(new[] { prefab }, new[] { "Skill" });
		Host.Run(2);

		GameObject button = StageScene.UICamera.transform.Find("HUD/Joystick/Canvas/Skill").gameObject;
		// With one skill on the weapon only the first skill button is shown, and it carries that
		// skill's icon.
		Assert.True(button.activeSelf);
		Assert.False(StageScene.UICamera.transform.Find("HUD/Joystick/Canvas/Skill2").gameObject.activeSelf);
		Assert.Equal("Slash", button.transform.Find("Image").GetComponent<Image>().sprite.name);
		// The button's shadow shows the cooldown, about half filled after these frames.
		Host.Run(45);
		Assert.InRange(button.transform.Find("Shadow").GetComponent<Image>().fillAmount, 0.45f, 0.55f);

		// SkillAttack returns true when it starts the skill and false for a second call right
		// after.
		Assert.True(player.SkillAttack("Skill", 0));
		Assert.False(player.SkillAttack("Skill", 0));
		// Within 26 frames the clone exists, flying in +x and carrying a weaponedmg of 25.
		Host.Run(26);
		GameObject shot = GameObject.Find("Slash(Clone)");
		Assert.NotNull(shot);
		Assert.Equal(1f, shot.GetComponent<CPlayerSkillBullet>().dir.x);
		Assert.Equal(25f, shot.GetComponent<CPlayerSkillBullet>().weaponedmg);
		// OnTriggerStay is sent by hand with the frog's hit box instead of waiting for physics to
		// bring them together.
		shot.SendMessage("OnTriggerStay", FrogColl);
		// skilldmg 2 times weaponedmg 25 is the 50 the frog loses, taking it from 100 to 50.
		Assert.Equal(100 - 2 * 25, FrogMob.getHitPoint());

		// Ten frames later the clone is gone.
		Host.Run(10);
		Assert.Null(GameObject.Find("Slash(Clone)"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ShieldBuffTakesTheHitsUntilItIsSpent()
	{
		Host.Reset();
		CPlayerController player = StageScene.Build(stage => Frog(stage, 3, 20));
		GameObject prefab = Skill("Guard", CPlayerSkillBullet.SkillType.Buff);
		CPlayerSkillBullet skill = prefab.GetComponent<CPlayerSkillBullet>();
		// The HUD text checked below is built from these values: power 0.2 and range 30 both
		// appear in it.
		skill.range = 30;
		skill.power = 0.2f;
		skill.skilltext = "skill_0001";
		Skills(new[] { prefab }, new[] { "Shiled" });
		Host.Run(2);

		// UserSkill starts the buff by the animation name Shiled. The same spelling names the
		// effect child, the buff entry and the bar.
		Assert.True(player.UserSkill("Shiled", 0));
		Host.Run(32);
		Transform hud = StageScene.UICamera.transform;
		// After 32 frames the buff icon, the toggle text, the Shiled effect, a buff entry and a
		// full shield bar are all up.
		Assert.True(hud.Find("HUD/Joystick/Canvas/Image/Buff").gameObject.activeSelf);
		Assert.Equal("Shield 0.2 for 30 s", hud.Find("HUD/Canvas2/Resource_tap/SkillToggle/Text").GetComponent<Text>().text);
		Assert.True(player.transform.Find("Effect/Shiled").gameObject.activeSelf);
		Assert.Equal("Shiled", CPlayerData.Instance.buff[0].buff);
		Image bar = hud.Find("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>();
		Assert.Equal(1f, bar.fillAmount);

		// The frog stays on him: the shield takes a hit a second.
		FrogMeetsThePlayer();
		// The frog hits for 20 and the shield takes it: the bar falls from 30 to 10 of 30, and hit
		// points stay at 150.
		Assert.Equal(150, CPlayerData.Instance.playerHitPoint);
		Assert.Equal(10f / 30f, bar.fillAmount, 3);
		// Twenty-five frames is still inside the interval between hits, so the bar holds.
		Host.Run(25);
		Assert.Equal(10f / 30f, bar.fillAmount, 3);
		// The next hit of 20 spends the shield's last 10, and the other 10 reaches hit points (150
		// → 140). The spent shield removes the buff and hides its effect.
		Host.Run(10);
		Assert.Equal(140, CPlayerData.Instance.playerHitPoint);
		Assert.Equal(0f, bar.fillAmount);
		Assert.Empty(CPlayerData.Instance.buff);
		Assert.False(player.transform.Find("Effect/Shiled").gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CameraFollowsThePlayerExceptInADontFollowZone()
	{
		Host.Reset();
		CPlayerController player = StageScene.Build();
		Transform camera = Camera.main.transform;
		Host.Run(2);
		StageScene.Press(Left);
		Host.Run(11);
		// Running left turns him to face 180 degrees. The camera keeps his x and sits 2 above him.
		Assert.Equal(180f, player.transform.eulerAngles.y, 3);
		Assert.True(player.transform.position.x < -1.5f);
		Assert.Equal(player.transform.position.x, camera.position.x);
		Assert.Equal(player.transform.position.y + 2, camera.position.y, 1);

		// The town's camera follows with CFollowCamera; a CDontFollow trigger stops it until the player leaves.
		camera.GetComponent<CPlayerCamera>().enabled = false;
		// CPlayerCamera is switched off so that only CFollowCamera moves the camera.
		camera.gameObject.AddComponent<CFollowCamera>().target = player.transform;
		// The zone is a trigger spanning x −3 to 1 and y 0 to 2, so the player, past x −1.5, is
		// inside it.
		var zone = new GameObject("Zone") { tag = "ObjectTrigger" };
		zone.transform.position = new Vector3(-1, 1, 0);
		BoxCollider area = zone.AddComponent<BoxCollider>();
		area.isTrigger = true;
		area.size = new Vector3(4, 2, 1);
		zone.AddComponent<CDontFollow>();
		Host.Run(2);
		// While he is inside, the camera stays where it stopped even as he runs right. Once he is
		// past x 1.5, out of the zone, it follows his x again.
		float stopped = camera.position.x;
		StageScene.Press(Right);
		Host.Run(10);
		Assert.Equal(stopped, camera.position.x);
		Host.Run(15);
		Assert.True(player.transform.position.x > 1.5f);
		Assert.Equal(player.transform.position.x, camera.position.x);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void VanishingGroundGoesWhenStoodOnFromAbove()
	{
		Host.Reset();
		CComponentGround tile = null;
		CPlayerController player = StageScene.Build(stage =>
		{
			var go = new GameObject("Tile");
			go.transform.parent = stage.transform;
			go.transform.position = new Vector3(0, 2.5f, 0);
			go.AddComponent<Rigidbody>().isKinematic = true;
			tile = go.AddComponent<CComponentGround>();
			tile.spriterender = go.AddComponent<SpriteRenderer>();
			tile.waittimer = 0;
			tile.generatortimer = 0;
			GameObject body = TestScene.Child(go, "Body");
			body.layer = LayerMask.NameToLayer("Ground");
			// The Ground-layer body is centred 0.25 below the tile at y 2.5 and is 0.5 thick, so
			// it spans y 2 to 2.5. The point child sits at y 2.4.
			body.transform.localPosition = new Vector3(0, -0.25f, 0);
			body.AddComponent<BoxCollider>().size = new Vector3(2, 0.5f, 1);
			TestScene.Child(go, "point").transform.localPosition = new Vector3(0, -0.1f, 0);
		});
		Host.Run(2);

		// Hit from below by his head as he jumps (his feet under its point), it stays.
		Tap(Jump);
		// He lands back at y 0 with the tile still there.
		Host.Run(30);
		Assert.True(tile.gameObject.activeSelf);
		Assert.Equal(0f, player.transform.position.y, 3);

		// Placed on top at y 2.5, he stands on the body's top face. Two frames later the tile is
		// disabled, and with nothing under him he falls back to y 0.
		player.transform.position = new Vector3(0, 2.5f, 0);
		Host.Run(1);
		Assert.Equal(2.5f, player.transform.position.y, 3);
		Host.Run(2);
		Assert.False(tile.gameObject.activeSelf);
		Host.Run(30);
		Assert.Equal(0f, player.transform.position.y, 3);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BatLandsWhenItsDetectorTouchesTheGroundOnce()
	{
		Host.Reset();
		CEnemyBat bat = null;
		StageScene.Build(stage =>
		{
			var go = new GameObject("Bat");
			go.transform.parent = stage.transform;
			bat = go.AddComponent<CEnemyBat>();
			bat.maxhitpoint = 10;
			bat.effect = TestScene.Child(StageScene.Assets, "BatEffect");
			// The Animator and the detector sit under Body. The detector's trigger collider with
			// CDetectedCollision receives the contacts.
			TestScene.Add<Animator>(go, "Body");
			TestScene.Add<CDetectedCollision>(go, "Body/Detector");
			TestScene.Add<BoxCollider>(go, "Body/Detector").isTrigger = true;
		});
		Host.Run(1);
		Animator animator = bat.transform.Find("Body").GetComponent<Animator>();
		GameObject detector = bat.transform.Find("Body/Detector").gameObject;

		// A contact with the player's collider does not land the bat; a contact with the ground
		// does.
		detector.SendMessage("OnTriggerEnter", StageScene.Player.GetComponent<Collider>());
		Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("Bat_Landing"));
		detector.SendMessage("OnTriggerEnter", StageScene.Ground);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Bat_Landing"));
		// After the animation is moved on by hand, a second ground contact leaves it in Bat_Idle2,
		// so the landing fires only once.
		animator.Play("Bat_Idle2");
		detector.SendMessage("OnTriggerEnter", StageScene.Ground);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Bat_Idle2"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PauseBlocksTheStageAndOnlyALivingPlayerWithoutAPopupResumes()
	{
		Host.Reset();
		StageScene.Build();
		Host.Run(2);
		CUIController hud = StageScene.Hud;
		// The HUD's AudioSource is playing once the stage runs.
		Assert.True(hud.GetComponent<AudioSource>().isPlaying);

		// setpause shows the block a frame later, and setunPause clears both the pause and the
		// block.
		hud.setpause();
		Host.Run(1);
		Assert.True(hud.block.activeSelf);
		hud.setunPause();
		Host.Run(1);
		Assert.False(CPlayerData.Instance.ispause);
		Assert.False(hud.block.activeSelf);

		// The results: their popup holds the pause and silences the stage.
		hud.setpause();
		// With the Result popup and its parent both active, the stage's sound stops. An open Shop
		// then keeps setunPause from lifting the pause.
		Popup("Result").SetActive(true);
		Popup("Result").transform.parent.gameObject.SetActive(true);
		Host.Run(1);
		Assert.False(hud.GetComponent<AudioSource>().isPlaying);
		Popup("Shop").SetActive(true);
		hud.setunPause();
		Assert.True(CPlayerData.Instance.ispause);

		Popup("Shop").SetActive(false);
		// With the shop closed but hit points at 0, setunPause still leaves the game paused.
		CPlayerData.Instance.playerHitPoint = 0;
		hud.setunPause();
		Assert.True(CPlayerData.Instance.ispause);
		Assert.Empty(Host.Exceptions);
	}
}
