/*
 * Tests for a stage's traps, switches, platforms, path walkers and hazards. Each test first calls
 * Host.Reset, then sets up the game with TestScene.Game or StageScene.Build, builds only the
 * objects it needs with the helpers below, and runs frames through Host. Those helpers build
 * inactive objects where a script must find its children and fields before it wakes: Touch,
 * Switch, Door, Thorn, Point, Path and Walker. Global state is shared through CPlayerData.Instance
 * (ispause, questIndex, playerHitPoint), so a test that pauses or changes it relies on the next
 * test's reset. Every test ends by checking that Host recorded no exceptions during its frames.
 */
using System.Threading;
using UnityEngine;
using Xunit;

// Job 18: traps, platforms and switches of a stage. Where a test is about two objects meeting, the stand-in
// engine sends the trigger and collision messages: the objects are put where they overlap and frames run.
// Elsewhere a test sends the message with SendMessage, as the engine would send it when the two touch, and
// keeps the two apart, so that the engine does not send it as well.
public class TrapTests
{
	// A collider that touches a trap or switch (the weapon, the player's trigger, a box...).
	static Collider Touch(string name, string tag, Vector3 position)
	{
		// Only the tag and the position matter to the receivers here: the tag decides whether a
		// switch, trap or tile reacts, and the position, compared with a switch's "point", decides
		// whether a press switch counts it as weight from above.
		var go = new GameObject(name) { tag = tag };
		go.transform.position = position;
		return go.AddComponent<BoxCollider>();
	}

	// A switch as the stage holds it: its lamps "On"/"Off" and its click sound.
	static T Switch<T>(InterfaceMapObject door) where T : InterfaceSwitchButton
	{
		// The switch starts off: "On" is hidden and "Off" shows; the tests read these two lamps to
		// see its state, and a switch that starts on needs Light as well as onStart.
		var go = new GameObject("Switch");
		TestScene.Child(go, "On").SetActive(false);
		TestScene.Child(go, "Off");
		TestScene.Child(go, "point");
		TestScene.Add<AudioSource>(go, "Sound/Button");
		var button = go.AddComponent<T>();
		// objectItem is the door the switch opens and closes; a lever can also get a mapobject, a
		// platform it starts and stops.
		button.objectItem = door;
		return button;
	}

	// A switch that starts on shows its "On" lamp.
	static void Light(InterfaceSwitchButton button)
	{
		// Used only together with onStart = true, so the lamps agree with the state the lever
		// starts in.
		button.transform.Find("On").gameObject.SetActive(true);
		button.transform.Find("Off").gameObject.SetActive(false);
	}

	// A door opened by an animation, or (without one) by hiding its "Image".
	static CSimpleDoor Door(bool animated)
	{
		// With an Animation the test checks that "door_open" plays; without one it checks the
		// "Image" child, hidden while the door is open.
		var go = new GameObject("Door");
		if (animated)
			go.AddComponent<Animation>();
		TestScene.Child(go, "Image");
		return go.AddComponent<CSimpleDoor>();
	}

	/// <summary>
	/// Returns null when there is no "Body" child, so each object passed in must have been built
	/// with one.
	/// </summary>
	static Transform Body(Component c)
	{
		return c.transform.Find("Body");
	}

	[Fact]
	public void LeverHitByTheWeaponOpensItsDoorAndStartsItsPlatform()
	{
		Host.Reset();
		TestScene.Game();
		var door = Door(true);
		var platform = StageScene.Platform(Vector3.right, false);
		var lever = Switch<CSimpleLever>(door);
		lever.mapobject = platform;
		lever.transform.position = new Vector3(0, 3, 0);    // above the platform's track
		// Two frames pass before the lever is touched, so any start-up code of the lever and
		// platform has run first.
		Host.Run(2);
		// The platform was made with false as its second argument and has not moved, so any later
		// motion comes from the lever.
		Assert.Equal(0f, Body(platform).position.x);

		// The weapon is a separate collider at the lever's own position, tagged PlayerWeapone,
		// which is the tag the lever answers to.
		lever.SendMessage("OnTriggerEnter", Touch("WeaponArea", "PlayerWeapone", lever.transform.position));
		Host.Run(10);

		// After ten frames the door is open (state 1), its animation plays, the lamps have flipped
		// and the platform has travelled past 0.3 to the right.
		Assert.Equal(1, door.state);
		Assert.True(door.GetComponent<Animation>().IsPlaying("door_open"));
		Assert.True(lever.transform.Find("On").gameObject.activeSelf);
		Assert.False(lever.transform.Find("Off").gameObject.activeSelf);
		Assert.True(Body(platform).position.x > 0.3f);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void LeverTurnsOnlyForTheWeaponAndNotAgainWithinASecond()
	{
		Host.Reset();
		TestScene.Game();
		var door = Door(false);
		// The door is set open by hand, state 1 with its Image hidden, to agree with a lever that
		// starts on.
		door.state = 1;
		door.transform.Find("Image").gameObject.SetActive(false);
		var platform = StageScene.Platform(Vector3.right, true);
		var lever = Switch<CSimpleLever>(door);
		lever.onStart = true;
		Light(lever);
		lever.mapobject = platform;
		lever.transform.position = new Vector3(0, 3, 0);    // above the platform's track
		var fixedLever = Switch<CSimpleLever>(Door(false));
		fixedLever.onStart = true;
		Light(fixedLever);
		// A wait time of 0 makes this lever one that, once on, is not turned off by a hit.
		fixedLever.waittime = 0f;
		Host.Run(3);

		// A touch by the Player tag must change nothing; the Image is still hidden one frame
		// later.
		lever.SendMessage("OnTriggerEnter", Touch("Hero", "Player", lever.transform.position));
		Host.Frame();
		Assert.False(door.transform.Find("Image").gameObject.activeSelf);

		var weapon = Touch("WeaponArea", "PlayerWeapone", lever.transform.position);
		// The weapon turns the lever off: the door closes (Image shown, state 0), the "Off" lamp
		// lights and the platform stops.
		lever.SendMessage("OnTriggerEnter", weapon);
		Host.Frame();
		Assert.True(door.transform.Find("Image").gameObject.activeSelf);
		Assert.Equal(0, door.state);
		Assert.True(lever.transform.Find("Off").gameObject.activeSelf);
		float x = Body(platform).position.x;
		Host.Run(5);
		// Five frames without any change in x show that the platform has stopped and is not
		// drifting.
		Assert.Equal(x, Body(platform).position.x);

		// hit again at once: the lever waits a second before it turns again
		lever.SendMessage("OnTriggerEnter", weapon);
		Host.Frame();
		// Had the lever turned again, state would read 1 and "On" would show; both stay as they
		// were because less than a second has passed.
		Assert.Equal(0, door.state);
		Assert.True(lever.transform.Find("Off").gameObject.activeSelf);

		// a lever with no wait time stays on
		fixedLever.SendMessage("OnTriggerEnter", weapon);
		Host.Frame();
		// Its "Off" lamp stays hidden: a lever with a wait time of 0 stays on when it is hit.
		Assert.False(fixedLever.transform.Find("Off").gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PressSwitchOpensItsDoorUnderWeightAndClosesItAfterItsWait()
	{
		Host.Reset();
		TestScene.Game();
		var door = Door(false);
		var press = Switch<CSimplePressSwitch>(door);
		// A quarter second is how long the door stays open after the weight leaves.
		press.waittime = 0.25f;
		Host.Frame();

		// The box sits at y = 1, above the switch's point at the origin, so it counts as weight.
		var box = Touch("Box", "Untagged", new Vector3(0, 1, 0));
		press.SendMessage("OnTriggerStay", box);
		Host.Run(3);
		Assert.False(door.transform.Find("Image").gameObject.activeSelf);
		Assert.True(press.transform.Find("On").gameObject.activeSelf);

		press.SendMessage("OnTriggerExit", box);
		Host.Frame();
		// Straight after the box leaves, the door is still open because the wait has not run out.
		Assert.False(door.transform.Find("Image").gameObject.activeSelf);
		// A 300 ms sleep carries the clock past the 0.25 s wait before the next frames run.
		Thread.Sleep(300);
		Host.Run(2);
		Assert.True(door.transform.Find("Image").gameObject.activeSelf);
		Assert.True(press.transform.Find("Off").gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PressSwitchCountsOnlyWeightAboveItsPointAndWithNoWaitKeepsItsDoorOpen()
	{
		Host.Reset();
		TestScene.Game();
		var door = Door(false);
		var press = Switch<CSimplePressSwitch>(door);
		press.waittime = 0f;
		Host.Frame();

		// Five colliders that must not open the door: an enemy bullet, an object trigger,
		// something below the point, a camera fix zone and a weapon using a skill. The first three
		// are ruled out by tag or height, the last two by their components.
		press.SendMessage("OnTriggerStay", Touch("Bullet", "EnemyBullet", Vector3.up));
		press.SendMessage("OnTriggerStay", Touch("Zone", "ObjectTrigger", Vector3.up));
		press.SendMessage("OnTriggerStay", Touch("Below", "Untagged", Vector3.down));
		var camerazone = Touch("CameraZone", "Untagged", Vector3.up);
		camerazone.gameObject.AddComponent<CCameraFixZone>();
		press.SendMessage("OnTriggerStay", camerazone);
		var weapon = Touch("WeaponArea", "PlayerWeapone", Vector3.up);
		weapon.gameObject.AddComponent<CCheckWeapontoMob>().isskilluse = true;
		press.SendMessage("OnTriggerStay", weapon);
		Host.Run(3);
		// After three frames the door's Image still shows: none of the five counted as weight.
		Assert.True(door.transform.Find("Image").gameObject.activeSelf);

		var box = Touch("Box", "Untagged", Vector3.up);
		press.SendMessage("OnTriggerStay", box);
		Host.Frame();
		Assert.False(door.transform.Find("Image").gameObject.activeSelf);
		press.SendMessage("OnTriggerExit", box);
		// With waittime 0 the door does not close again once the box has left.
		Host.Run(3);
		Assert.False(door.transform.Find("Image").gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	// A trap whose body plays "Hurdle04 02"; with an active "Trigger/Active" it waits for the player.
	static CThornTrap Thorn(bool waitsForPlayer, float hidetime)
	{
		var go = new GameObject("Thorn");
		// The object stays inactive while its children and fields are set, so CThornTrap sees them
		// all when it wakes on the SetActive(true) below.
		go.SetActive(false);
		TestScene.Add<Animation>(go, "Body");
		var hurt = TestScene.Child(go, "Body/Coll");
		hurt.tag = "Trap";
		// "Body/Coll", tagged Trap, is the part that hurts; "Trigger" is the wider zone where the
		// trap feels the player coming.
		hurt.AddComponent<BoxCollider>().isTrigger = true;
		TestScene.Child(go, "Trigger").AddComponent<BoxCollider>().isTrigger = true;
		if (waitsForPlayer)
			TestScene.Child(go, "Trigger/Active");
		var thorn = go.AddComponent<CThornTrap>();
		// With no wait a thorn that does not wait for the player strikes in its first frame.
		thorn.waittime = 0f;
		thorn.hidetime = hidetime;
		go.SetActive(true);
		return thorn;
	}

	static bool Striking(InterfaceTrap trap)
	{
		// Reads the trap's state from its animation: the trap is striking while "Hurdle04 02"
		// plays on its Body.
		return Body(trap).GetComponent<Animation>().IsPlaying("Hurdle04 02");
	}

	[Fact]
	public void ThornTrapStrikesAtOnceOrWhenThePlayerComesAndAgainAfterItsWait()
	{
		Host.Reset();
		TestScene.Game();
		var thorn = Thorn(false, 1f);
		var waiting = Thorn(true, 1f);
		var once = Thorn(false, 0f);
		// After one frame the two thorns that do not wait are striking and the waiting one is not.
		Host.Frame();
		Assert.True(Striking(thorn));
		Assert.True(Striking(once));
		Assert.False(Striking(waiting));

		// An Untagged box does not set off the waiting thorn; only the Player tag does.
		waiting.SendMessage("OnTriggerEnter", Touch("Box", "Untagged", Vector3.zero));
		Host.Frame();
		Assert.False(Striking(waiting));
		waiting.SendMessage("OnTriggerEnter", Touch("Hero", "Player", Vector3.zero));
		Host.Frame();
		Assert.True(Striking(waiting));

		// the strike lasts a second; the thorn strikes again after its wait, unless it has no hide time
		Host.Run(34);
		// After 34 more frames the thorn with a hide time of 1 is striking again, while the one
		// with 0 struck once and has stopped.
		Assert.True(Striking(thorn));
		Assert.False(Striking(once));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ProjectileTrapWaitsForThePlayerThenShootsItsBodyAboveTopAndDropsItBackToBottom()
	{
		Host.Reset();
		TestScene.Game();
		var go = new GameObject("Projectile");
		go.SetActive(false);
		var body = TestScene.Child(go, "Body");
		// Gravity is off at the start, so the body rests at y = 0 until it is shot; the loop below
		// expects gravity to be off again once the body is back.
		var rigidbody = body.AddComponent<Rigidbody>();
		rigidbody.useGravity = false;
		// "Top" is at y = 0.8, so a shot body has to pass 0.8; "Bottom" is left at the origin,
		// where the body must come back to.
		TestScene.Child(go, "Trigger/Top").transform.position = new Vector3(0, 0.8f, 0);
		TestScene.Child(go, "Trigger/Bottom");
		TestScene.Child(go, "Trigger/Active");
		var trap = go.AddComponent<CProjectileTrap>();
		trap.waittime = 0f;
		trap.hidetime = 0f;
		go.SetActive(true);
		Host.Run(10);
		// Ten frames without a player leave the body at rest: the "Active" child makes the trap
		// wait.
		Assert.Equal(0f, body.transform.position.y);

		trap.SendMessage("OnTriggerStay", Touch("Hero", "Player", Vector3.zero));
		float top = 0f;
		bool back = false;
		// Up to 200 frames, stopping early once the body has gone above 0.8, come back to exactly
		// y = 0 and had its gravity turned off again.
		for (int i = 0; i < 200 && !back; i++)
		{
			Host.Frame();
			top = Mathf.Max(top, body.transform.position.y);
			back = top > 0.8f && body.transform.position.y == 0f && !rigidbody.useGravity;
		}
		Assert.True(top > 0.8f, "shot above Top");
		Assert.True(back, "dropped back to Bottom");
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PressTrapFallsAsAnEnemyBulletLandsOnTheGroundAndRisesBack()
	{
		Host.Reset();
		TestScene.Game();
		var go = new GameObject("Press");
		go.SetActive(false);
		go.transform.position = new Vector3(0, 3, 0);
		// The press hangs kinematic at y = 3 until it falls.
		go.AddComponent<Rigidbody>().isKinematic = true;
		TestScene.Add<Animation>(go, "Body");
		var colls = TestScene.Child(go, "Body/Coll");
		colls.tag = "ObjectTrigger";
		colls.AddComponent<BoxCollider>();
		// Its collider starts tagged ObjectTrigger with CObjects off, which is the safe state;
		// falling should switch both.
		colls.AddComponent<CObjects>().enabled = false;
		var dust = new GameObject("Dust");
		dust.SetActive(false);
		var effect = TestScene.Child(go, "Effect");
		effect.SetActive(false);
		// CInstaceEffect is set to make a copy of "Dust" at the press when the Effect object is
		// turned on.
		var instance = effect.AddComponent<CInstaceEffect>();
		instance.effect = dust;
		instance.target = go.transform;
		var press = go.AddComponent<CPressController>();
		press.waittime = 0f;
		press.hidetime = 0f;
		// A speed of 100 makes the press go up fast, so 20 frames are enough for it to reach the
		// top again.
		press.speed = 100f;
		press._colls = colls;
		press.effect = effect;
		go.SetActive(true);

		Host.Frame();
		Assert.True(Body(press).GetComponent<Animation>().IsPlaying("Press_On"));
		Host.Run(35);
		// After 35 frames the press is falling: its collider now hurts as an EnemyBullet, CObjects
		// is on and it has dropped below y = 3.
		Assert.True(press.isfalling);
		Assert.Equal("EnemyBullet", colls.tag);
		Assert.True(colls.GetComponent<CObjects>().enabled);
		Assert.True(go.transform.position.y < 3f);

		// Hitting an Untagged box does not stop the fall; only the Ground tag ends it, as the next
		// check shows.
		press.SendMessage("OnCollisionEnter", new Collision(Touch("Box", "Untagged", Vector3.zero)));
		Assert.True(press.isfalling);
		press.SendMessage("OnCollisionEnter", new Collision(Touch("Ground", "Ground", Vector3.zero)));
		// Landing on the ground takes effect within the message itself: tag back to ObjectTrigger,
		// kinematic again, Effect on and a Dust copy made, all with no frame in between.
		Assert.False(press.isfalling);
		Assert.Equal("ObjectTrigger", colls.tag);
		Assert.True(go.GetComponent<Rigidbody>().isKinematic);
		Assert.True(effect.activeSelf);
		Assert.Contains(Object.FindObjectsOfType<GameObject>(), o => o.name == "Dust(Clone)");

		Host.Frame();
		Assert.True(Body(press).GetComponent<Animation>().IsPlaying("Press_Up"));
		Host.Run(20);
		// Twenty frames after "Press_Up" starts, the press is back at or above y = 3 and its state
		// is 0 or 1.
		Assert.True(go.transform.position.y >= 3f);
		Assert.True(press.state <= 1);
		Assert.Equal(Vector3.zero, go.GetComponent<Rigidbody>().velocity);   // held at the top, it falls again from rest
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void RotationTrapTurnsItsBodyUntilPausedAndVelocityControllerKeepsItsBodyGoing()
	{
		Host.Reset();
		TestScene.Game();
		var go = new GameObject("Blade");
		go.SetActive(false);
		TestScene.Child(go, "Body");
		var trap = go.AddComponent<CRotationTrap>();
		trap.Rotationdir = Vector3.forward;
		// Three frames at speed 10 turn the body to 30° about z, so with the default frame step
		// the turn here is the speed in degrees each frame.
		trap.speed = 10f;
		var log = new GameObject("Log");
		var rigidbody = log.AddComponent<Rigidbody>();
		rigidbody.useGravity = false;
		var velocity = log.AddComponent<CVelocityController>();
		// The controller sets the velocity to direction × power, (-1, 0, 0) × 3 = (-3, 0, 0).
		velocity.direction = Vector3.left;
		velocity.power = 3f;
		go.SetActive(true);

		Host.Run(3);
		Assert.Equal(30f, Body(trap).eulerAngles.z, 2);
		Assert.Equal(new Vector3(-3, 0, 0), rigidbody.velocity);
		// The velocity is overwritten while the game is paused, to show that the controller puts
		// it back while the blade's turning stops.
		rigidbody.velocity = Vector3.up;
		CPlayerData.Instance.ispause = true;
		Host.Run(3);
		Assert.Equal(30f, Body(trap).eulerAngles.z, 2);
		Assert.Equal(new Vector3(-3, 0, 0), rigidbody.velocity);
		Assert.Empty(Host.Exceptions);
	}

	// A turn point of a platform (a trigger under its "Points") at a place on the way of a platform's body.
	static Collider Point(CMovementsPlatform platform, string name, Vector3 position)
	{
		// The turn point is a trigger under the platform's "Points", but is placed at a world
		// position on the body's way.
		var point = TestScene.Child(platform.gameObject, "Points/" + name).AddComponent<BoxCollider>();
		point.isTrigger = true;
		point.transform.position = position;
		return point;
	}

	[Fact]
	public void MovingPlatformTurnsAtItsOwnEndPointOnly()
	{
		Host.Reset();
		TestScene.Game();
		// the platform runs right through the other's end point (at x = 2, which its body touches from x = 1 to 3)
		// to its own (at x = 4, touched from x = 3); the other one, beside it, rises to its point "Down"
		var platform = StageScene.Platform(Vector3.right, true);
		Point(platform, "TriggerPointE", new Vector3(4, 0, 0));
		var other = StageScene.Platform(Vector3.up, true);
		other.transform.position = new Vector3(-5, 0, 0);
		Point(other, "TriggerPointE", new Vector3(2, 0, 0));
		// The other platform rises from y = 0 to its "Down" point at y = 2, which sends it back
		// down by the end of the test.
		Point(other, "Down", new Vector3(-5, 2, 0));
		Host.Run(10);
		float x = Body(platform).position.x;
		Assert.True(x > 0.3f);

		// in the other's end point: it goes on
		Host.Run(20);
		// The platform has passed x = 1.5, into the other platform's end point, and still goes
		// right: only its own points turn it.
		Assert.True(Body(platform).position.x > 1.5f && Body(platform).position.x > x);
		Assert.Equal(Vector3.right, platform.direction);

		// at its own end point (from x = 3): it turns back at once
		Host.Run(20);
		Assert.Equal(Vector3.left, platform.direction);
		Assert.True(Body(platform).GetComponent<Rigidbody>().velocity.x < 0);
		// It turned back while still short of x = 3.3, so it turned as soon as its body reached
		// the trigger.
		Assert.True(Body(platform).position.x < 3f + 0.3f);

		Assert.Equal(Vector3.down, other.direction);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PlatformWithAnAreaStopsForAPlayerOutsideItAndMovesWithThePlayerInIt()
	{
		Host.Reset();
		TestScene.Game();
		var platform = StageScene.Platform(Vector3.right, true);
		// The "Area" trigger makes the platform wait for the player; the rider is placed at y = 3
		// so that the engine never reports a touch by itself.
		TestScene.Child(platform.gameObject, "Area").AddComponent<BoxCollider>().isTrigger = true;
		var rider = Touch("PlayerTrigger", "PlayerTrigger", new Vector3(0, 3, 0));    // clear of the body's way
		Host.Run(5);
		Assert.True(Body(platform).GetComponent<Rigidbody>().velocity.x > 0);

		// Only the body is told of the rider, which means he is outside the area: the platform
		// stops and x stays the same over the next three frames.
		Body(platform).SendMessage("OnTriggerStay", rider);
		Host.Run(3);
		float x = Body(platform).position.x;
		Host.Run(3);
		Assert.Equal(x, Body(platform).position.x);

		// Told through both the area and the body, the platform takes the rider to be in its area
		// and moves again, with checkarea set.
		platform.SendMessage("OnTriggerStay", rider);
		Body(platform).SendMessage("OnTriggerStay", rider);
		Host.Run(3);
		Assert.True(Body(platform).position.x > x);
		Assert.True(Body(platform).GetComponent<PlatformBody>().checkarea);

		Body(platform).SendMessage("OnTriggerExit", rider);
		// checkarea clears as soon as the exit message arrives, before any frame has run.
		Assert.False(Body(platform).GetComponent<PlatformBody>().checkarea);
		Host.Run(3);
		Assert.True(Body(platform).GetComponent<Rigidbody>().velocity.x > 0);
		Assert.Empty(Host.Exceptions);
	}

	static CPath Path(params float[] xs)
	{
		var path = new GameObject("Path").AddComponent<CPath>();
		// Every point lies on the x axis at y = 0, so only x matters to the walkers below.
		path.Points = new Transform[xs.Length];
		for (int i = 0; i < xs.Length; i++)
		{
			path.Points[i] = new GameObject("P" + i).transform;
			path.Points[i].position = new Vector3(xs[i], 0, 0);
		}
		return path;
	}

	// A monster or fish body that walks a CPath and turns round by rotating.
	static T Walker<T>() where T : MonoBehaviour
	{
		var go = new GameObject("Body");
		// It is inactive so the test can set the path and speed before the walker wakes; with
		// gravity off it walks only where its script sends it.
		go.SetActive(false);
		go.AddComponent<Rigidbody>().useGravity = false;
		return go.AddComponent<T>();
	}

	[Fact]
	public void PathFollowersThatRotateTurnRoundAtTheirPointAndWalkBack()
	{
		Host.Reset();
		TestScene.Game();
		var fish = Walker<CPathFallow_Rot>();
		fish.Path = Path(-1, 2);
		fish.gameObject.SetActive(true);
		// this one walks in to the first point of its first path, then on to its patrol
		var mob = Walker<CPathFallow_Multi>();
		// A single point at x = -1 is the way in, and the patrol then runs between -2 and 2.
		mob.Oneth_Path = Path(-1);
		mob.Path = Path(-2, 2);
		mob.Speed = 2f;
		mob.gameObject.SetActive(true);
		Host.Run(5);
		// Five frames before setIsAbleMove leave the fish at x = 0.
		Assert.Equal(0f, fish.transform.position.x);

		fish.setIsAbleMove(true);
		mob.setIsAbleMove(true);
		float fishleft = 0f, mobleft = 0f;
		// Thirty steps of 0.02 s, 0.6 s in all, while the leftmost x each one reaches is recorded.
		for (int i = 0; i < 30; i++)
		{
			Host.Frame(0.02f);
			fishleft = Mathf.Min(fishleft, fish.transform.position.x);
			mobleft = Mathf.Min(mobleft, mob.transform.position.x);
		}
		// The fish went no further left than about -1, its first point, then turned 180° about y
		// and now moves to +x.
		Assert.True(fishleft < -0.8f && fishleft > -1.3f, "fish turned at its first point: " + fishleft);
		Assert.Equal(180f, fish.transform.eulerAngles.y, 1);
		Assert.True(fish.GetComponent<Rigidbody>().velocity.x > 0);
		// The mob went through -1 on to about -2, its patrol's first point, before it turned;
		// speed 2 takes it that far in 0.6 s.
		Assert.True(mobleft < -1.8f && mobleft > -2.5f, "mob turned at its patrol's first point: " + mobleft);
		Assert.Equal(180f, mob.transform.eulerAngles.y, 1);
		Assert.True(mob.GetComponent<Rigidbody>().velocity.x > 0);

		float x = fish.transform.position.x;
		CPlayerData.Instance.ispause = true;
		fish.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Host.Run(5, 0.02f);
		// x stays the same over five paused steps even though velocity was zeroed by hand, so the
		// walker did not start up again while paused.
		Assert.Equal(x, fish.transform.position.x);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void JumpPadLaunchesWhatStandsOnItOncePerBounce()
	{
		Host.Reset();
		TestScene.Game();
		var pad = new GameObject("JumpPad");
		// The pad is inactive while its animation, its script and its trigger are added, and is
		// turned on only once all are in place.
		pad.SetActive(false);
		pad.AddComponent<Animation>();
		var jump = pad.AddComponent<CJumpController>();
		jump.direction = new Vector3(0, 1, 0);
		pad.AddComponent<BoxCollider>().isTrigger = true;
		pad.SetActive(true);
		// a log lies on the pad; the box, whose feet the pad feels, waits beside it
		Touch("Log", "Untagged", Vector3.zero).gameObject.AddComponent<Rigidbody>().isKinematic = true;
		var box = new GameObject("Box");
		box.transform.position = new Vector3(3, 0, 0);
		var rigidbody = box.AddComponent<Rigidbody>();
		// The box is felt through its "Trigger" child tagged PlayerTrigger, not through its own
		// body.
		var feet = TestScene.Child(box, "Trigger");
		feet.tag = "PlayerTrigger";
		feet.AddComponent<BoxCollider>().isTrigger = true;

		// steps of 0.02 s, one fixed step each: the pad feels what comes onto it, then what stays there
		Host.Run(2, 0.02f);
		Assert.False(pad.GetComponent<Animation>().isPlaying);
		box.transform.position = Vector3.zero;
		rigidbody.velocity = new Vector3(2, -3, 0);
		Host.Run(2, 0.02f);
		// The launch replaces the velocity: (2, -3, 0) becomes exactly (0, 20, 0), so the sideways
		// x of 2 is gone.
		Assert.Equal(new Vector3(0, 20, 0), rigidbody.velocity);
		Assert.True(pad.GetComponent<Animation>().isPlaying);

		box.transform.position = Vector3.zero;
		rigidbody.velocity = Vector3.zero;
		Host.Frame(0.02f);
		// The box is put back on the pad during the bounce and gets no second launch.
		Assert.True(rigidbody.velocity.y < 1f, "no second launch while the pad bounces");

		// the box steps off while the pad bounces, then comes back
		box.transform.position = new Vector3(3, 0, 0);
		// The box is off the pad for 35 frames so that the bounce can end before it comes back.
		Host.Run(35);
		box.transform.position = Vector3.zero;
		rigidbody.velocity = Vector3.zero;
		Host.Run(2, 0.02f);
		Assert.True(rigidbody.velocity.y > 15f);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BrokenTileBreaksUnderAnEnemyOrAnAxeOnly()
	{
		Host.Reset();
		TestScene.Game();
		// Each tile has its own "Crumble" effect at x = 4; the copies checked below appear where
		// that effect was.
		GameObject Tile()
		{
			var go = new GameObject("Tile");
			var effect = TestScene.Child(go, "Crumble");
			effect.transform.position = new Vector3(4, 0, 0);
			effect.SetActive(false);
			go.AddComponent<BoxCollider>();
			go.AddComponent<CBrokenTile>().effects = effect;
			return go;
		}
		var tile = Tile();
		var axed = Tile();
		var stepped = Tile();
		Host.Frame();

		// A Player collision and an EnemyBullet named "Arrow" leave the tile whole.
		tile.SendMessage("OnCollisionStay", new Collision(Touch("Hero", "Player", Vector3.zero)));
		tile.SendMessage("OnTriggerStay", Touch("Arrow", "EnemyBullet", Vector3.zero));
		Host.Frame();
		Assert.NotNull(tile.GetComponent<CBrokenTile>());

		tile.SendMessage("OnCollisionStay", new Collision(Touch("Mob", "Enemy", Vector3.zero)));
		// An EnemyBullet named "AxeColl" breaks it, so two bullets with the same tag differ only
		// by name; the Enemy tag breaks a tile both by collision and by trigger.
		axed.SendMessage("OnTriggerStay", Touch("AxeColl", "EnemyBullet", Vector3.zero));
		stepped.SendMessage("OnTriggerStay", Touch("Mob", "Enemy", Vector3.zero));
		Host.Frame();
		// Destroyed Unity objects compare equal to null, so all three tiles are gone, each leaving
		// one crumble copy.
		Assert.True(tile == null && axed == null && stepped == null);
		var crumbles = System.Array.FindAll(Object.FindObjectsOfType<GameObject>(), o => o.name == "Crumble(Clone)");
		Assert.Equal(3, crumbles.Length);
		Assert.Equal(new Vector3(4, 0, 0), crumbles[0].transform.position);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BreakableQuestObjectClearsTheQuestItemAndGoesAfterItsAnimation()
	{
		Host.Reset();
		TestScene.Game();
		// The HUD's "Complete" animation is found by its path under a "UICamera" object.
		var complete = TestScene.Add<Animation>(new GameObject("UICamera"), "HUD/Canvas2/Resource_tap/Complete");
		var spark = new GameObject("Spark");
		spark.SetActive(false);
		var jar = new GameObject("Jar");
		jar.AddComponent<Animation>();
		var quest = jar.AddComponent<CBrokenAbleObject>();
		quest.index = "item_0001";
		quest.effects = spark;
		var crate = new GameObject("Crate");
		var plain = crate.AddComponent<CBrokenAbleObject>();
		plain.index = "";
		plain.effects = spark;
		Host.Frame();
		// The quest item is set only after the first frame, so it is in place before either object
		// breaks.
		CPlayerData.Instance.questIndex = "item_0001";

		plain.play();
		Host.Frame();
		// The crate's index does not match the quest's: it is gone after one frame and the quest
		// item stays.
		Assert.True(crate == null);
		Assert.Equal("item_0001", CPlayerData.Instance.questIndex);

		quest.play();
		// Breaking the jar clears the quest item at once, within play() itself, and starts the
		// HUD's "Complete" animation.
		Assert.Equal("", CPlayerData.Instance.questIndex);
		Assert.True(complete.isPlaying);
		Assert.True(jar.GetComponent<Animation>().IsPlaying("Item01 02"));
		Host.Run(10);
		// The jar is still there after 10 frames and gone after 35, so it is removed only once its
		// "Item01 02" animation has played.
		Assert.False(jar == null);
		Host.Run(25);
		Assert.True(jar == null);
		// Two spark copies, one from each broken object, whether or not it was the quest object.
		Assert.Equal(2, System.Array.FindAll(Object.FindObjectsOfType<GameObject>(), o => o.name == "Spark(Clone)").Length);
		Assert.Empty(Host.Exceptions);
	}

	// Puts the stage's player at p, at rest.
	static void Put(float x, float y)
	{
		// The velocity is zeroed so that speed left from earlier frames does not carry the player
		// away from where he is put.
		StageScene.Player.transform.position = new Vector3(x, y, 0);
		StageScene.Player.GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

	[Fact]
	public void ThornsAndAFallingPressHurtThePlayerButNotTwiceInARow()
	{
		Host.Reset();
		CThornTrap thorn = null;
		CPressController press = null;
		StageScene.Build(stage =>
		{
			// the thorns at x = 4, the zone where they feel the player coming wider than their spikes
			thorn = Thorn(false, 1f);
			thorn.damage = 3;
			thorn.transform.parent = stage.transform;
			thorn.transform.position = new Vector3(4, 0, 0);
			// The thorn's zone is 4 wide, from x = 2 to x = 6, wider than its spikes, so the
			// player can be inside it without being hurt.
			thorn.transform.Find("Trigger").GetComponent<BoxCollider>().size = new Vector3(4, 2, 1);
			// the press falls beside the player's way, not on him
			var go = TestScene.Child(stage, "Press");
			go.transform.position = new Vector3(-3, 3, 0);
			go.AddComponent<Rigidbody>().isKinematic = true;
			TestScene.Add<Animation>(go, "Body");
			var colls = TestScene.Child(go, "Body/Coll");
			colls.AddComponent<BoxCollider>().isTrigger = true;
			var weight = colls.AddComponent<CObjects>();
			weight.atk = 4;
			// CObjects starts off; the press turns it on when it falls, and only then does the
			// collider hurt for 4.
			weight.lifetime = -1f;
			weight.enabled = false;
			press = go.AddComponent<CPressController>();
			press.waittime = 0f;
			press._colls = colls;
		});
		Host.Run(5);
		int hp = CPlayerData.Instance.playerHitPoint;
		// More than 7 hit points are needed so that the 3 of the thorns and the 4 of the press can
		// both be taken.
		Assert.True(hp > 7);
		var player = StageScene.Player;

		// into the thorns' zone, then onto their spikes, where he stays
		Put(1.8f, 0);
		Host.Run(2);
		// At x = 1.8 the player is in the zone but not on the spikes, and he is not hurt.
		Assert.Equal(hp, CPlayerData.Instance.playerHitPoint);
		Put(4, 0);
		Host.Run(2);
		Assert.Equal(hp - 3, CPlayerData.Instance.playerHitPoint);
		Assert.True(StageScene.Hud.hpbar.fillAmount < 1f);
		Host.Run(5);
		// Five more frames on the spikes take nothing more, because of the time the player stays
		// unhurt after a hit.
		Assert.Equal(hp - 3, CPlayerData.Instance.playerHitPoint);

		// he steps off the thorns; the press hurts once it falls (its collider is then an enemy bullet); a hit leaves
		// the player unhurt for 100 frames
		Put(0, 0);
		// The 101 frames are just over the 100 frames of that unhurt time, and the press has
		// started to fall by then.
		Host.Run(101);
		Assert.True(press.isfalling);
		player.SendMessage("OnTriggerStay", press._colls.GetComponent<Collider>());
		// Three from the thorns and four from the falling press: hp - 7.
		Assert.Equal(hp - 7, CPlayerData.Instance.playerHitPoint);
		Assert.True(press._colls.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void WaterZoneMakesThePlayerSwimAndTheForestSoundGiveWayToTheWater()
	{
		Host.Reset();
		StageScene.Build();
		var ui = StageScene.UICamera;
		var water = TestScene.Child(ui, "AmbientSound/Water");
		water.SetActive(false);
		// The check sits on a "WaterCheck" child of the player and changes the player's Rigidbody
		// and "Breath" from there.
		var check = TestScene.Add<CCheckWater>(StageScene.Player, "WaterCheck");
		var zone = new GameObject("Lake") { tag = "WaterZone" }.AddComponent<BoxCollider>();
		zone.isTrigger = true;
		zone.transform.position = new Vector3(10, 0, 0);    // away from the player, who feels it by hand only
		Host.Run(3);

		// An Untagged collider does not count as water; only the WaterZone tag turns on the water
		// sound, turns the forest sound off, sets drag to 20 and shows "Breath".
		check.SendMessage("OnTriggerStay", Touch("Bush", "Untagged", Vector3.zero));
		Assert.False(water.activeSelf);
		check.SendMessage("OnTriggerStay", zone);
		Assert.True(water.activeSelf);
		Assert.False(ui.transform.Find("AmbientSound/Forest").gameObject.activeSelf);
		Assert.Equal(20f, StageScene.Player.GetComponent<Rigidbody>().drag);
		Assert.True(StageScene.Player.transform.Find("Breath").gameObject.activeSelf);

		check.SendMessage("OnTriggerExit", zone);
		// Leaving the zone reverses every change right away: water sound off, forest back, drag 0,
		// "Breath" hidden.
		Assert.False(water.activeSelf);
		Assert.True(ui.transform.Find("AmbientSound/Forest").gameObject.activeSelf);
		Assert.Equal(0f, StageScene.Player.GetComponent<Rigidbody>().drag);
		Assert.False(StageScene.Player.transform.Find("Breath").gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BuffEffectEndsAfterItsTimerAndTakesTheAddedAttackAway()
	{
		Host.Reset();
		CPlayerController player = StageScene.Build();
		Host.Run(3);
		var effect = StageScene.Player.transform.Find("Effect/AddAtk");
		// A 0.5 s timer on the effect, and an added attack of 5 that the effect should take away
		// when it ends.
		effect.GetComponent<CTimerEmit>().timer = 0.5f;
		player.weaponecollision.addatk = 5;
		effect.gameObject.SetActive(true);

		CPlayerData.Instance.ispause = true;
		Host.Run(30);
		CPlayerData.Instance.ispause = false;
		Host.Run(12);
		// After 30 paused and 12 running frames the effect is still on, and it is off 5 frames
		// later, so the paused frames did not count toward the timer.
		Assert.True(effect.gameObject.activeSelf);
		Assert.Equal(5, player.weaponecollision.addatk);
		Host.Run(5);
		Assert.False(effect.gameObject.activeSelf);
		Assert.Equal(0, player.weaponecollision.addatk);
		Assert.Empty(Host.Exceptions);
	}

	// Notes, as the engine tells a platform's body that the player meets it (after the body's own PlatformBody):
	// whether he falls then, how long the controller holds him and how fast the body goes.
	public class Meeting : MonoBehaviour
	{
		/// <summary>
		/// Each record is left null until the first meeting with the Player tag, so only that first
		/// meeting is noted.
		/// </summary>
		public bool? fallsOnEnter, fallsOnStay;
		public long holdOnEnter;
		public float speedOnEnter;

		void OnCollisionEnter(Collision coll)
		{
			if (!coll.transform.CompareTag("Player") || fallsOnEnter != null) return;
			fallsOnEnter = coll.rigidbody.useGravity;
			// _current is read at the very moment of the meeting, after the platform body's own
			// PlatformBody has run.
			holdOnEnter = coll.transform.GetComponent<CPlayerController>()._current;
			speedOnEnter = GetComponent<Rigidbody>().velocity.x;
		}

		void OnCollisionStay(Collision coll)
		{
			if (coll.transform.CompareTag("Player") && fallsOnStay == null) fallsOnStay = coll.rigidbody.useGravity;
		}
	}

	[Fact]
	public void FlatPlatformHoldsThePlayerUpWhenTheyMeet()
	{
		Host.Reset();
		StageScene.Build();
		var flat = StageScene.Platform(Vector3.right, true);
		flat.transform.position = new Vector3(5, 3, 0);
		var lift = StageScene.Platform(Vector3.up, true);
		lift.transform.position = new Vector3(-5, 3, 0);
		// Meeting is added after PlatformBody, so its handlers run after the body's own.
		var onFlat = Body(flat).gameObject.AddComponent<Meeting>();
		var onLift = Body(lift).gameObject.AddComponent<Meeting>();
		Host.Run(3);
		var rigidbody = StageScene.Player.GetComponent<Rigidbody>();

		// he is put at rest on each one's top and a frame of two fixed steps runs: they meet, then he stays on it;
		// between the two he goes back to the ground, off the rising lift (which would carry him up)
		Put(Body(lift).position.x, Body(lift).position.y + 0.5f);
		Host.Frame(0.04f);
		// On the rising lift the player's gravity stays on when they meet: the lift does not hold
		// him up.
		Assert.True(onLift.fallsOnEnter);
		// He goes back to the ground between the two meetings, so the lift does not carry him up
		// before the flat test.
		Put(0, 0);
		Host.Run(2);
		Put(Body(flat).position.x, Body(flat).position.y + 0.5f);
		Host.Frame(0.04f);
		Assert.False(onFlat.fallsOnEnter);
		// On the flat platform gravity is off when they meet, the controller holds him for 10, and
		// the body stops (x speed 0); gravity is back on by the stay and after the frame.
		Assert.Equal(10, onFlat.holdOnEnter);
		Assert.Equal(0f, onFlat.speedOnEnter);
		Assert.True(onFlat.fallsOnStay);
		Assert.True(rigidbody.useGravity);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void OneWayFloorLetsThePlayerThroughFromBelowAndHoldsThePlayerAbove()
	{
		Host.Reset();
		GameObject floor = null;
		StageScene.Build(stage =>
		{
			floor = TestScene.Child(stage, "Floor");
			floor.transform.position = new Vector3(0, 2, 0);
			floor.AddComponent<BoxCollider>();
			// "Upper" marks y = 2.5, half a unit above the floor; the player is held only when he
			// is above it.
			TestScene.Child(floor, "Upper").transform.localPosition = new Vector3(0, 0.5f, 0);
			floor.AddComponent<CIgnoreDownCollision>();
		});
		var capsule = StageScene.Player.GetComponent<CapsuleCollider>();
		var box = floor.GetComponent<BoxCollider>();

		Host.Frame();
		// Collision between the player and the floor is ignored from the start, so the player can
		// rise through it from below.
		Assert.True(Physics.GetIgnoreCollision(capsule, box));
		Put(0, 2.2f);
		Host.Frame();
		Assert.True(Physics.GetIgnoreCollision(capsule, box), "still passing up through it");
		// At y = 2.6 he is above "Upper" and the floor holds him.
		Put(0.5f, 2.6f);
		Host.Frame();
		Assert.False(Physics.GetIgnoreCollision(capsule, box), "standing on it");
		Put(0.5f, 2.3f);
		Host.Frame();
		// Sinking to y = 2.3 does not release him once he is held.
		Assert.False(Physics.GetIgnoreCollision(capsule, box), "still held while sinking into it");
		// x = 3 lies beyond the floor's unit-size box, so he has walked off it and passing through
		// is allowed again.
		Put(3f, 2.6f);
		Host.Frame();
		Assert.True(Physics.GetIgnoreCollision(capsule, box), "walked off its side");
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CameraFixZoneHoldsTheCameraWhileThePlayerIsInIt()
	{
		Host.Reset();
		StageScene.Build();
		var camera = Camera.main.transform;
		var zone = new GameObject("CameraZone").AddComponent<CCameraFixZone>();
		zone.transform.position = new Vector3(7, 1, 0);
		BoxCollider area = zone.gameObject.AddComponent<BoxCollider>();
		area.isTrigger = true;
		// The zone's area runs from x = 6 to x = 8 around its centre at x = 7.
		area.size = new Vector3(2, 2, 1);
		Host.Run(3);
		Put(3, 0);
		Host.Run(1);
		// The camera follows the player at an offset of (0, 2, -10).
		Assert.Equal(new Vector3(3, 2, -10), camera.position);

		// An Untagged box entering the zone does not fix the camera; it goes on following the
		// player to x = 4.
		zone.SendMessage("OnTriggerEnter", Touch("Box", "Untagged", Vector3.zero));
		Put(4, 0);
		Host.Run(1);
		Assert.Equal(new Vector3(4, 2, -10), camera.position);

		// the player comes in: the camera stays where it is until he leaves
		Put(7, 0);
		Host.Run(2);
		// While the player is at x = 7, inside the zone, the camera stays where it was when he
		// came in.
		Assert.Equal(new Vector3(4, 2, -10), camera.position);
		Put(10, 0);
		Host.Run(2);
		Assert.Equal(new Vector3(10, 2, -10), camera.position);
		Assert.Empty(Host.Exceptions);
	}
}
