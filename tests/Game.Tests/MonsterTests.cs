using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 17: the stage's monsters and bosses patrol, attack, take the sword's hits and die as their code says;
// bosses change phase and, beaten, hand over the princess. Each test loads a stage (StageScene) and adds the
// monster as its prefab holds it. The engine reports the contacts of its colliders; those the monsters' scripts
// would get from colliders these prefabs leave out are sent as messages, away from any overlap that sends them too.
// The monsters time themselves by the clock (DateTime.Now), so their waits are set short where a test needs
// the next state soon, and a test sleeps past the 200 ms a monster is unhurt after a hit.
public class MonsterTests
{
	[Fact]
	public void PathMobPatrolsAttacksTakesHitsAndDiesDroppingItsGold()
	{
		Stage();
		GameObject player = Player(5);
		CSimpleMob mob = Mob<CSimpleMob>("SimpleMob", 0, "Idle", "Run", "Attack", "Damage", "Dead");
		mob.waittime = 0;
		mob.runningtime = 100;
		mob.questIndex = "item_0001";
		CPlayerData.Instance.questIndex = "item_0001";
		Transform body = mob.transform.Find("Body");
		Host.Run(5);

		// patrols its path, running
		Assert.True(body.GetComponent<Animation>().IsPlaying("Run"));
		Assert.True(body.position.x < -0.5f, "runs along its path: " + body.position);

		// the player in its trigger: it stops and attacks
		mob.SendMessage("OnTriggerStay", Trigger(player));
		Assert.True(body.GetComponent<Animation>().IsPlaying("Attack"));
		Assert.Equal(0f, body.GetComponent<Rigidbody>().velocity.x);
		mob.SendMessage("OnTriggerExit", Trigger(player));
		Host.Run(35);
		Assert.True(body.GetComponent<Animation>().IsPlaying("Run"));

		// the sword takes 30 of its 100 hit points (MonsterTable) and shows them; a second blow within
		// 200 ms does nothing
		Strike(player, body.GetComponent<Collider>(), 30);
		Assert.Equal(70, mob.getHitPoint());
		Assert.Equal(0.7f, mob.hpbar.fillAmount, 3);
		Assert.True(mob.hpbar.transform.parent.gameObject.activeSelf);
		Assert.True(body.GetComponent<Animation>().IsPlaying("Damage"));
		GameObject shown = GameObject.Find("Font(Clone)");
		Assert.True(shown.transform.Find("10/3").gameObject.activeSelf && shown.transform.Find("1/0").gameObject.activeSelf);
		Strike(player, body.GetComponent<Collider>(), 30);
		Assert.Equal(70, mob.getHitPoint());

		// struck part-way through an attack, its next attack starts from the beginning
		Host.Run(35);
		mob.SendMessage("OnTriggerStay", Trigger(player));
		Thread.Sleep(250);
		Host.Run(3);
		Strike(player, body.GetComponent<Collider>(), 10);
		Assert.True(body.GetComponent<Animation>().IsPlaying("Damage"));
		mob.SendMessage("OnTriggerExit", Trigger(player));
		Host.Run(35);
		mob.SendMessage("OnTriggerStay", Trigger(player));
		Assert.Equal(0f, body.GetComponent<Animation>()["Attack"].time);
		mob.SendMessage("OnTriggerExit", Trigger(player));

		// the last blow: it dies, drops its 10 gold and, being the quest's monster, completes the quest
		Thread.Sleep(250);
		Host.Run(1);
		Strike(player, body.GetComponent<Collider>(), 80);
		Assert.True(body.GetComponent<Animation>().IsPlaying("Dead"));
		Host.Run(32);
		Assert.True(mob == null);
		Assert.Equal(10, CPlayerData.Instance.remaingold);
		Assert.Contains("item_0001", CPlayerData.Instance.finishquests);
		Assert.Equal("item_0001", CPlayerData.Instance.prevquest);
		Assert.Equal(string.Empty, CPlayerData.Instance.questIndex);
		Assert.True(GameObject.Find("UICamera/HUD/Canvas2/Resource_tap/Complete").GetComponent<Animation>().isPlaying);
		Clean();
	}

	[Theory]
	[InlineData("SimpleMob", typeof(CSimpleMob), true)]
	[InlineData("HeavyWorrior", typeof(CHeavyWorriorController), true)]
	[InlineData("Skelleton", typeof(CSkelletonController), true)]
	[InlineData("SkelletonArcher", typeof(CSkelletonArcher), true)]
	[InlineData("LittleBat", typeof(CLittleBat), false)]
	[InlineData("GreenMushroom", typeof(CGreenMushroom), true)]
	[InlineData("Piranha", typeof(CPiranhaController), true)]
	[InlineData("JellyFish", typeof(CJellyFishController), true)]
	[InlineData("MiniCrab", typeof(CMiniCrabController), true)]
	public void MobsTakeHitPointsAttackAndGoldFromTheirMonsterTableRowAndAQuestsMobComesOnce(string name, Type kind, bool quest)
	{
		Stage();
		Player(5);
		InterfaceNonePlayer mob = Mob(kind, name, 0, "Idle", "Run");
		InterfaceNonePlayer done = Mob(kind, name, 0, "Idle", "Run");
		done.questIndex = "item_0002";
		CPlayerData.Instance.finishquests.Add("item_0002");
		Host.Run(1);

		int[] row = CGameSystemManager.Instance.getMobData(name);
		Assert.Equal(row[0], mob.maxhitpoint);
		Assert.Equal(row[0], mob.getHitPoint());
		Assert.Equal(row[1], mob.atk);
		Assert.Equal(row[2], mob.regist);
		Assert.Equal(row[3], mob.gold.transform.Find("1").GetComponent<CGoldController>().totalgold);
		Assert.All(mob.GetComponentsInChildren<CObjects>(true), o => Assert.Equal(row[1], o.atk));
		Assert.Equal(!quest, done.gameObject.activeSelf);
		Clean();
	}

	[Fact]
	public void MobNamedOtherThanItsMonsterTableRowStopsInItsStart()
	{
		Stage();
		Player(5);
		var mob = Mob<CSimpleMob>("SimpleMob(Clone)", 0, "Idle");
		Host.Run(1);
		Assert.Contains(Host.Exceptions, e => (e.InnerException ?? e) is NullReferenceException);
		Assert.Equal(0, mob.atk);
	}

	[Fact]
	public void SkelletonChasesThePlayerAttacksAndRisesAgainAfterDying()
	{
		Stage();
		GameObject player = Player(3);
		var mob = Mob<CSkelletonController>("Skelleton", 0, "Idle", "Run", "Attack", "Damage", "Dead", "Revive");
		mob.waittime = 100;
		mob.movespeed = 1;
		mob.activedistance = 10;
		mob.revivetime = 0;
		Transform body = mob.transform.Find("Body");
		Animation animation = body.GetComponent<Animation>();
		Host.Run(1);

		// the player in sight: it runs to him and, within 1.6, attacks
		mob.SendMessage("OnTriggerStay", Trigger(player));
		Host.Run(5);
		Assert.True(animation.IsPlaying("Run"));
		Assert.Equal(2f, body.GetComponent<Rigidbody>().velocity.x, 3);
		Host.Run(25);
		Assert.True(animation.IsPlaying("Attack"));
		Assert.InRange(body.position.x, 1.3f, 1.5f);

		// struck down it drops its gold, lies dead, then rises with its hit points whole
		Strike(player, body.GetComponent<Collider>(), 200);
		Assert.True(animation.IsPlaying("Dead"));
		Assert.True(GameObject.Find("Gold(Clone)") != null);
		Host.Run(35);
		Assert.True(animation.IsPlaying("Revive"));
		Host.Run(35);
		Assert.True(animation.IsPlaying("Idle"));
		Assert.Equal(150, mob.getHitPoint());
		Assert.False(mob.hpbar.transform.parent.gameObject.activeSelf);
		Clean();
	}

	[Fact]
	public void ArcherShootsPooledArrowsAtThePlayerThatStopOnTheGround()
	{
		Stage();
		GameObject player = Player(-4);
		var archer = Mob<CSkelletonArcher>("SkelletonArcher", 0, "Idle", "Attack", "Attack2");
		Transform pool = TestScene.Child(new GameObject("ObjectPool"), "Copyed/Arrow").transform;
		for (int i = 0; i < 2; i++)
		{
			GameObject arrow = TestScene.Child(pool.gameObject, "Arrow" + i);
			arrow.SetActive(false);
			arrow.AddComponent<Rigidbody>().useGravity = i == 1; // the arc arrow falls, the straight one flies level
			GameObject image = TestScene.Child(arrow, "Image");
			image.tag = "EnemyBullet";
			image.AddComponent<BoxCollider>().isTrigger = true;
			image.AddComponent<CArrowComponent>().isArc = i == 1;
		}
		archer.bullet1 = archer.bullet2 = pool;
		archer.startingPoints.Add(TestScene.Child(archer.gameObject, "Body/Point").transform);
		archer.startingPoints[0].localPosition = Vector3.up;
		archer.startingPoints[0].localEulerAngles = new Vector3(0, 0, -30); // tilted towards the player it faces
		Host.Run(1);

		// the player in range: it turns to him and draws; its animation looses the arrow
		archer.SendMessage("OnTriggerStay", Trigger(player));
		Assert.True(archer.transform.Find("Body").GetComponent<Animation>().IsPlaying("Attack"));
		archer.SendMessage("shot");
		Transform shot = pool.GetChild(0);
		Assert.True(shot.gameObject.activeSelf);
		Assert.Equal(new Vector3(0, 1, 0), shot.position);
		Assert.Equal(12, shot.Find("Image").GetComponent<CArrowComponent>().atk);
		Host.Run(15);
		Assert.InRange(shot.position.x, -2.1f, -1.6f);

		// it flies through other monsters and stops on the ground
		new GameObject("Mob") { tag = "Enemy" }.AddComponent<BoxCollider>().transform.position = shot.position;
		Host.Run(2);
		Assert.True(shot.gameObject.activeSelf);
		new GameObject("GroundTile") { tag = "Ground" }.AddComponent<BoxCollider>().transform.position = shot.position;
		Host.Run(2);
		Assert.False(shot.gameObject.activeSelf);

		// the arc archer lobs the next free arrow up and towards the player
		archer.Type = CSkelletonArcher.WeaponeType.Arc;
		archer.SendMessage("shot");
		Transform lob = pool.GetChild(0);
		Assert.True(lob.gameObject.activeSelf);
		Vector3 v = lob.GetComponent<Rigidbody>().velocity;
		Assert.True(v.x < 0 && v.y > 0, "lobbed up towards the player: " + v);
		Clean();
	}

	[Theory]
	[InlineData("CBossFirst", "dead")]
	[InlineData("CBossSimple", "Dead")]
	[InlineData("CCatcherBoss", "Dead")]
	[InlineData("CBossDoctor", "Dead")]
	[InlineData("CGolem", "Golem_Destroy")]
	public void BeatenBossFadesOutAndStartsItsClearDirectionWithThePrincessItHeld(string kind, string dead)
	{
		Stage();
		GameObject player = Player(6);
		GameObject end;
		InterfaceNonePlayer boss = Boss(kind, Direction(out end));
		Animation animation = boss.GetComponentsInChildren<Animation>().First(a => a.GetClipCount() > 0);
		Host.Run(1);

		CPlayerData.Instance.laptime = 61000;
		Strike(player, boss.GetComponentsInChildren<Collider>().First(c => c.tag == "Enemy"), 1000);
		Assert.True(animation.IsPlaying(dead));
		Assert.Equal(0f, boss.hpbar.fillAmount);
		Assert.Equal(kind == "CBossDoctor" ? 0 : 61000, CPlayerData.Instance.finishlaptime); // the doctor keeps no time
		Host.Run(35);
		Assert.True(Camera.main.GetComponent<Animation>().IsPlaying("FadeOut"));
		Assert.False(end.activeSelf);
		Host.Run(35);
		Assert.True(end.activeSelf);
		Assert.True(CPlayerData.Instance.ispause);
		Host.Run(2);
		Assert.Equal("P01", CPrincessInGame.Instance.index);
		Assert.True(CPrincessInGame.Instance.transform.Find("Body/Body").GetComponent<Animation>().IsPlaying("PrinRun"));
		Clean();
	}

	[Fact]
	public void BossWithThePrincessRescuedAlreadyShowsTheResultInstead()
	{
		Stage();
		GameObject player = Player(6);
		GameObject end;
		InterfaceNonePlayer boss = Boss("CBossFirst", Direction(out end));
		CPlayerData.Instance.princess.Add("P01");
		Host.Run(1);

		Strike(player, boss.transform.Find("Body").GetComponent<Collider>(), 1000);
		Host.Run(35);
		Assert.True(GameObject.Find("UICamera").transform.Find("PopUpUI/Result_T").gameObject.activeSelf);
		Assert.True(CPlayerData.Instance.ispause);
		Assert.False(Camera.main.GetComponent<Animation>().isPlaying);
		Assert.False(end.activeSelf);
		Clean();
	}

	[Fact]
	public void SpiderBossWalksDropsFiresClimbsAndSummonsSpidersUntilTheyAreGone()
	{
		Stage();
		GameObject player = Player(6);
		CBossController spider = Spider();
		var phase = spider.GetComponentInChildren<CSpiderPhase1>();
		Rigidbody body = spider.GetComponent<Rigidbody>();
		Host.Run(2);

		// it walks over to where it drops, then falls
		Assert.False(phase.Patterns[0].gameObject.activeSelf);
		Assert.Equal(-2f, body.velocity.x, 3);
		Until(() => body.useGravity);
		Assert.InRange(spider.transform.position.x, -3.5f, -2.5f);

		// on the ground it fires its barrage twice, unhurt by the sword meanwhile (a "BossDummy")
		spider.SendMessage("OnTriggerEnter", Ground());
		Assert.Equal("BossDummy", phase.coll.tag);
		Assert.False(body.useGravity);
		Host.Run(1);
		Assert.True(phase.Patterns[2].Find("Barrage/0").gameObject.activeSelf);

		// then climbs back up to its line, hides and summons its spiders
		Until(() => phase.Patterns[3].gameObject.activeSelf);
		Assert.True(spider.transform.position.y >= 5f);
		Assert.False(spider.transform.Find("Image").gameObject.activeSelf);
		CSmallSpider_Advance[] summoned = spider.transform.root.Find("Copyed/SmallSpider").GetComponentsInChildren<CSmallSpider_Advance>();
		Assert.Equal(2, summoned.Length);
		Assert.All(summoned, s => Assert.Equal(3, s.atk));
		Assert.Equal(new[] { -4f, 4f }, summoned.Select(s => s.transform.position.x).OrderBy(x => x));

		// the spiders struck down, it comes back to walk again
		foreach (CSmallSpider_Advance s in summoned) Strike(player, s.transform.Find("Body").GetComponent<Collider>(), 10);
		Host.Run(2);
		Assert.True(phase.Patterns[0].gameObject.activeSelf);
		Assert.False(phase.Patterns[3].gameObject.activeSelf);
		Assert.Equal("Boss", phase.coll.tag);
		Assert.True(spider.transform.Find("Image").gameObject.activeSelf);
		Clean();
	}

	[Fact]
	public void SpiderBossTurnsToItsNextPhaseAtItsHitPointCutAndDivesThenDiesWithItsLastHitPoint()
	{
		Stage();
		GameObject player = Player(6);
		CBossController spider = Spider();
		var first = spider.GetComponentInChildren<CSpiderPhase1>();
		var second = spider.GetComponentsInChildren<CSpiderPhase2>(true).Single();
		Collider coll = spider.GetComponent<Collider>();
		Host.Run(1);

		// 30 of 100: its bar shrinks, the first phase goes on
		Strike(player, coll, 30);
		Assert.Equal(70, spider.getHitPoint());
		Vector3[] bar = spider.hpbar.meshfillter.mesh.vertices;
		Assert.Equal(0.2f, bar[1].x, 3);
		Assert.Equal(0.2f, bar[2].x, 3);
		Assert.Equal(0.7f, spider.hpbar.meshfillter.mesh.uv[1].x, 3);
		Assert.True(spider.transform.Find("Effect").gameObject.activeSelf);
		Assert.True(first.gameObject.activeSelf);

		// down to 40 %, under the first phase's cut of 50 %: the second phase
		Strike(player, coll, 30);
		Assert.False(first.gameObject.activeSelf);
		Assert.True(second.gameObject.activeSelf);
		Host.Run(1);
		Assert.True(second.startOnActive.activeSelf);

		// it dives from its line at one of its places, stops on the ground, climbs back and the next dive comes
		Thread.Sleep(120);
		Until(() => second.Patterns.Any(d => d.gameObject.activeSelf));
		CDivePattern dive = second.Patterns.Single(d => d.gameObject.activeSelf);
		Assert.Equal(5f, spider.transform.position.y, 3);
		Assert.Contains(spider.transform.position.x, second.AppearPostion.Select(t => t.position.x));
		Host.Run(1);
		Assert.True(spider.GetComponent<Rigidbody>().useGravity);
		spider.SendMessage("OnTriggerEnter", Ground());
		Assert.Equal("BossDummy", coll.tag);
		Until(() => !dive.gameObject.activeSelf);
		Assert.True(spider.transform.position.y >= 5f);
		Thread.Sleep(120);
		Until(() => second.Patterns.Any(d => d.gameObject.activeSelf));
		Assert.Equal("Boss", coll.tag);
		Assert.Single(second.Patterns, d => d.gameObject.activeSelf && d != dive);

		// its last 40 end it, and what it held goes with it
		Strike(player, coll, 40);
		Assert.False(spider.gameObject.activeSelf);
		Assert.All(spider.deactivity, d => Assert.False(d.activeSelf));
		Clean();
	}

	// Struck down, each kind dies as its code says: after its dying animation, or at once (null).
	[Theory]
	[InlineData("CGreenMushroom", "10026_hit")]
	[InlineData("CRedMushroom", "10001_hit")]
	[InlineData("CFrogMonster", "3010_hit")]
	[InlineData("CFrogController", "frog_hit")]
	[InlineData("CGhostController", "ghost_death")]
	[InlineData("CGolemField", "golemfield_death")]
	[InlineData("CWyvernController", "wyvern_death")]
	[InlineData("CBaseMob", "Hit")]
	[InlineData("CPiranhaController", "Dead")]
	[InlineData("CJellyFishController", "Dead")]
	[InlineData("CMiniCrabController", "Dead")]
	[InlineData("CRage_Spirits", "Gaurd")]
	[InlineData("CLittleBat", null)]
	[InlineData("CEnemyBat", null)]
	[InlineData("CHumonoidMob", null)]
	[InlineData("CSmallSpider", null)]
	public void EachKindStruckDownDiesAsItsCodeSays(string kind, string dying)
	{
		Stage();
		GameObject player = Player(5);
		InterfaceNonePlayer mob = Kind(kind);
		Host.Run(1);

		Strike(player, mob.transform.Find("Body").GetComponent<Collider>(), 1000);
		if (dying != null)
		{
			Assert.True(Playing(mob.gameObject, dying), kind + " plays " + dying);
			Host.Run(1);
			Assert.False(mob == null);
			Host.Run(35);
		}
		else Host.Run(1);
		Assert.True(mob == null, kind + " is gone");
		Clean();
	}

	// The player in their trigger: they turn to him and attack, and the attack over, go back to what they did.
	[Theory]
	[InlineData("CGreenMushroom", "10026_attack", "10026_idle")]
	[InlineData("CFrogMonster", "3010_attack", "3010_idle")]
	[InlineData("CGolemField", "golemfield_attack", "golemfield_idle")]
	public void MobsAttackThePlayerInTheirTrigger(string kind, string attack, string after)
	{
		Stage();
		GameObject player = Player(5);
		InterfaceNonePlayer mob = Kind(kind);
		Host.Run(1);
		player.GetComponent<CPlayerController>().isnonecontroll = true;

		mob.SendMessage("OnTriggerStay", Trigger(player));
		Assert.True(Playing(mob.gameObject, attack), kind + " plays " + attack);
		Host.Run(35);
		Assert.True(Playing(mob.gameObject, after), kind + " goes back to " + after);
		// the frog's tongue lets the player go
		if (mob is CFrogMonster) Assert.False(player.GetComponent<CPlayerController>().isnonecontroll);
		Clean();
	}

	[Fact]
	public void PiranhaDashesAtThePlayerAndSwimsBackAfterMeetingTheGround()
	{
		Stage();
		GameObject player = Player(5);
		InterfaceNonePlayer fish = Kind("CPiranhaController");
		Transform body = fish.transform.Find("Body");
		Host.Run(1);
		Vector3 start = body.position;

		fish.SendMessage("OnTriggerStay", Trigger(player));
		Host.Run(10);
		Assert.Equal(5f, body.GetComponent<Rigidbody>().velocity.x, 3);
		Assert.True(body.position.x > start.x + 1);

		fish.SendMessage("OnCollisionEnter", new Collision(Ground()));
		Assert.True(Playing(fish.gameObject, "Idle"));
		Until(() => Playing(fish.gameObject, "Run"));
		Assert.Equal(start, body.position);
		Assert.True(body.GetComponent<CPathFallow_Rot>().isablemove);
		Clean();
	}

	[Fact]
	public void MiniCrabShootsAtThePlayerFromItsPool()
	{
		Stage();
		GameObject player = Player(5);
		var crab = (CMiniCrabController)Kind("CMiniCrabController");
		for (int i = 0; i < 3; i++) TestScene.Add<CObjects>(crab.objectpool.gameObject, "Bubble" + i).gameObject.SetActive(false);
		Host.Run(1);

		crab.SendMessage("OnTriggerStay", Trigger(player));
		crab.SendMessage("shot");
		Host.Run(1);
		Transform shot = crab.objectpool.GetChild(0);
		Assert.True(shot.gameObject.activeSelf);
		Assert.Equal(crab.transform.Find("Coll").position, shot.position);
		Assert.Equal(1f, shot.GetComponent<CObjects>().direction.x, 3);
		Assert.False(crab.objectpool.GetChild(1).gameObject.activeSelf);
		Assert.Equal(0f, crab.GetComponent<Animation>()["Attack"].speed);
		Clean();
	}

	[Fact]
	public void GolemFieldRaisesAStoneUnderThePlayer()
	{
		Stage();
		GameObject player = Player(5);
		var golem = (CGolemField)Kind("CGolemField");
		Host.Run(1);

		golem.SendMessage("OnTriggerStay", Trigger(player));
		golem.SendMessage("gettarget");
		player.transform.position = new Vector3(7, 0, 0);
		golem.SendMessage("risestone");
		GameObject stone = GameObject.Find("Stone(Clone)");
		Assert.Equal(new Vector3(5, -1, 0), stone.transform.position);
		Clean();
	}

	[Fact]
	public void JellyFishSwimsAndShocksThePlayerAfterItsWait()
	{
		Stage();
		GameObject player = Player(5);
		var jelly = (CJellyFishController)Kind("CJellyFishController");
		jelly.wait = 0.05f;
		jelly.electronic = 0.05f;
		Host.Run(2);
		Assert.Equal(-5f, jelly.GetComponent<Rigidbody>().velocity.x, 3);

		// the player near: it charges for its wait, then shocks him while its charge lasts
		jelly.SendMessage("OnTriggerStay", Trigger(player));
		Thread.Sleep(60);
		Host.Run(2);
		jelly.SendMessage("OnTriggerStay", Trigger(player));
		Assert.True(jelly.transform.Find("NewEffect").gameObject.activeSelf);
		Assert.True(Playing(jelly.gameObject, "Attack"));
		Host.Run(1);
		Assert.True(jelly.GetComponent<Rigidbody>().isKinematic);
		Thread.Sleep(60);
		Host.Run(2);
		Assert.False(jelly.transform.Find("NewEffect").gameObject.activeSelf);
		Assert.True(Playing(jelly.gameObject, "Idle"));
		Assert.False(jelly.GetComponent<Rigidbody>().isKinematic);
		Clean();
	}

	[Fact]
	public void RedMushroomRollsAfterThePlayerAndLunges()
	{
		Stage();
		GameObject player = Player(5);
		var red = (CRedMushroom)Kind("CRedMushroom");
		red.movespeed = 3;
		Host.Run(1);

		red.SendMessage("OnTriggerStay", Trigger(player));
		Assert.False(red.GetComponent<CPathFallow>().enabled);
		Assert.True(Playing(red.gameObject, "10001_idletoroll"));
		Host.Run(35);
		Assert.Equal(3f, red.GetComponent<Rigidbody>().velocity.x, 3);
		Assert.Equal(180f, red.transform.localEulerAngles.y, 3);
		Until(() => Playing(red.gameObject, "10001_attack"));
		Assert.InRange(red.transform.position.x, 2.9f, 3.2f);

		// the player gone, it rolls off to patrol
		red.SendMessage("OnTriggerExit", Trigger(player));
		Assert.True(Playing(red.gameObject, "10001_idletoroll"));
		Clean();
	}

	[Fact]
	public void GhostAppearsAtATouchDashesAtThePlayerAndFleesWhenHit()
	{
		Stage();
		GameObject player = Player(3);
		var ghost = (CGhostController)Kind("CGhostController");
		Rigidbody body = ghost.transform.Find("Body").GetComponent<Rigidbody>();
		Host.Run(1);

		ghost.SendMessage("OnCollisionStay", new Collision(player.GetComponent<Collider>()));
		Assert.False(ghost.GetComponent<BoxCollider>().enabled);
		Assert.True(Playing(ghost.gameObject, "ghost_appear"));
		Host.Run(35);
		Assert.True(Playing(ghost.gameObject, "ghost_idle"));
		Assert.True(body.GetComponent<CPathFallow>().isablemove);

		// the player within its bounds: it dashes at him part way through its attack
		ghost.SendMessage("checkPlayer", player.transform.position);
		Assert.True(Playing(ghost.gameObject, "ghost_attack"));
		Host.Run(15);
		Assert.True(body.velocity.x > 0, "dashes at the player: " + body.velocity);

		// hit, it flees and drops, until it is back on the ground
		Strike(player, body.GetComponent<Collider>(), 10);
		Assert.Equal(40, ghost.getHitPoint());
		Assert.True(Playing(ghost.gameObject, "ghost_hit"));
		Host.Run(35);
		Assert.True(Playing(ghost.gameObject, "ghost_runaway"));
		Host.Run(35);
		Assert.True(body.useGravity);
		ghost.SendMessage("onGround");
		Assert.True(Playing(ghost.gameObject, "ghost_idle"));
		Clean();
	}

	[Fact]
	public void LittleBatSwoopsAtThePlayerAndFliesHome()
	{
		Stage();
		GameObject player = Player(5);
		var bat = (CLittleBat)Kind("CLittleBat");
		bat.movespeed = 3;
		Transform body = bat.transform.Find("Body");
		Host.Run(1);

		bat.SendMessage("OnTriggerStay", Trigger(player));
		Assert.False(bat.GetComponent<SphereCollider>().enabled);
		Assert.True(Playing(bat.gameObject, "littlebat_fly"));
		Host.Run(10);
		Assert.Equal(3f, body.GetComponent<Rigidbody>().velocity.x, 3);

		// at the ground it turns back; home, it waits again
		bat.SendMessage("OnTriggerStay", Ground());
		Until(() => bat.GetComponent<SphereCollider>().enabled);
		Assert.Equal(Vector3.zero, body.localPosition);

		// hit, it shows its hit (and then flies home)
		Strike(player, body.GetComponent<Collider>(), 10);
		Assert.Equal(50, bat.getHitPoint());
		Assert.Equal(50f / 60f, bat.hpbar.fillAmount, 3);
		Assert.True(Playing(bat.gameObject, "littlebat_hit"));
		Clean();
	}

	[Fact]
	public void EnemyBatWakesDivesAtThePlayerAndFliesOnFromTheGround()
	{
		Stage();
		GameObject player = Player(3);
		var bat = (CEnemyBat)Kind("CEnemyBat");
		Transform body = bat.transform.Find("Body");
		TestScene.Add<CDetectedCollision>(bat.gameObject, "Body/Detect");
		Host.Run(1);

		bat.SendMessage("OnTriggerStay", player.GetComponent<Collider>());
		Assert.True(Playing(bat.gameObject, "Bat_Idle2"));
		Host.Run(31);
		Assert.True(Playing(bat.gameObject, "Bat_Attack"));
		Thread.Sleep(100);
		Host.Run(1);
		Assert.True(body.position.x > 0.2f, "dives at the player: " + body.position);

		// its feeler meets the ground: it lands and flies on
		body.Find("Detect").gameObject.SendMessage("OnTriggerEnter", Ground());
		Assert.True(Playing(bat.gameObject, "Bat_Landing"));

		// a hit pushes it away from the sword
		float x = body.position.x;
		Strike(player, body.GetComponent<Collider>(), 10);
		Assert.Equal(x - 1, body.position.x, 3);
		Assert.Equal(40, bat.getHitPoint());
		Clean();
	}

	[Fact]
	public void BaseMobJumpsAlongItsPathAndIsKnockedBackByAHit()
	{
		Stage();
		GameObject player = Player(5);
		var mob = (CBaseMob)Kind("CBaseMob");
		mob.jumpCycle = 0.05f;
		Rigidbody body = mob.transform.Find("Body").GetComponent<Rigidbody>();
		Host.Run(2);
		Assert.Equal(-5f, body.velocity.x, 3);
		Thread.Sleep(60);
		Host.Run(2);
		Assert.True(body.velocity.y > 0, "jumps: " + body.velocity);

		Strike(player, body.GetComponent<Collider>(), 10);
		Assert.Equal(40, mob.getHitPoint());
		Assert.Equal(0.8f, mob.hpbar.fillAmount, 3);
		Assert.True(Playing(mob.gameObject, "Hit"));
		Assert.False(body.GetComponent<CPathFallow>().isablemove);
		Assert.Equal(-2f, body.velocity.x, 3);
		Host.Run(35);
		Assert.True(Playing(mob.gameObject, "Run"));
		Assert.True(body.GetComponent<CPathFallow>().isablemove);
		Clean();
	}

	[Fact]
	public void WyvernFliesByBreathingTurnsAtItsRangeAndLeaves()
	{
		Stage();
		GameObject player = Player(-3); // clear of its body where it turns
		var wyvern = (CWyvernController)Kind("CWyvernController");
		wyvern.moverange = 1;
		wyvern.repeatcount = 1;
		wyvern.direction = Vector3.left;
		Transform body = wyvern.transform.Find("Body");
		Host.Run(1);

		wyvern.SendMessage("OnTriggerStay", player.GetComponent<Collider>());
		Assert.True(Playing(wyvern.gameObject, "wyvern_breath"));
		Host.Run(1);
		Assert.Equal(0f, body.GetComponent<Rigidbody>().velocity.x);
		wyvern.breath.SetActive(true);
		Until(() => body.position.x < -1);
		Assert.Equal(-2f, body.GetComponent<Rigidbody>().velocity.x, 3);

		// past its range it turns back once, a second after it came; past it again it leaves
		Thread.Sleep(1000);
		Host.Run(1);
		Assert.Equal(1f, wyvern.direction.x);
		Until(() => wyvern == null);
		Clean();
	}

	[Fact]
	public void RageSpiritChasesAttacksAndBlindsThePlayerAsItDies()
	{
		Stage();
		GameObject player = Player(5);
		var rage = (CRage_Spirits)Kind("CRage_Spirits");
		Host.Run(2);
		Assert.Equal(5f, rage.GetComponent<Rigidbody>().velocity.x, 3);

		rage.SendMessage("OnTriggerStay", Trigger(player));
		Assert.Equal(0f, rage.GetComponent<Rigidbody>().velocity.x);
		Assert.True(Playing(rage.gameObject, "Idle"));
		Host.Run(31);
		Assert.True(Playing(rage.gameObject, "Attack"));
		Host.Run(31);
		Assert.True(Playing(rage.gameObject, "Run"));

		// struck down it guards while it fades, and the player in it then is blinded
		Strike(player, rage.transform.Find("Body").GetComponent<Collider>(), 1000);
		Assert.True(GameObject.Find("DeathEffect(Clone)") != null);
		rage.SendMessage("OnTriggerStay", Trigger(player));
		Transform blind = Camera.main.transform.Find("Blind");
		Assert.True(blind.gameObject.activeSelf);
		Thread.Sleep(50);
		Host.Run(2);
		Assert.True(blind.GetComponent<SpriteRenderer>().color.a > 0);
		Host.Run(35);
		Assert.True(rage == null);
		Clean();
	}

	[Fact]
	public void ElegatorTrapStunsThePlayerForASecondAndBreaksOnlyASecondApart()
	{
		Stage();
		GameObject player = Player(2); // beside it, clear of its body
		var trap = (CElegatorMonsterTrap)Kind("CElegatorMonsterTrap");
		Host.Run(1);
		CPlayerController controller = player.GetComponent<CPlayerController>();

		// the player steps in: its jaws play, and closed ("1" shown) they hold him
		trap.SendMessage("OnTriggerStay", Trigger(player));
		Assert.True(trap.GetComponent<Animation>().isPlaying);
		trap.transform.Find("1").gameObject.SetActive(true);
		player.GetComponent<Rigidbody>().velocity = Vector3.one;
		trap.SendMessage("OnTriggerStay", Trigger(player));
		Assert.Equal(Vector3.zero, player.GetComponent<Rigidbody>().velocity);
		Host.Run(1);
		Assert.True(CPlayerData.Instance.issturn);
		Assert.True(controller.isnonecontroll);

		// the sword does nothing in its first second; a second on, the stun is over and it breaks
		Strike(player, trap.transform.Find("Body").GetComponent<Collider>(), 1000);
		Assert.Equal(50, trap.getHitPoint());
		Thread.Sleep(1050);
		Host.Run(2);
		Assert.False(CPlayerData.Instance.issturn);
		Assert.False(controller.isnonecontroll);
		Strike(player, trap.transform.Find("Body").GetComponent<Collider>(), 1000);
		Assert.Equal(trap.transform.Find("0").position, GameObject.Find("Splash(Clone)").transform.position);
		Host.Run(1);
		Assert.True(trap == null);
		Clean();
	}

	[Fact]
	public void WaterElementalPullsThePlayerInWhileItsWhirlpoolLasts()
	{
		Stage();
		GameObject player = Player(3);
		var water = (CWaterElemental)Kind("CWaterElemental");
		water.delaytime = 0.05f;
		water.attacktime = 0.3f;
		GameObject whirl = water.transform.Find("Attack").gameObject;
		Host.Run(1);
		Assert.False(whirl.activeSelf);

		Thread.Sleep(60);
		Host.Run(2);
		Assert.True(whirl.activeSelf);
		water.SendMessage("OnTriggerStay", player.GetComponent<Collider>());
		Assert.True(player.GetComponent<CPlayerController>().isnonecontroll);
		Assert.Equal(-10f, player.GetComponent<Rigidbody>().velocity.x, 3);
		Assert.Equal(0f, player.GetComponent<Rigidbody>().velocity.y, 3);

		Thread.Sleep(350);
		Host.Run(2);
		Assert.False(whirl.activeSelf);
		Assert.False(player.GetComponent<CPlayerController>().isnonecontroll);

		// the sword does not hurt it
		Strike(player, water.transform.Find("Body").GetComponent<Collider>(), 1000);
		Assert.Equal(50, water.getHitPoint());
		Clean();
	}

	[Fact]
	public void BubbleRisesGrowingAndPopsAtATouch()
	{
		Stage();
		Player(5);
		var bubble = (CBubbleType)Kind("CBubbleType");
		bubble.direction = Vector3.up;
		Host.Run(1);
		bubble.reset();
		Host.Run(3);
		Assert.Equal(Vector3.up, bubble.GetComponent<Rigidbody>().velocity);
		Assert.True(bubble.transform.localScale.x > 0.1f);
		Assert.Equal(1, bubble.getHitPoint());

		bubble.SendMessage("OnCollisionStay", new Collision(Ground()));
		Assert.False(bubble.gameObject.activeSelf);
		Assert.True(GameObject.Find("Effect(Clone)") != null);
		Assert.Equal(0.1f, bubble.transform.localScale.x, 3);
		Clean();
	}

	[Fact]
	public void HumonoidMobFiresItsPatternsTiresAndTeleportsAfterAttacking()
	{
		Stage();
		GameObject player = Player(5);
		var ted = (CHumonoidMob)Kind("CHumonoidMob");
		ted.tiredtime = 0.4f;
		Transform body = ted.transform.Find("Body");
		Host.Run(1);

		// its patterns fire by their times, then it tires for half its tired time
		Thread.Sleep(60);
		Host.Run(2);
		Assert.True(ted.pattern[0].gameObject.activeSelf);
		Thread.Sleep(400);
		Host.Run(2);
		Assert.True(body.Find("Ani/1").gameObject.activeSelf);
		Assert.False(body.Find("BarrageA_1").gameObject.activeSelf);
		Thread.Sleep(250);
		Host.Run(2);
		Assert.True(body.Find("Ani/0").gameObject.activeSelf);
		Assert.True(body.Find("BarrageA_1").gameObject.activeSelf);

		// the player beside it (its collider lets him by, as the game's "TedColl" does): it strikes, then is gone
		// to one of its points, facing him
		foreach (Collider c in player.GetComponentsInChildren<Collider>()) Physics.IgnoreCollision(c, body.GetComponent<Collider>());
		player.transform.position = new Vector3(0.5f, 0, 0);
		Host.Run(1);
		Assert.True(body.Find("Ani/2").gameObject.activeSelf);
		Assert.True(body.Find("effect").gameObject.activeSelf);
		Host.Run(35);
		Assert.Equal(new Vector3(-8, 0, 0), ted.transform.position);
		Assert.Equal(180f, ted.transform.eulerAngles.y, 3);
		Assert.Equal(-1, body.Find("BarrageA_1/0").GetComponent<CBarrage_R>().dir);

		// its bar shows the hit
		Strike(player, body.GetComponent<Collider>(), 10);
		Assert.Equal(0.3f, ted.hpbar.meshfillter.mesh.vertices[1].x, 3);
		Clean();
	}

	[Theory]
	[InlineData("CSmallSpider")]
	[InlineData("CSmallSpider_Advance")]
	public void SmallSpiderShootsFromThePoolWhenThePlayerIsNearAndRecoversFromAHit(string kind)
	{
		Stage();
		GameObject player = Player(5);
		var spider = Kind(kind);
		spider.direction = Vector3.left;
		Set(spider, "reloadtime", 0.2f);
		Transform pool = TestScene.Child(new GameObject("ObjectPool"), "Copyed/Bullet_G").transform;
		for (int i = 0; i < 2; i++)
		{
			GameObject bullet = TestScene.Child(pool.gameObject, "Web" + i);
			bullet.SetActive(false);
			bullet.AddComponent<Rigidbody>().useGravity = false;
			bullet.AddComponent<CObjects>();
		}
		Host.Run(1);

		spider.SendMessage("OnTriggerStay", player.GetComponent<Collider>());
		Thread.Sleep(250);
		Host.Run(2);
		Assert.True(Playing(spider.gameObject, "Attack"));
		Transform web = pool.GetChild(0);
		Until(() => web.gameObject.activeSelf);
		Assert.Equal(spider.transform.Find("Body/point").position, web.position);
		Assert.Equal(1, web.GetComponent<CObjects>().atk);
		Assert.Equal(10f, web.GetComponent<Rigidbody>().velocity.x, 3);
		Host.Run(20);
		Assert.True(Playing(spider.gameObject, "Idle"));

		// a hit pushes it back; it shoots again once its colour is back
		Transform body = spider.transform.Find("Body");
		Strike(player, body.GetComponent<Collider>(), 10);
		Assert.Equal(-1f, body.position.x, 3);
		Thread.Sleep(250);
		Until(() => Playing(spider.gameObject, "Attack"));

		// the player running into it (in a stage's holder) leaves its hit points as they are, so the 40 left fell it
		spider.transform.parent = new GameObject("Monsters").transform;
		player.SendMessage("OnTriggerStay", body.GetComponent<Collider>());
		Strike(player, body.GetComponent<Collider>(), 40);
		Host.Frame();
		Assert.True(spider == null);
		Clean();
	}

	// A boss's barrage fires ShotSlice bullets round from the pool "Copyed/<bullet>" under its root; the bullets
	// fly their way and vanish on the player. CBarrage_N fires once a showing; CBerrage fires every reload.
	[Theory]
	[InlineData(typeof(CBarrage_N), false)]
	[InlineData(typeof(CBerrage), true)]
	public void BarrageFiresItsSliceOfPooledBulletsRound(Type kind, bool firesAgain)
	{
		Stage();
		GameObject player = Player(6);
		var shooter = new GameObject("Boss");
		shooter.SetActive(false);
		GameObject prefab = TestScene.Child(shooter, "Prefabs/Bullet");
		for (int i = 0; i < 8; i++)
		{
			GameObject bullet = TestScene.Child(shooter, "Copyed/Bullet/" + i);
			bullet.SetActive(false);
			bullet.tag = "EnemyBullet";
			bullet.AddComponent<Rigidbody>().useGravity = false;
			bullet.AddComponent<CObjects>();
		}
		var barrage = (MonoBehaviour)TestScene.Child(shooter, "Body/Barrage").AddComponent(kind);
		barrage.transform.position = new Vector3(0, 2, 0);
		Set(barrage, "bullet", prefab);
		Set(barrage, "reloadTime", 0.2f);
		Set(barrage, "damage", 5);
		shooter.SetActive(true);
		Host.Run(1);

		Thread.Sleep(250);
		Host.Run(2);
		Transform pool = shooter.transform.Find("Copyed/Bullet");
		CObjects[] fired = pool.GetComponentsInChildren<CObjects>();
		Assert.Equal(4, fired.Length);
		Assert.All(fired, b => Assert.Equal(5, b.atk));
		Assert.Equal(new[] { new Vector3(0, 5, 0), new Vector3(-5, 0, 0), new Vector3(0, -5, 0), new Vector3(5, 0, 0) },
			fired.Select(b => new Vector3(Mathf.Round(b.direction.x), Mathf.Round(b.direction.y), 0)));
		Host.Run(3);
		Assert.True(fired[3].transform.position.x > 0.2f);
		Assert.Equal(firesAgain, barrage.gameObject.activeSelf);

		fired[3].gameObject.SendMessage("OnTriggerStay", player.GetComponent<Collider>());
		Assert.False(fired[3].gameObject.activeSelf);
		if (firesAgain)
		{
			Thread.Sleep(250);
			Host.Run(2);
			Assert.Equal(7, pool.GetComponentsInChildren<CObjects>().Length);
		}
		Clean();
	}

	[Fact]
	public void GolemThrowsASpikeBallThatTheSwordSendsBackToHurtItAndThenJumpsOnThePlayer()
	{
		Stage();
		GameObject player = Player(6);
		player.transform.eulerAngles = new Vector3(0, 180, 0);
		GameObject end;
		var golem = (CGolem)Boss("CGolem", Direction(out end));
		Host.Run(2);
		Assert.Equal(180f, golem.transform.eulerAngles.y, 3);
		Assert.True(GameObject.Find("UICamera/HUD/Canvas2/Resource_tap/HpBar") != null);

		// its spike ball rolls at the player
		golem.SendMessage("shot");
		GameObject ball = GameObject.Find("spikeball");
		Assert.Equal(golem.startpos.position, ball.transform.position);
		Host.Run(3);
		Assert.True(ball.GetComponent<Rigidbody>().velocity.x > 0);

		// the sword sends it back twice as fast and twice as hard, into the golem
		Strike(player, ball.GetComponent<Collider>(), 10);
		Host.Run(1);
		Assert.Equal(-2f, ball.GetComponent<Rigidbody>().velocity.x, 3);
		Assert.Equal(40, ball.GetComponent<CSpikeBall>().returndamage);
		ball.SendMessage("OnTriggerStay", golem.transform.Find("GColl").GetComponent<Collider>());
		Assert.Equal(960, golem.getHitPoint());
		Assert.Equal(0.96f, golem.hpbar.fillAmount, 3);
		Assert.True(golem.GetComponent<Animation>().IsPlaying("Golem_Hit"));
		Host.Run(1);
		Assert.True(ball == null);

		// then it jumps, its shadow follows the player, and it falls (he runs off past its arena's edge, clear of it)
		Until(() => golem.shadow.gameObject.activeSelf);
		player.transform.position = new Vector3(4, 0, 0);
		Host.Run(1);
		Assert.Equal(4f, golem.transform.position.x, 3);
		player.transform.position = new Vector3(12, 0, 0);
		Until(() => golem.GetComponent<Animation>().IsPlaying("Golem_fall"));
		Assert.False(golem.shadow.gameObject.activeSelf);
		Until(() => golem.GetComponent<Animation>().IsPlaying("Golem_idle"));

		// a blow on its armour ("GColl3") only shows "block"
		CCheckWeapontoMob weapon = player.GetComponent<CPlayerController>().weaponecollision;
		weapon.effect = Prefab("Spark");
		weapon.gameObject.SetActive(true);
		weapon.gameObject.SendMessage("OnTriggerEnter", golem.transform.Find("GColl3").GetComponent<Collider>());
		Assert.True(GameObject.Find("Block(Clone)").transform.Find("1/0").gameObject.activeSelf);
		Clean();
	}

	[Fact]
	public void CatcherBossShootsTeleportsAfterTwoHitsAndRainsMissilesThatFallInTurn()
	{
		Stage();
		GameObject player = Player(6);
		GameObject end;
		var catcher = (CCatcherBoss)Boss("CCatcherBoss", Direction(out end));
		Transform body = catcher.transform.Find("Body");
		Host.Run(1);

		// its arrow flies the way it faces
		catcher.SendMessage("shot");
		GameObject arrow = GameObject.Find("Arrow(Clone)");
		Assert.Equal(catcher.attackpoint.position, arrow.transform.position);
		Assert.Equal(-1f, arrow.GetComponent<CArrowComponent>().direction.x);

		// its missiles come down at the target points, each after its turn
		catcher.SendMessage("pointshot");
		CTraceBullet[] missiles = UnityEngine.Object.FindObjectsOfType<CTraceBullet>();
		Assert.Equal(8, missiles.Length);
		Assert.All(missiles, m => Assert.Equal(15f, m.transform.position.y));
		Host.Run(1);
		Assert.Equal(1, missiles.Count(m => m.GetComponent<Rigidbody>().useGravity));

		// two blows and it fades out to the far side
		Strike(player, body.GetComponent<Collider>(), 50);
		Thread.Sleep(250);
		Host.Run(1);
		Strike(player, body.GetComponent<Collider>(), 50);
		Assert.Equal(900, catcher.getHitPoint());
		Assert.True(body.GetComponent<Animation>().IsPlaying("Fading"));
		Host.Run(35);
		Assert.Equal(catcher.points[2].position, body.position);
		Assert.Equal(180f, body.eulerAngles.y, 3);
		Clean();
	}

	[Fact]
	public void DoctorSplitsIntoClonesAfterAQuarterOfItsHitPointsAndTakesOnlyScratchesWhileTheyStand()
	{
		Stage();
		GameObject player = Player(6);
		GameObject end;
		var doctor = (CBossDoctor)Boss("CBossDoctor", Direction(out end));
		doctor.movespeed = 5;
		Transform body = doctor.transform.Find("Body");
		Host.Run(1);

		Strike(player, body.GetComponent<Collider>(), 250);
		Assert.Equal(750, doctor.getHitPoint());
		CBossDoctorClone clone = UnityEngine.Object.FindObjectsOfType<CBossDoctorClone>().SingleOrDefault();
		Assert.Null(clone);
		Thread.Sleep(250);
		Host.Run(1);
		Strike(player, body.GetComponent<Collider>(), 250);
		Assert.Equal(750, doctor.getHitPoint());

		// it lands at one of its points, and its clone shows at the other
		Host.Run(25);
		Thread.Sleep(2050);
		Until(() => doctor.GetComponentInChildren<Animation>().IsPlaying("Idle") && GameObject.Find("DoctorClone(Clone)") != null);
		clone = GameObject.Find("DoctorClone(Clone)").GetComponent<CBossDoctorClone>();
		Host.Run(1);
		Vector3[] points = doctor.points.Select(p => p.position).ToArray();
		Assert.Contains(body.position, points);
		Assert.Contains(clone._nextmove, points);
		Assert.NotEqual(body.position, clone._nextmove);

		// while the clone stands the doctor loses one hit point a blow; the clone falls at one
		Strike(player, body.GetComponent<Collider>(), 250);
		Assert.Equal(749, doctor.getHitPoint());
		Strike(player, clone.transform.Find("Body").GetComponent<Collider>(), 10);
		Assert.True(clone.GetComponent<Animation>().IsPlaying("Dead"));
		Host.Run(35);
		Assert.True(clone == null);
		Thread.Sleep(250);
		Host.Run(1);
		Strike(player, body.GetComponent<Collider>(), 100);
		Assert.Equal(649, doctor.getHitPoint());
		Clean();
	}

	[Fact]
	public void FirstBossWalksAttacksByWhereThePlayerIsAndStrikesWhereHeStands()
	{
		Stage();
		GameObject player = Player(6);
		GameObject end;
		var boss = (CBossFirst)Boss("CBossFirst", Direction(out end));
		boss.attackcycle = 0.05f;
		Transform body = boss.transform.Find("Body");
		var ground = Ground();
		ground.transform.position = new Vector3(6, -3, 0);
		Host.Run(2);
		Assert.Equal(-2f, body.GetComponent<Rigidbody>().velocity.x, 3);

		Thread.Sleep(60);
		Host.Run(2);
		Assert.True(body.GetComponent<Animation>().IsPlaying("attack01"));
		Host.Run(35);
		boss.SendMessage("OnTriggerStay", Trigger(player));
		Thread.Sleep(60);
		Host.Run(2);
		Assert.True(body.GetComponent<Animation>().IsPlaying("attack02"));

		boss.SendMessage("shot");
		GameObject strike = GameObject.Find("Quake(Clone)");
		Assert.Equal(6f, strike.transform.position.x);
		Clean();
	}

	[Fact]
	public void SimpleBossBreathesFireAtAFarPlayer()
	{
		Stage();
		GameObject player = Player(6);
		GameObject end;
		var boss = (CBossSimple)Boss("CBossSimple", Direction(out end));
		boss.fire1.worldVelocity = new Vector3(-3, 0, 0);
		Transform body = boss.transform.Find("Body");
		Host.Run(1);

		for (int i = 0; i < 200 && !body.GetComponent<Animation>().IsPlaying("Attack2"); i++)
		{
			Thread.Sleep(20);
			Host.Run(1);
		}
		Assert.True(body.GetComponent<Animation>().IsPlaying("Attack2"));
		Assert.Equal(3f, boss.fire1.worldVelocity.x);
		Assert.Equal(-1f, body.localScale.x);
		Host.Run(35);
		Assert.True(body.GetComponent<Animation>().IsPlaying("Run"));
		Assert.True(body.GetComponent<CPathFallow>().isablemove);
		Clean();
	}

	[Fact]
	public void ReturnToBodyPassesBlowsAndThePlayerToItsMonsterOnceASwing()
	{
		Stage();
		GameObject player = Player(5);
		var mushroom = Mob<CGreenMushroom>("GreenMushroom", 0, "10026_idle", "10026_attack", "10026_hit");
		mushroom.gameObject.SetActive(false);
		var cap = TestScene.Add<CReturnToBody>(mushroom.gameObject, "Cap");
		cap.root = mushroom;
		cap.questIndex = string.Empty;
		GameObject coll = TestScene.Child(cap.gameObject, "Coll");
		coll.tag = "Enemy";
		coll.AddComponent<BoxCollider>();
		mushroom.gameObject.SetActive(true);
		Host.Run(2);
		Assert.Equal(8, cap.atk);
		Assert.Equal(80, cap.getHitPoint());

		cap.SendMessage("OnTriggerStay", Trigger(player));
		Assert.True(mushroom.GetComponent<Animation>().IsPlaying("10026_attack"));
		Strike(player, coll.GetComponent<Collider>(), 30, 2);
		Assert.Equal(50, mushroom.getHitPoint());
		Host.Run(1);
		Assert.Equal(50, cap.getHitPoint());
		Clean();
	}

	static void Clean()
	{
		Assert.True(Host.Exceptions.Count == 0, string.Join("\n", Host.Exceptions.Select(e => (e.InnerException ?? e).ToString())));
	}

	// ---- the scene ----

	// A stage (StageScene: the player, ground, camera and HUD) with what the monster stages add: the HUD's
	// quest banner and the boss stages' result popup.
	static void Stage()
	{
		StageScene.Build();
		UnityEngine.Random.InitState(3);
		TestScene.Add<Animation>(StageScene.UICamera, "HUD/Canvas2/Resource_tap/Complete");
		TestScene.Child(StageScene.UICamera, "PopUpUI/Result_T").SetActive(false);
	}

	// The player standing at x.
	static GameObject Player(float x)
	{
		GameObject player = StageScene.Player;
		player.transform.position = new Vector3(x, 0, 0);
		return player;
	}

	// The stage's "PlayerTrigger" collider the monsters' triggers meet.
	static Collider Trigger(GameObject player) { return player.transform.Find("PlayerTrigger").GetComponent<Collider>(); }

	// One swing of the player's sword (of the given attack) meeting a monster's collider, as the physics
	// engine reports it: each physics step of the swing while they overlap (stays) sends OnTriggerStay.
	static void Strike(GameObject player, Collider target, int atk, int stays = 1)
	{
		CCheckWeapontoMob weapon = player.GetComponent<CPlayerController>().weaponecollision;
		weapon.gameObject.SetActive(true);
		weapon.atk = atk;
		weapon.removecolls();
		for (int i = 0; i < stays; i++) weapon.gameObject.SendMessage("OnTriggerStay", target);
		weapon.gameObject.SetActive(false);
	}

	// A monster prefab as the stage holds it: the root named as its MonsterTable row, a Body with the animation,
	// rigidbody, path and the "Enemy" collider the sword meets (standing on the body's origin, so at y = 0 it rests
	// on the ground rather than being pushed out of it), the hit point bar, a CObjects attack area and
	// the prefabs of its gold drop, damage numbers and hit effect; plus what each kind finds of its own.
	static T Mob<T>(string name, float x, params string[] clips) where T : InterfaceNonePlayer
	{
		return (T)Mob(typeof(T), name, x, clips);
	}

	static InterfaceNonePlayer Mob(Type kind, string name, float x, params string[] clips)
	{
		var root = new GameObject(name);
		root.SetActive(false);
		root.transform.position = new Vector3(x, 0, 0);
		GameObject body = TestScene.Child(root, "Body");
		Clips(body.AddComponent<Animation>(), clips);
		body.AddComponent<Rigidbody>().useGravity = false;
		body.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
		body.tag = "Enemy";
		CPath path = Path(root, "Path", new Vector3(x - 3, 0, 0), new Vector3(x + 3, 0, 0));
		body.AddComponent<CPathFallow>().Path = path;
		TestScene.Add<CObjects>(root, "Body/AttackArea").gameObject.AddComponent<Rigidbody>().useGravity = false;
		var mob = (InterfaceNonePlayer)root.AddComponent(kind);
		mob.hpbar = TestScene.Add<Image>(root, "HpBar/Bar");
		mob.gold = Gold();
		mob.font = Font();
		mob.questIndex = string.Empty;
		mob.movespeed = 1;
		Set(mob, "effect", Prefab("Effect"));
		if (mob is CGreenMushroom || mob is CJellyFishController || mob is CMiniCrabController || mob is CRedMushroom
			|| mob is CFrogMonster || mob is CGolemField || mob is CElegatorMonsterTrap)
		{
			// these play and move the root itself
			Clips(root.AddComponent<Animation>(), clips);
			root.AddComponent<Rigidbody>().useGravity = false;
			Set(mob, "Path", path);
		}
		if (mob is CGreenMushroom) TestScene.Add<CObjects>(root, "Attack").gameObject.AddComponent<Rigidbody>().useGravity = false;
		if (mob is CPiranhaController)
		{
			body.AddComponent<CPathFallow_Rot>().Path = path;
			TestScene.Child(root, "Detected");
		}
		if (mob is CJellyFishController)
		{
			TestScene.Child(root, "NewEffect");
			Set(mob, "height", Path(root, "Height", new Vector3(x, 2, 0), new Vector3(x, -2, 0)));
		}
		if (mob is CMiniCrabController)
		{
			TestScene.Child(root, "Coll");
			Set(mob, "objectpool", TestScene.Child(root, "Pool").transform);
		}
		if (mob is CRedMushroom red)
		{
			root.AddComponent<CPathFallow>().Path = path;
			red.rolltarget = body.transform;
			red.raypos = body.transform;
		}
		if (mob is CFrogController) Clips(TestScene.Add<Animation>(root, "Body/Frames"), clips);
		if (mob is CGhostController ghost)
		{
			body.GetComponent<Animation>().clip = body.GetComponent<Animation>().GetClip("ghost_appear");
			root.AddComponent<BoxCollider>();
			ghost.leftpoint = TestScene.Child(root, "Left").transform;
			ghost.leftpoint.position = new Vector3(x - 5, 0, 0);
			ghost.rightpoint = TestScene.Child(root, "Right").transform;
			ghost.rightpoint.position = new Vector3(x + 5, 0, 0);
		}
		if (mob is CGolemField field)
		{
			field.path = body.GetComponent<CPathFallow>();
			field.bullet = Prefab("Stone");
			field.referencepoint = TestScene.Child(root, "Floor").transform;
			field.referencepoint.position = new Vector3(x, -1, 0);
		}
		if (mob is CWyvernController wyvern)
		{
			TestScene.Child(root, "Detected");
			wyvern.breath = TestScene.Child(root, "Body/Breath");
			wyvern.breath.SetActive(false);
		}
		if (mob is CBaseMob) Clips(TestScene.Add<Animation>(root, "Body/Image"), clips);
		if (mob is CRage_Spirits rage)
		{
			root.AddComponent<Animator>();
			root.AddComponent<Rigidbody>().useGravity = false;
			TestScene.Child(root, "Viking_Body/Body");
			rage.player = GameObject.Find("Player").transform;
			rage.hiteffect = Prefab("HitEffect");
			rage.deathffect = Prefab("DeathEffect");
		}
		if (mob is CElegatorMonsterTrap trap)
		{
			TestScene.Child(root, "0");
			TestScene.Child(root, "1").SetActive(false);
			trap.effects = Prefab("Splash");
		}
		if (mob is CEnemyBat || mob is CSmallSpider || mob is CSmallSpider_Advance) body.AddComponent<Animator>();
		if (mob is CSmallSpider || mob is CSmallSpider_Advance)
		{
			TestScene.Child(root, "Body/point");
			TestScene.Child(root, "DetectedArea");
			TestScene.Child(root, "Explosion").SetActive(false);
		}
		if (mob is CLittleBat) root.AddComponent<SphereCollider>().isTrigger = true; // what it feels the player by
		if (mob is CHumonoidMob ted)
		{
			foreach (string a in new[] { "0", "1", "2" }) TestScene.Add<Animator>(root, "Body/Ani/" + a).gameObject.SetActive(a == "0");
			TestScene.Child(root, "Body/effect").SetActive(false);
			TestScene.Child(root, "Prefabs/Bullet");
			TestScene.Child(root, "Copyed/Bullet");
			TestScene.Add<CBarrage_R>(root, "Body/BarrageA_1/0").bullet = root.transform.Find("Prefabs/Bullet").gameObject;
			ted.player = GameObject.Find("Player").transform;
			ted.pattern = new List<Transform> { TestScene.Child(root, "Pattern").transform };
			ted.pattern[0].gameObject.SetActive(false);
			ted.time = new List<float> { 0.05f };
			ted.point = new List<Transform> { TestScene.Child(new GameObject("TedPoint"), "P").transform };
			ted.point[0].position = new Vector3(-8, 0, 0);
			ted.hpbar = HitPointMesh(TestScene.Child(root, "HpMesh"));
		}
		if (mob is CWaterElemental water)
		{
			TestScene.Child(root, "Range");
			TestScene.Child(root, "Attack").SetActive(false);
			water.player = GameObject.Find("Player").transform;
		}
		if (mob is CBubbleType)
		{
			root.AddComponent<SpriteRenderer>();
			root.AddComponent<Rigidbody>().useGravity = false;
		}
		root.SetActive(true);
		return mob;
	}

	// A monster of the kind, named as its MonsterTable row where it reads one; the others' prefabs hold their
	// hit points (50 here).
	static InterfaceNonePlayer Kind(string kind)
	{
		string[] clips = {
			"10026_idle", "10026_attack", "10026_hit", "10001_idle", "10001_idletoroll", "10001_rolltoidle", "10001_attack", "10001_hit",
			"3010_idle", "3010_attack", "3010_hit", "frog_idle", "frog_jump", "frog_hit", "ghost_appear", "ghost_idle", "ghost_attack",
			"ghost_hit", "ghost_runaway", "ghost_death", "golemfield_idle", "golemfield_walk", "golemfield_attack", "golemfield_hit",
			"golemfield_death", "wyvern_idle", "wyvern_breath", "wyvern_hit", "wyvern_death", "Idle", "Run", "Attack", "Hit", "Damage", "Dead",
			"littlebat_idle", "littlebat_fly", "littlebat_hit" };
		string name = kind.Substring(1).Replace("Controller", "");
		InterfaceNonePlayer mob = Mob(Type.GetType(kind + ", Assembly-CSharp"), name, 0, clips);
		mob.maxhitpoint = 50;
		return mob;
	}

	static bool Playing(GameObject mob, string state)
	{
		return mob.GetComponentsInChildren<Animation>().Any(a => a.IsPlaying(state))
			|| mob.GetComponentsInChildren<Animator>().Any(a => a.GetCurrentAnimatorStateInfo(0).IsName(state));
	}

	// A boss of the kind, with the clear direction it plays when beaten (the dummy holding the princess index); its
	// "Enemy" collider stands on its origin, as a monster's does.
	static InterfaceNonePlayer Boss(string kind, GameObject dummy)
	{
		var root = new GameObject(kind);
		root.SetActive(false);
		GameObject body = TestScene.Child(root, "Body");
		body.AddComponent<Rigidbody>().useGravity = false;
		var collider = (kind == "CGolem" ? TestScene.Child(root, "GColl") : body).AddComponent<BoxCollider>();
		collider.center = new Vector3(0, 0.5f, 0);
		collider.tag = "Enemy";
		var animation = (kind == "CGolem" ? root : body).AddComponent<Animation>();
		Clips(animation, "Idle", "Run", "dead", "Dead", "Golem_idle", "Golem_Destroy");
		var boss = (InterfaceNonePlayer)root.AddComponent(Type.GetType(kind + ", Assembly-CSharp"));
		boss.maxhitpoint = 1000;
		boss.movespeed = 1;
		boss.hpbar = TestScene.Add<Image>(new GameObject("BossHp"), "Bar");
		boss.font = Font();
		boss.gold = Prefab("Gold");
		boss.questIndex = string.Empty;
		Set(boss, "effect", Prefab("Effect"));
		Set(boss, "attackcycle", 100f);
		Set(boss, "cycle", 100f);
		Set(boss, "dummy", dummy);
		Set(boss, "enddirection", dummy.transform.Find("End").gameObject);
		if (boss is CBossSimple simple)
		{
			body.AddComponent<CPathFallow>();
			simple.fire1 = body.AddComponent<EllipsoidParticleEmitter>();
			Clips(animation, "Attack", "Attack2", "Roar", "Dash");
		}
		if (boss is CGolem stone)
		{
			TestScene.Child(GameObject.Find("UICamera"), "HUD/Canvas2/Resource_tap/HpBar").SetActive(false);
			stone.shadow = TestScene.Child(root, "Shadow").transform;
			stone.shadow.gameObject.SetActive(false);
			TestScene.Child(root, "GColl3").AddComponent<BoxCollider>().tag = "Enemy";
			stone.blockfont = Font();
			stone.blockfont.name = "Block";
			stone.blockfont.transform.Find("1/0").gameObject.AddComponent<SpriteRenderer>();
			stone.startpos = TestScene.Child(root, "Hand").transform;
			stone.startpos.position = new Vector3(0, 1, 0);
			var arena = new GameObject("Arena");
			stone.limit = new List<Transform> { TestScene.Child(arena, "Left").transform, TestScene.Child(arena, "Right").transform };
			stone.limit[0].position = new Vector3(-10, 0, 0);
			stone.limit[1].position = new Vector3(10, 0, 0);
			stone.spike = Prefab("SpikeBall");
			stone.spike.AddComponent<Rigidbody>().useGravity = false;
			stone.spike.AddComponent<SphereCollider>().tag = "EnemyBullet";
			var ball = stone.spike.AddComponent<CSpikeBall>();
			ball.movespeed = 1;
			ball.atk = 20;
			ball.effect = Prefab("Burst");
			Clips(animation, "Golem_Hit", "Golem_jump", "Golem_fall");
		}
		if (boss is CCatcherBoss catcher)
		{
			catcher.attackpoint = TestScene.Child(root, "Body/Bow").transform;
			catcher.attackpoint.position = new Vector3(-1, 1, 0);
			catcher.attack = Prefab("Arrow");
			catcher.attack.AddComponent<Rigidbody>().useGravity = false;
			catcher.attack.AddComponent<CArrowComponent>();
			catcher.missle = Prefab("Missile");
			catcher.missle.AddComponent<Rigidbody>().useGravity = false;
			catcher.missle.AddComponent<CTraceBullet>();
			for (int i = 0; i < 4; i++)
			{
				catcher.points.Add(TestScene.Child(root, "Points/" + i).transform);
				catcher.points[i].position = new Vector3(-9 + 6 * i, 0, 0);
			}
			var targets = new[] { catcher.targetpoint1, catcher.targetpoint2, catcher.targetpoint3 };
			for (int l = 0; l < 3; l++)
				for (int i = 0; i < 4; i++)
				{
					Transform t = TestScene.Child(root, "Targets/" + l + "/" + i).transform;
					t.position = new Vector3(i, 0, 0);
					targets[l].Add(t);
				}
			Clips(animation, "Fading", "Attack01", "Attack02");
		}
		if (boss is CBossDoctor doctor)
		{
			// its clone (created off, shown when the doctor lands) and the three points it and its clones land at (a
			// clone walks in from 5 off its point, so none starts inside the doctor at another)
			GameObject clone = Prefab("DoctorClone");
			clone.AddComponent<Animation>();
			GameObject cloneBody = TestScene.Child(clone, "Body");
			cloneBody.tag = "Enemy";
			cloneBody.AddComponent<BoxCollider>();
			var copy = clone.AddComponent<CBossDoctorClone>();
			copy.root = doctor;
			copy.font = boss.font;
			copy.effect = Prefab("Effect");
			copy.questIndex = string.Empty;
			doctor.clone = clone;
			foreach (float x in new[] { 100f, 120f, 108f })
			{
				Transform point = TestScene.Child(root, "Points/" + x).transform;
				point.position = new Vector3(x, 0, 0);
				doctor.points.Add(point);
			}
			TestScene.Add<CObjects>(root, "Body/Push");
		}
		if (boss is CBossFirst first)
		{
			first.attack = Prefab("Quake");
			Clips(animation, "attack01", "attack02");
		}
		root.SetActive(true);
		return boss;
	}

	// The clear direction of a boss stage: the dummy holding the princess's index (CClearBossDirection) and,
	// off until the boss is beaten, the direction "End" with the princess it frees (CPrincessInGame of the
	// same index, whose body comes from her prefab of that name).
	static GameObject Direction(out GameObject end)
	{
		var dummy = new GameObject("ClearDirection");
		dummy.SetActive(false);
		dummy.AddComponent<CClearBossDirection>().princessidx = "P01";
		end = TestScene.Child(dummy, "End");
		end.SetActive(false);
		var princess = TestScene.Add<CPrincessInGame>(end, "Princess");
		princess.index = "P01";
		GameObject body = TestScene.Child(princess.gameObject, "Body");
		body.AddComponent<Rigidbody>().useGravity = false;
		body.AddComponent<CPathFallow>();
		princess.prefb = Prefab("Princesses");
		TestScene.Add<Animation>(princess.prefb, "P01");
		TestScene.Add<Animation>(princess.prefb, "P02");
		dummy.SetActive(true);
		return dummy;
	}

	// The spider boss: its Body (CBossController, hit through its "Boss" collider) with the hit point mesh,
	// the first phase (walk to a drop place, drop, fire, climb, summon small spiders from its pool) and the
	// second (dives at four places, CDivePattern), each holding its patterns.
	static CBossController Spider()
	{
		var root = new GameObject("Spider");
		root.SetActive(false);
		GameObject body = TestScene.Child(root, "Body");
		body.transform.position = new Vector3(0, 5, 0);
		var rigidbody = body.AddComponent<Rigidbody>();
		rigidbody.useGravity = false;
		var coll = body.AddComponent<BoxCollider>();
		coll.tag = "Boss";
		var boss = body.AddComponent<CBossController>();
		boss.maxhitpoint = 100;
		boss.questIndex = string.Empty;
		TestScene.Add<ParticleSystem>(body, "Effect").gameObject.SetActive(false);
		TestScene.Child(body, "Image");
		boss.hpbar = HitPointMesh(TestScene.Child(body, "HpBar"));
		boss.deactivity = new List<GameObject> { TestScene.Child(root, "Wall") };
		Transform line = TestScene.Child(root, "Line").transform;
		line.position = new Vector3(0, 5, 0);

		var first = TestScene.Add<CSpiderPhase1>(body, "Phase1");
		first.phaseCutHitPointPercent = 50;
		first.timer = new List<float> { 0, 0, 0, 0 };
		first.cutlineposition.Add(line);
		first.body = body.transform;
		first.rigidbpdy = rigidbody;
		first.coll = coll;
		first.AppearPostion = new List<Transform> { TestScene.Child(root, "Drop").transform };
		first.AppearPostion[0].position = new Vector3(-3, 0, 0);
		first.Patterns = Enumerable.Range(0, 4).Select(i => TestScene.Child(root, "Patterns1/" + i).transform).ToList();
		for (int i = 0; i < 2; i++) TestScene.Child(first.Patterns[2].gameObject, "Barrage/" + i).SetActive(false);
		first.Patterns[2].gameObject.SetActive(false);
		first.Patterns[3].gameObject.SetActive(false);
		first.removelogic = first.Patterns[3].gameObject.AddComponent<CheckObjectRemove>();
		var summon = first.Patterns[3].gameObject.AddComponent<CSummonOther>();
		summon.summoncount = 2;
		summon.damage = 3;
		summon.summon = TestScene.Child(root, "Prefabs/SmallSpider");
		summon.points = new List<Transform> { TestScene.Child(root, "Summon/0").transform, TestScene.Child(root, "Summon/1").transform };
		summon.points[0].position = new Vector3(-4, 0, 0);
		summon.points[1].position = new Vector3(4, 0, 0);
		for (int i = 0; i < 2; i++)
		{
			GameObject small = TestScene.Child(root, "Copyed/SmallSpider/" + i);
			small.SetActive(false);
			TestScene.Child(small, "Body").tag = "Enemy";
			TestScene.Add<BoxCollider>(small, "Body");
			TestScene.Add<Animator>(small, "Body");
			TestScene.Child(small, "Body/point");
			TestScene.Child(small, "DetectedArea");
			small.AddComponent<CSmallSpider_Advance>().questIndex = string.Empty;
		}

		var second = TestScene.Add<CSpiderPhase2>(body, "Phase2");
		second.gameObject.SetActive(false);
		second.phaseCutHitPointPercent = 0;
		second.body = body.transform;
		second.coll = coll;
		second.startOnActive = TestScene.Child(root, "Phase2Wall");
		second.startOnActive.SetActive(false);
		second.AppearPostion = new List<Transform>();
		second.Patterns = new List<CDivePattern>();
		for (int i = 0; i < 4; i++)
		{
			Transform place = TestScene.Child(root, "Dive/" + i).transform;
			place.position = new Vector3(4 * i, 0, 0);
			second.AppearPostion.Add(place);
			var dive = TestScene.Add<CDivePattern>(root, "Patterns2/" + i);
			dive.gameObject.SetActive(false);
			dive.body = body.transform;
			dive.rigidbpdy = rigidbody;
			dive.cutlineposition = line;
			dive.timer = new List<float> { 0, 0 };
			TestScene.Child(dive.gameObject, "Warning");
			second.Patterns.Add(dive);
		}
		boss.phase = new InterfaceBossPhase[] { first, second };
		root.SetActive(true);
		return boss;
	}

	// The hit point bar of the bigger monsters: a quad whose right edge CShowHitPoint moves.
	static CShowHitPoint HitPointMesh(GameObject go)
	{
		var bar = go.AddComponent<CShowHitPoint>();
		bar.meshfillter = go.AddComponent<MeshFilter>();
		bar.meshfillter.mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(-0.5f, 0.5f, 0) };
		bar.meshfillter.mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
		return bar;
	}

	// A ground tile whose contact a test sends by hand: it lies under the stage's ground, where no body meets it.
	static Collider Ground()
	{
		var ground = new GameObject("GroundTile") { tag = "Ground" };
		ground.transform.position = new Vector3(0, -10, 0);
		return ground.AddComponent<BoxCollider>();
	}

	// Runs frames until the condition holds (at most 10 s of them).
	static void Until(Func<bool> condition)
	{
		for (int i = 0; i < 300 && !condition(); i++) Host.Run(1);
		Assert.True(condition());
	}

	// A CPath through two points.
	static CPath Path(GameObject root, string name, Vector3 a, Vector3 b)
	{
		var path = TestScene.Add<CPath>(root, name);
		path.Points = new[] { TestScene.Child(root, name + "/0").transform, TestScene.Child(root, name + "/1").transform };
		path.Points[0].position = a;
		path.Points[1].position = b;
		return path;
	}

	static void Clips(Animation animation, params string[] names)
	{
		foreach (string n in names) animation.AddClip(new AnimationClip { name = n }, n);
	}

	static GameObject Prefab(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	// A gold drop of three sizes "1", "2", "3" (the monsters show "1"): each CGoldController shares the
	// monster's gold among its coins.
	static GameObject Gold()
	{
		GameObject gold = Prefab("Gold");
		foreach (string size in new[] { "1", "2", "3" })
		{
			var controller = TestScene.Add<CGoldController>(gold, size);
			var coin = TestScene.Add<CGoldGetDirection>(gold, size + "/Coin");
			coin.gameObject.SetActive(false);
			controller.gold.Add(coin);
		}
		return gold;
	}

	// The damage numbers: a digit "0".."9" under each place "1", "10" … "10000" (the monsters show the copy
	// as it comes, so the prefab is active).
	static GameObject Font()
	{
		var font = new GameObject("Font");
		for (int place = 1; place < 100000; place *= 10)
			for (int d = 0; d < 10; d++)
				TestScene.Child(font, place + "/" + d).SetActive(false);
		return font;
	}

	// Sets a public field the prefab holds, where the kind has it.
	static void Set(object component, string field, object value)
	{
		var f = component.GetType().GetField(field);
		if (f != null) f.SetValue(component, value);
	}
}
