/*
 * Tests for the princess features: a princess rescued in a stage, a princess already rescued, a
 * rescue in the training room, rescued princesses in town paying tributes, and the daily gift.
 * Each test calls Host.Reset, builds the game with Game, and then builds its objects inactive. It
 * sets their fields and only then activates them, so their components start on a finished
 * hierarchy. Frames are stepped with Host.Frame or Host.Run. Results are read from the shared
 * CPlayerData.Instance, from the Play Games achievements, and from the save file that Saved reads.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PrincessTests
{
	/// <summary>The player's managers, with the starter weapon and bodies the prefab manager holds in the scene,
	/// and the tables the CDN served on an earlier start (stubs/cdn), read by the manager's Start.</summary>
	static void Game(bool cdnTables = false)
	{
		TestScene.Game();
		TestScene.Starter();
		if (cdnTables)
		{
			// The table files are copied under names without the "_1" suffix into the save folder
			// before the frame at the end of Game runs, so the manager's Start finds them.
			string cdn = new Uri(FirstScene.LocalCdn(AppContext.BaseDirectory)).LocalPath;
			File.Copy(Path.Combine(cdn, "PrincessTable_1.xml"), Path.Combine(TestScene.Save, "PrincessTable.xml"));
			File.Copy(Path.Combine(cdn, "DailyRewardTable_1.xml"), Path.Combine(TestScene.Save, "DailyRewardTable.xml"));
		}
		// The platform is reset before the controller's Init; later the tests look in
		// PlayGamesPlatform.Instance.Achievements for the achievements a rescue or reward
		// unlocked.
		PlayGamesPlatform.Reset();
		CGooglePlayController.Instance.Init();
		// One frame at 30 fps lets the managers built above run their Start.
		Host.Frame(1f / 30);
	}

	/// <summary>The princesses' bodies (a prefab holding one child per princess, each with its animations).</summary>
	static GameObject Bodies()
	{
		var bodies = new GameObject("PrincessBodies");
		// Kept inactive like a prefab asset, so the components on its bodies never run in the
		// scene.
		bodies.SetActive(false);
		foreach (string p in new[] { "P01", "P02" })
			TestScene.Add<Animation>(bodies, p).gameObject.AddComponent<SpriteRenderer>();
		return bodies;
	}

	/// <summary>Loads a stage (its objects are added by the test).</summary>
	static void Stage(string name)
	{
		// The factory runs when the level loads, so the stage has a main camera; the frame after
		// LoadLevel completes the load.
		Host.RegisterScene(name, () => FirstScene.MainCamera());
		Application.LoadLevel(name);
		Host.Frame(1f / 30);
	}

	static string Saved()
	{
		// Tests search this text for fragments of the saved JSON, such as "rescuePrincess" and
		// "iGold".
		return File.ReadAllText(Path.Combine(TestScene.Save, "Playerdata.dat"));
	}

	/// <summary>
	/// Traces a stage rescue: touching her sets state 10, hides her collider, and places her by the
	/// player. Clearing the stage then records her, unlocks her achievement, saves, and destroys
	/// her.
	/// </summary>
	[Fact]
	public void PrincessFreedInAStageFollowsThePlayerAndIsRecordedWhenTheStageIsCleared()
	{
		Host.Reset();
		Game();
		Stage("Chapter1 Stage 1_0");
		var player = new GameObject("Player");
		player.AddComponent<CPlayerController>().enabled = false;
		TestScene.Child(player, "Body").transform.position = new Vector3(10, 2, 0);

		var princess = new GameObject("Princess");
		princess.SetActive(false);
		var inGame = princess.AddComponent<CPrincessInGame>();
		inGame.index = "P01";
		inGame.prefb = Bodies();
		TestScene.Add<CPathFallow>(princess, "Body").gameObject.AddComponent<Rigidbody>();
		var coll = TestScene.Add<BoxCollider>(princess, "Body/PrincessColl");
		var clear = new GameObject("Clear").AddComponent<CNextScene>();
		clear.scenename = "Chapter1 Stage 2_0";
		princess.SetActive(true);
		Host.Run(2);
		Assert.Same(inGame, CPrincessInGame.Instance);
		// The body clone sits at Body/Body, under the object holding CPathFallow.
		Assert.True(princess.transform.FindChild("Body/Body").GetComponent<Animation>().IsPlaying("PrinRun"));

		// OnTriggerStay is sent to the player with the princess's collider, the same as touching
		// her.
		player.SendMessage("OnTriggerStay", coll);
		Host.Frame(1f / 30);
		Assert.Equal(10, inGame.state);
		Assert.False(coll.gameObject.activeSelf);
		Assert.True(princess.transform.FindChild("Body/Body").GetComponent<Animation>().IsPlaying("PrinLaugh"));
		// The expected position is the body's (10, 2, 0) plus a fixed offset: (13.83567, 0.199746,
		// 0).
		Assert.Equal(new Vector3(10 + 3.83567f, 2 - 1.800254f, 0), princess.transform.position);

		clear.setclear();
		Host.Frame(1f / 30);
		Assert.Equal(new[] { "P01" }, CPlayerData.Instance.princess);
		Assert.True(PlayGamesPlatform.Instance.Achievements.ContainsKey("ACHIEVEMENT_PRINCESS_P01"));
		Assert.Contains("\"rescuePrincess\":[\"P01\"]", Saved());
		// Unity's overloaded == makes a destroyed object equal null, so this checks she was
		// destroyed.
		Assert.True(princess == null);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// A princess whose index is already in CPlayerData.princess before she starts is removed
	/// within the first frame.
	/// </summary>
	[Fact]
	public void PrincessAlreadyFreedIsNotInTheStageAgain()
	{
		Host.Reset();
		Game();
		Stage("Chapter1 Stage 1_0");
		CPlayerData.Instance.princess.Add("P01");
		var princess = new GameObject("Princess");
		princess.SetActive(false);
		var inGame = princess.AddComponent<CPrincessInGame>();
		inGame.index = "P01";
		inGame.prefb = Bodies();
		TestScene.Add<CPathFallow>(princess, "Body");
		princess.SetActive(true);
		Host.Frame(1f / 30);

		// (Its Update still runs in that frame and misses the body it never made: one logged error, as in Unity.)
		Assert.True(princess == null);
	}

	[Fact]
	public void PrincessFreedInTheTrainingRoomIsRecordedAndFollowsThePlayer()
	{
		Host.Reset();
		Game();
		// Set on the prefab manager before the training player is built.
		CPrefabManager.Instance.isSetting = true;
		var player = new GameObject("Player");
		player.SetActive(false);
		// Gravity is off so the player stays at (4, -8, 0) while frames run.
		player.AddComponent<Rigidbody>().useGravity = false;
		TestScene.Add<Animation>(player, "Body");
		player.AddComponent<CPlayer_Training>().mainCamera = Camera.main;
		player.transform.position = new Vector3(4, -8, 0);
		player.SetActive(true);

		// CTrainningTile makes her from its princess prefab and gives her the princess of the tile.
		var princess = new GameObject("Princess");
		princess.SetActive(false);
		var training = princess.AddComponent<CTrainning_Princess>();
		training.prefb = Bodies();
		training.index = "P02";
		TestScene.Add<Rigidbody>(princess, "Body");
		var coll = TestScene.Add<BoxCollider>(princess, "Body/PrincessColl");
		princess.SetActive(true);
		Host.Run(2);
		Assert.True(princess.transform.FindChild("Body/Body").GetComponent<Animation>().IsPlaying("PrinIdle"));

		// After the touch she is recorded, her achievement is unlocked and the save file is
		// written without clearing any stage.
		player.SendMessage("OnTriggerStay", coll);
		Host.Frame(1f / 30);
		Assert.Equal(new[] { "P02" }, CPlayerData.Instance.princess);
		Assert.True(PlayGamesPlatform.Instance.Achievements.ContainsKey("ACHIEVEMENT_PRINCESS_P02"));
		Assert.Contains("\"rescuePrincess\":[\"P02\"]", Saved());
		Assert.True(princess.transform.FindChild("Body/Body").GetComponent<Animation>().IsPlaying("PrinLaugh"));
		// She is placed 0.2 to the player's left: (3.8, -8, 0).
		Assert.Equal(player.transform.position + Vector3.left * 0.2f, princess.transform.position);
		Assert.True(training.isState());
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>The town's princess manager: two walking points, the princess prefab (body with its path,
	/// the trigger that hands the player on) and the princesses' bodies.</summary>
	static CTownPrincessManager TownPrincesses()
	{
		// The manager stays inactive until the test has set its points, bodys, events and prefab.
		var town = new GameObject("Princesses");
		town.SetActive(false);
		var manager = town.AddComponent<CTownPrincessManager>();
		manager.points.Add(TestScene.Child(town, "Point0").transform);
		manager.points.Add(TestScene.Child(town, "Point1").transform);
		manager.bodys = Bodies();
		manager.events = new GameObject("Events");
		manager.events.SetActive(false);

		var prefab = new GameObject("TownPrincess");
		prefab.SetActive(false);
		var princess = prefab.AddComponent<CTownPrincess>();
		// The Message animation and its Text show the tribute line when the player touches her.
		princess.toggle = TestScene.Add<Animation>(prefab, "Message");
		princess._text = TestScene.Add<Text>(prefab, "Message/Text");
		TestScene.Add<CPathFallow>(prefab, "Body").gameObject.AddComponent<Rigidbody>();
		TestScene.Child(prefab, "Path");
		TestScene.Add<BoxCollider>(prefab, "Trigger").isTrigger = true;
		// CReturnToPrincess on the Trigger points at the princess component; the tests send the
		// touch to Trigger and read the result on the princess.
		TestScene.Add<CReturnToPrincess>(prefab, "Trigger").root = princess;
		manager.princessprefb = prefab;
		return manager;
	}

	static CTownPrincess InTown(CTownPrincessManager manager, string index)
	{
		// Returns null when no princess in town has that index.
		return manager.GetComponentsInChildren<CTownPrincess>().FirstOrDefault(p => p.index == index);
	}

	/// <summary>
	/// Each rescued index brings one princess to town, each tribute from the table pays once, and a
	/// later table reload drops tributes already taken.
	/// </summary>
	[Fact]
	public void FreedPrincessesLiveInTownAndEachBringsHerTributeOnce()
	{
		Host.Reset();
		Game(cdnTables: true);
		// P01 is listed twice: the childCount of 2 + 2 (two points, one princess per distinct
		// index) shows duplicates make no second princess.
		CPlayerData.Instance.princess.AddRange(new[] { "P01", "P02", "P01" });
		var manager = TownPrincesses();
		manager.gameObject.SetActive(true);
		Host.Frame(1f / 30);
		Assert.Equal(2 + 2, manager.transform.childCount);
		var p1 = InTown(manager, "P01");
		var p2 = InTown(manager, "P02");
		// The body clone carries Unity's "(Clone)" suffix, stripped to compare with the index.
		Assert.Equal("P01", p1.transform.FindChild("Body").GetChild(0).name.Replace("(Clone)", ""));
		// She stands still a second before she walks (the manager draws 0-2 s).
		p1.cycle = p2.cycle = 1;
		Host.Frame(1f / 30);
		Assert.True(manager.events.activeSelf);
		// tagnum holds the tributes the table still offers her.
		Assert.Equal(new[] { "tribute_cdn_01", "tribute_cdn_03" }, p1.tagnum);

		int gold = CPlayerData.Instance.gold, tickets = CPlayerData.Instance.ticektcount;
		var player = new GameObject("PlayerTrigger") { tag = "PlayerTrigger" }.AddComponent<BoxCollider>();
		// A collider on an object tagged PlayerTrigger stands for the player, the same as in the
		// daily gift and quest tests.
		p1.transform.FindChild("Trigger").SendMessage("OnTriggerStay", player);
		Assert.Equal(gold + 500, CPlayerData.Instance.gold);
		Assert.Equal("Thank you! Here is 500 Gold.", p1._text.text);
		Assert.True(p1.toggle.isPlaying);
		Assert.Contains("tribute_cdn_01", CPlayerData.Instance.tribute);
		Assert.Contains("\"iGold\":" + (gold + 500), Saved());
		// A second touch pays nothing: gold stays at gold + 500.
		p1.transform.FindChild("Trigger").SendMessage("OnTriggerStay", player);
		Assert.Equal(gold + 500, CPlayerData.Instance.gold);

		p2.transform.FindChild("Trigger").SendMessage("OnTriggerStay", player);
		Assert.Equal(tickets + 1, CPlayerData.Instance.ticektcount);
		Assert.Equal("Thank you! Here is 1 Revive Ticket.", p2._text.text);

		// The tables come again (a new download): what she brought is not offered twice.
		CGameSystemManager.Instance.redataprincess = true;
		// tribute_cdn_01 is already in CPlayerData.tribute, so it is filtered out. The count of 4
		// shows the reload adds no extra princesses.
		Host.Frame(1f / 30);
		Assert.Equal(new[] { "tribute_cdn_03" }, p1.tagnum);
		Assert.Empty(p2.tagnum);
		Assert.Equal(4, manager.transform.childCount);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void NoPrincessFreedNoPrincessInTown()
	{
		Host.Reset();
		Game();
		var manager = TownPrincesses();
		manager.gameObject.SetActive(true);
		Host.Run(2);
		// Only the two walking points remain when the rescued list is empty.
		Assert.Equal(2, manager.transform.childCount);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>The daily gift: a box (its trigger) and icons, shown while a gift is due.</summary>
	static CDailyProb DailyGift()
	{
		var gift = new GameObject("DailyGift");
		gift.SetActive(false);
		var daily = gift.AddComponent<CDailyProb>();
		// The popup is its own object, not under the gift.
		var popup = new GameObject("DailyPopup");
		daily.toggle = popup.AddComponent<Animation>();
		daily._text = TestScene.Add<Text>(popup, "Text");
		TestScene.Add<BoxCollider>(gift, "Box").isTrigger = true;
		foreach (string icon in new[] { "Icon/Coin", "Icon/Rebirth", "Icon/Ticket" }) TestScene.Child(gift, icon);
		// Unlike the other builders this one returns the gift already active, so its Start runs in
		// the test's first frame.
		gift.SetActive(true);
		return daily;
	}

	[Fact]
	public void DailyGiftShowsWhileDueAndPaysOnceADay()
	{
		Host.Reset();
		Game(cdnTables: true);
		var daily = DailyGift();
		Host.Run(2);
		Transform box = daily.transform.FindChild("Box");
		Assert.True(box.gameObject.activeSelf);
		// Only the coin icon is on, matching the gold reward the table gives today.
		Assert.True(daily.transform.FindChild("Icon/Coin").gameObject.activeSelf);
		Assert.False(daily.transform.FindChild("Icon/Rebirth").gameObject.activeSelf);

		int gold = CPlayerData.Instance.gold;
		var player = new GameObject("PlayerTrigger") { tag = "PlayerTrigger" }.AddComponent<BoxCollider>();
		// The touch goes to the gift object itself, not to its Box child.
		daily.SendMessage("OnTriggerStay", player);
		Assert.Equal(gold + 300, CPlayerData.Instance.gold);
		Assert.Equal("Today's reward: 300 Gold", daily._text.text);
		Assert.Contains("daily_cdn_01", CPlayerData.Instance.tribute);
		Assert.Contains("\"daily_cdn_01\"", Saved());
		// The Box hides only after a frame, not in the touch call itself.
		Host.Frame(1f / 30);
		Assert.False(box.gameObject.activeSelf);

		// Next start the same day: the tables are read again and the gift taken stays hidden.
		CGameSystemManager.Instance.redatadaily = true;
		Host.Run(2);
		Assert.False(box.gameObject.activeSelf);
		// The same player touching again the same day pays nothing.
		daily.SendMessage("OnTriggerStay", player);
		Assert.Equal(gold + 300, CPlayerData.Instance.gold);
		Assert.Empty(Host.Exceptions);
	}
}
