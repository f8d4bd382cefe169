/*
 * Covers stage items: picked gold, chests, random drops, the object pool with its summoner, the
 * remove trigger and CheckObjectRemove. Stage builds a stage through StageScene.Build and hands
 * back the player's trigger, the collider that picks gold. Named finds objects by name, and Digit
 * reads which digit image a place of the HUD gold toggle shows. Most tests run frames with
 * Host.Run and then check positions, active states, player gold and Host.Exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 19: gold, chests, drops and items of a stage. Touches are sent with SendMessage, as the physics engine
// would send them; the objects that touch are kept apart, so that the stand-in engine does not send them as well.
public class ItemTests
{
	// The stage with the player's trigger (what gold and pads feel).
	static Collider Stage(System.Action<GameObject> build)
	{
		StageScene.Build(build);
		return StageScene.Player.transform.Find("PlayerTrigger").GetComponent<Collider>();
	}

	static GameObject[] Named(string name)
	{
		// Unity's FindObjectsOfType skips inactive objects, so Named only sees active ones; hidden
		// drops and effects count as absent.
		return Object.FindObjectsOfType<GameObject>().Where(o => o.name == name).ToArray();
	}

	// The digit image a place of the gold toggle shows.
	static string Digit(int place)
	{
		// Each place shows one active digit child at a time; a place with none active returns
		// null.
		foreach (Transform digit in StageScene.UICamera.transform.Find("HUD/Canvas2/GoldToggle/Fonts/" + place))
			if (digit.gameObject.activeSelf) return digit.name;
		return null;
	}

	[Fact]
	public void PickedGoldFliesToTheGoldToggleAndAddsToTheStageGold()
	{
		Host.Reset();
		CGoldController drop = null;
		// A drop of 101 gold in 2 coins splits into 50 and 51, and the stage's remaining gold
		// starts at 101.
		Collider feet = Stage(stage => drop = StageScene.Drop(stage, "GoldDrop", 101, 2));
		Host.Run(2);
		Assert.Equal(new[] { 50, 51 }, drop.gold.Select(c => c.gold));
		Assert.Equal(101, CPlayerData.Instance.remaingold);
		CGoldGetDirection first = drop.gold[0], second = drop.gold[1];

		// The player's body capsule does not pick the coin; only the trigger returned by Stage
		// starts its "gold_get" flight.
		second.SendMessage("OnTriggerStay", StageScene.Player.GetComponent<CapsuleCollider>());
		Assert.False(second.GetComponent<Animation>().isPlaying);
		second.SendMessage("OnTriggerStay", feet);
		Assert.True(second.GetComponent<Animation>().IsPlaying("gold_get"));
		Assert.False(drop.transform.Find("effect").gameObject.activeSelf);
		Assert.True(Named("GoldEffect(Clone)").Single().transform.Find("gold").gameObject.activeSelf);

		// it flies from the drop (2, 1, 0) to the toggle, which stands with the HUD's camera at z = -20: about three seconds
		Host.Run(32);
		Assert.Equal(Camera.main.transform, second.transform.parent);
		Assert.Equal(0, CPlayerData.Instance.addgold);
		Host.Run(108);
		Assert.True(second == null);
		Assert.Equal(51, CPlayerData.Instance.addgold);
		Assert.True(StageScene.UICamera.transform.Find("HUD/Canvas2/GoldToggle").GetComponent<Animation>().IsPlaying("Toggle_On"));
		Assert.True(StageScene.UICamera.transform.Find("HUD/Canvas2/GoldToggle/Fonts/10").gameObject.activeSelf);
		Assert.False(StageScene.UICamera.transform.Find("HUD/Canvas2/GoldToggle/Fonts/100").gameObject.activeSelf);
		// 51 gold shows "5" in the tens place and "1" in the ones place, with the hundreds place
		// hidden.
		Assert.Equal("5", Digit(10));
		Assert.Equal("1", Digit(1));
		Assert.Contains(Named("GoldEffect(Clone)"), e => e.transform.Find("spark 19").gameObject.activeSelf);
		// The drop object stays while one of its coins is still unpicked.
		Assert.False(drop == null);

		// the drop is cleared once its last coin is picked
		first.SendMessage("OnTriggerStay", feet);
		Host.Run(140);
		// 51 + 50 = 101, which shows as 1, 0, 1 across the hundreds, tens and ones.
		Assert.Equal(101, CPlayerData.Instance.addgold);
		Assert.Equal(new[] { "1", "0", "1" }, new[] { Digit(100), Digit(10), Digit(1) });
		Assert.True(drop == null);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ChestDropsItsGoldOneHitAtATimeThenExplodes()
	{
		Host.Reset();
		GameObject chest = null;
		CGoldController prefab = null;
		Stage(stage =>
		{
			// The drop is built inactive as a template; the chest clones it for each hit.
			prefab = StageScene.Drop(stage, "GoldDrop", 0, 2);
			prefab.gameObject.SetActive(false);
			chest = TestScene.Child(stage, "Chest");
			chest.transform.position = new Vector3(5, 0, 0);
			chest.AddComponent<Animation>();
			TestScene.Child(chest, "Explosion").SetActive(false);
			var gold = chest.AddComponent<CGoldChest>();
			// 200 gold over 2 drops gives each cloned drop 100, the prefab's totalgold asserted
			// after two frames.
			gold.maxCount = 2;
			gold.totalgold = 200;
			gold.gold_prob = prefab.gameObject;
		});
		Host.Run(2);
		Assert.Equal(100, prefab.totalgold);
		var weapon = StageScene.Controller.weaponecollision.GetComponent<Collider>();

		// A touch by the player's body makes no drop; only the weapon collider counts as a hit.
		chest.SendMessage("OnTriggerEnter", StageScene.Player.GetComponent<CapsuleCollider>());
		Assert.Empty(Named("GoldDrop(Clone)"));
		chest.SendMessage("OnTriggerEnter", weapon);
		// A second hit straight after the first adds nothing; the next drop comes only after 31
		// frames have passed.
		chest.SendMessage("OnTriggerEnter", weapon);
		Assert.Single(Named("GoldDrop(Clone)"));
		Assert.Equal(new Vector3(2, 1, 0), Named("GoldDrop(Clone)")[0].transform.position);
		Assert.True(chest.GetComponent<Animation>().IsPlaying("chest_ani"));

		Host.Run(31);
		chest.SendMessage("OnTriggerEnter", weapon);
		Assert.Equal(2, Named("GoldDrop(Clone)").Length);
		Host.Run(31);
		chest.SendMessage("OnTriggerEnter", weapon);
		// The hit after two drops destroys the chest and spawns its explosion at the chest's
		// position, with all 200 gold counted as remaining.
		Host.Run(1);
		Assert.True(chest == null);
		Assert.Equal(new Vector3(5, 0, 0), Named("Explosion(Clone)").Single().transform.position);
		Assert.Equal(200, CPlayerData.Instance.remaingold);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void RandomDropShowsTheDropWhoseChanceCameUp()
	{
		Host.Reset();
		var coins = new List<CGoldGetDirection>();
		Stage(stage =>
		{
			// two drops of 10 and 30 gold, chances 0% and 100%; a third drop has no chance at all
			var sure = TestScene.Child(stage, "Drops").AddComponent<CRandomDrop>();
			var never = TestScene.Child(stage, "NoDrop").AddComponent<CRandomDrop>();
			foreach (string name in new[] { "Drops/Small", "Drops/Big", "NoDrop/Small" })
			{
				TestScene.Child(stage, name).SetActive(false);
				var coin = TestScene.Add<CGoldGetDirection>(stage, name + "/Coins/Coin");
				coin.gameObject.AddComponent<Animation>();
				coins.Add(coin);
			}
			sure.gold = new List<CGoldGetDirection> { coins[0], coins[1] };
			// With chances 0 and 100 the big drop is always chosen, and its coin receives the 30
			// gold from ea.
			sure.chance = new List<float> { 0f, 100f };
			sure.ea = new List<int> { 10, 30 };
			never.gold = new List<CGoldGetDirection> { coins[2] };
			never.chance = new List<float> { 0f };
			never.ea = new List<int> { 50 };
		});
		Host.Run(2);

		Assert.False(coins[0].gameObject.activeInHierarchy);
		Assert.True(coins[1].gameObject.activeInHierarchy);
		Assert.Equal(30, coins[1].gold);
		// The drop whose only chance is 0 shows nothing, and its coin keeps 0 gold.
		Assert.False(coins[2].gameObject.activeInHierarchy);
		Assert.Equal(0, coins[2].gold);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PoolFillsWithCopiesThatTheSummonerThrowsWhileThePlayerIsNear()
	{
		Host.Reset();
		TestScene.Game();
		var pool = new GameObject("ObjectPool");
		pool.SetActive(false);
		var log = TestScene.Child(pool, "Original/Log");
		log.SetActive(false);
		log.AddComponent<Rigidbody>().isKinematic = true;
		TestScene.Child(pool, "Copyed/Log");
		// A count of 3 fills Copyed/Log with three inactive copies named "0", "1" and "2".
		pool.AddComponent<CObjectPoolManager>().ObjectPoolCount = 3;
		var cannon = new GameObject("Cannon");
		TestScene.Child(cannon, "Body/point").transform.position = new Vector3(5, 1, 0);
		var summon = cannon.AddComponent<CSummonItem>();
		summon.item = log;
		// Zero start and reload times let the summoner throw on every frame while the player is
		// near.
		summon.starttime = 0f;
		summon.reloadtime = 0f;
		pool.SetActive(true);
		Host.Run(3);
		Transform copies = pool.transform.Find("Copyed/Log");
		Assert.Equal(new[] { "0", "1", "2" }, Enumerable.Range(0, copies.childCount).Select(i => copies.GetChild(i).name));
		Assert.DoesNotContain(Enumerable.Range(0, 3), i => copies.GetChild(i).gameObject.activeSelf);

		var hero = new GameObject("Hero") { tag = "Player" }.AddComponent<BoxCollider>();
		// A Player-tagged collider inside the trigger starts the throwing; after three frames two
		// copies are active, moving left at −10 and no longer kinematic.
		cannon.SendMessage("OnTriggerStay", hero);
		Host.Run(3);
		Assert.True(copies.GetChild(0).gameObject.activeSelf);
		Assert.True(copies.GetChild(1).gameObject.activeSelf);
		Assert.True(copies.GetChild(0).position.x < 5f);
		Assert.False(copies.GetChild(1).GetComponent<Rigidbody>().isKinematic);
		Assert.Equal(-10f, copies.GetChild(1).GetComponent<Rigidbody>().velocity.x, 3);

		// Once the player leaves, the third copy stays unused and the original log is never
		// activated.
		cannon.SendMessage("OnTriggerExit", hero);
		Host.Run(3);
		Assert.False(copies.GetChild(2).gameObject.activeSelf);
		Assert.False(log.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void RemoveTriggerPutsAwayItemsButNotPlayersEnemiesOrItsOwnTags()
	{
		Host.Reset();
		TestScene.Game();
		var remover = new GameObject("Remover").AddComponent<CRemoveItemTrigger>();
		// Objects tagged "Trap" are spared, along with players and enemies.
		remover.othertags = new List<string> { "Trap" };
		// each thing apart from the others, on the right of the one before
		float x = 0f;
		Collider Thing(string name, string tag)
		{
			var go = new GameObject(name) { tag = tag };
			go.transform.position = new Vector3(x += 2f, 0, 0);
			return go.AddComponent<BoxCollider>();
		}
		var log = Thing("Log", "Untagged");
		// The moving log is put away with its velocity set to zero.
		log.gameObject.AddComponent<Rigidbody>().velocity = new Vector3(-4, 0, 0);
		var hero = Thing("Hero", "Player");
		var mob = Thing("Mob", "Enemy");
		var thorn = Thing("Thorn", "Trap");
		var floor = new GameObject("Floor");
		// A Platform tile deactivates its parent floor and has its local position reset to zero.
		var tile = Thing("Tile", "Platform");
		tile.transform.parent = floor.transform;
		tile.transform.localPosition = new Vector3(1, 2, 0);
		var spark = new GameObject("Spark");
		spark.SetActive(false);
		var jar = Thing("Jar", "Untagged");
		// A breakable jar is deactivated and spawns one copy of its effect.
		jar.gameObject.AddComponent<CBrokenAbleObject>().effects = spark;
		jar.GetComponent<CBrokenAbleObject>().index = "";
		Host.Frame();

		foreach (Collider c in new[] { log, hero, mob, thorn, tile, jar })
			remover.SendMessage("OnTriggerStay", c);

		Assert.False(log.gameObject.activeSelf);
		Assert.Equal(Vector3.zero, log.GetComponent<Rigidbody>().velocity);
		Assert.True(hero.gameObject.activeSelf && mob.gameObject.activeSelf && thorn.gameObject.activeSelf);
		Assert.False(floor.activeSelf);
		Assert.Equal(Vector3.zero, tile.transform.localPosition);
		Assert.False(jar.gameObject.activeSelf);
		Assert.Single(Named("Spark(Clone)"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SummonedObjectsCountAsRemainingUntilAllAreGone()
	{
		Host.Reset();
		var summoner = new GameObject("Summoner").AddComponent<CheckObjectRemove>();
		// With no targets IsEmpty is true, and it stays false while any target is still active.
		Assert.True(summoner.IsEmpty());
		var a = new GameObject("0");
		var b = new GameObject("1");
		summoner.removeTargets.Add(a);
		summoner.removeTargets.Add(b);
		Assert.False(summoner.IsEmpty());
		a.SetActive(false);
		Assert.False(summoner.IsEmpty());
		b.SetActive(false);
		Assert.True(summoner.IsEmpty());
		b.SetActive(true);
		// clearList empties the list even while a target is active, so IsEmpty is true again.
		summoner.clearList();
		Assert.True(summoner.IsEmpty());
	}
}
