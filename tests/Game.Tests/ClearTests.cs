using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ClearTests
{
	/// <summary>
	/// The stage writes this file, so the asserts read what was saved, not only what is held in
	/// memory.
	/// </summary>
	static Dictionary<string, object> Saved() { return JsonParser.jsonReader(File.ReadAllText(Path.Combine(TestScene.Save, "Playerdata.dat"))); }

	// A counted number on the result popup: places "1", "10", … "1000000", each with the digit images "0".."9",
	// all shown until the result hides or counts them.
	static Transform Digits(GameObject popup, string name)
	{
		GameObject number = TestScene.Child(popup, name);
		// The loop runs place = 1, 10, … 10000000, which is eight places, each a child named by
		// its value.
		for (int place = 1; place < 10000001; place *= 10)
		{
			TestScene.Add<CCountingAnimation>(number, place.ToString());
			for (int d = 0; d < 10; d++) TestScene.Child(number, place + "/" + d);
		}
		return number.transform;
	}

	// The number the digit images show, read from the highest place down.
	static string Shown(Transform number)
	{
		string s = string.Empty;
		for (int place = 1000000; place >= 1; place /= 10)
			for (int d = 0; d < 10; d++)
				if (number.Find(place + "/" + d).gameObject.activeInHierarchy) s += d;
		return s;
	}

	// The stage's result popups (Result, and Result_T for a time attack) with their counted numbers.
	static void Results()
	{
		GameObject popups = GameObject.Find("UICamera/PopUpUI");
		foreach (string name in new[] { "Result", "Result_T" })
		{
			GameObject popup = TestScene.Child(popups, name);
			CUICheckQuestResult result = popup.AddComponent<CUICheckQuestResult>();
			result.stage = Digits(popup, "Stage");
			result.quest = Digits(popup, "Quest");
			result.total = Digits(popup, "Total");
			// Get, Sound and Best start off, so an assert can only find them on if the result
			// turned them on.
			TestScene.Child(popup, "Quest/Get").SetActive(false);
			TestScene.Child(popup, "Quest/Sound").SetActive(false);
			TestScene.Child(popup, "Time/Best").SetActive(false);
			result.time = popup.transform.Find("Time");
			result.time.gameObject.SetActive(false);
			popup.SetActive(false);
		}
	}

	/// <summary>
	/// The first stage of chapter 1 (StageScene) whose root holds its end: the CNextScene to scenename, the clear
	/// direction's start trigger, its sound and the position the player comes back to ("Pos").
	/// </summary>
	static CNextScene Stage(string scenename)
	{
		StageScene.Build(stage => StageScene.End(stage, scenename, 100));
		// This clears scores posted by an earlier test, so Scores holds only what this stage
		// posts.
		PlayGamesPlatform.Reset();
		Results();
		return UnityEngine.Object.FindObjectOfType<CNextScene>();
	}

	// The player runs into the start of the clear direction after laptime ms of play.
	static void ReachTheEnd(CNextScene clear, long laptime)
	{
		CPlayerData.Instance.laptime = laptime;
		StageScene.Player.SendMessage("OnTriggerStay", clear.transform.Find("Clear_DStart").GetComponent<Collider>());
	}

	[Fact]
	public void ClearingAStageUnlocksTheNextAndPaysTheCountedGold()
	{
		CNextScene clear = Stage("Chapter1 Stage 2_0");
		CPlayerData player = CPlayerData.Instance;
		player.questIndex = "item_0001";        // the stage's quest item (CQuestItem.Start)
		// One frame lets Start read questIndex before the pickups below change it.
		Host.Frame();
		// On the way the player picks up gold and the quest item (CQuestItem.OnTriggerStay).
		player.addgold = 120;
		player.finishquests.Add("item_0001");
		player.timerecord.Add(0);
		player.prevquest = "item_0001";
		player.questIndex = string.Empty;

		ReachTheEnd(clear, 83250);
		Assert.Equal(player.laptime, player.finishlaptime);
		Assert.True(GameObject.Find("UICamera/FireWork").activeSelf);
		Assert.Equal(1, player.clearstage);
		Assert.Equal(1, (int)Saved()["iClearStage"]);

		clear.next();                           // the clear direction ends (the player calls it, 5 s after Clear_DEnd)
		Transform result = GameObject.Find("UICamera/PopUpUI/Result").transform;
		Assert.True(result.gameObject.activeInHierarchy);
		Assert.False(GameObject.Find("UICamera/AmbientSound/Forest").activeSelf);
		// Two hundred frames let the counting finish before the shown numbers are read.
		Host.Run(200);

		// The gold is 1000 at the start + 300 for the stage + 500 for the quest + 120 picked up =
		// 1920. The Total popup shows the 920 earned.
		Assert.Equal(1000 + 300 + 500 + 120, player.gold);
		Assert.Equal(0, player.addgold);
		Assert.Equal(string.Empty, player.prevquest);
		Assert.Equal("300", Shown(result.Find("Stage")));
		Assert.Equal("500", Shown(result.Find("Quest")));
		Assert.True(result.Find("Quest/Get").gameObject.activeSelf);
		Assert.Equal("920", Shown(result.Find("Total")));
		Assert.Equal(1920, (int)Saved()["iGold"]);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ASlowerTimeAttackKeepsTheBestTimeAndTheFurthestStage()
	{
		CNextScene clear = Stage("Chapter1 Stage 2_0");
		CPlayerData player = CPlayerData.Instance;
		player.finishquests.Add("item_0001");   // done in an earlier play: the quest item stays hidden
		player.timerecord.Add(60);
		player.questIndex = "item_0001";
		// The controller is set up so a score could be posted; the empty Scores below then comes
		// from the slower time.
		CGooglePlayController.Instance.Init();
		Host.Frame();
		// This is set after the first frame, so clearing stage 1 must leave the furthest stage at
		// 2.
		player.clearstage = 2;

		ReachTheEnd(clear, 83250);
		clear.next();
		Transform result = GameObject.Find("UICamera/PopUpUI/Result_T").transform;
		Host.Run(200);

		Assert.Equal(2, player.clearstage);
		Assert.Equal(60, player.timerecord[1]);
		Assert.Empty(PlayGamesPlatform.Instance.Scores);
		Assert.True(result.Find("Time").gameObject.activeSelf);
		Assert.False(result.Find("Time/Best").gameObject.activeSelf);
		// There is no quest reward here because the quest was finished in an earlier play, and
		// there is no picked-up gold: 1000 + 300.
		Assert.Equal(1000 + 300, player.gold);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AnExitToAnotherPartOfTheStageLoadsItForThePlayerOnly()
	{
		CNextScene exit = Stage("Chapter1 Stage 1_1");
		Host.RegisterScene("Chapter1 Stage 1_1", () => FirstScene.MainCamera());
		// The exit must ignore a collider tagged Enemy; only the player's collider triggers it.
		Collider monster = new GameObject("Bat") { tag = "Enemy" }.AddComponent<BoxCollider>();
		monster.transform.position = new Vector3(10, 3, 0);    // away from the player
		Host.Run(3);

		exit.SendMessage("OnTriggerEnter", monster);
		Assert.True(exit.gameObject.activeSelf);

		exit.SendMessage("OnTriggerEnter", StageScene.Player.GetComponent<Collider>());
		Assert.False(exit.gameObject.activeSelf);
		Assert.True(GameObject.Find("UICamera/NextSeneLoading").activeSelf);
		Assert.True(CPlayerData.Instance.ispause);
		Assert.Equal(StageScene.Name, CPlayerData.Instance.prevscene);
		Assert.Equal(new Vector3(120, 4, 0), CPlayerData.Instance.prevpos);
		Assert.Equal(Camera.main.GetComponent<CPlayerCamera>().pos_y, CPlayerData.Instance.pos_y);
		// The load asked for on the trigger runs at the start of the next frame.
		Host.Frame();
		Assert.Equal("Chapter1 Stage 1_1", Application.loadedLevelName);
		Assert.Empty(Host.Exceptions);
	}

	// The boss of the stage's end, which the exit kills, the princess it holds and the direction that frees her.
	static CBossFirst Boss(CNextScene exit, out GameObject direction)
	{
		GameObject root = new GameObject("Boss");
		// The boss is built inactive, so its components wake only once every field is set, at the
		// SetActive(true) below.
		root.SetActive(false);
		TestScene.Add<Animation>(root, "Body");
		TestScene.Add<Rigidbody>(root, "Body").useGravity = false;
		CBossFirst boss = root.AddComponent<CBossFirst>();
		boss.maxhitpoint = 500;
		boss.hpbar = TestScene.Add<Image>(root, "HP");
		boss.dummy = TestScene.Child(root, "Dummy");
		boss.dummy.AddComponent<CClearBossDirection>().princessidx = "P01";
		direction = boss.enddirection = TestScene.Child(boss.dummy, "Direction");
		// The direction starts off; the rescue must be what turns it on.
		direction.SetActive(false);
		root.SetActive(true);
		exit.boos = root;
		return boss;
	}

	[Fact]
	public void TheBossExitKillsTheBossAndPlaysTheRescueOfItsPrincess()
	{
		CNextScene exit = Stage("Chapter1 Stage 3_0");
		CBossFirst boss = Boss(exit, out GameObject direction);
		Host.Frame();
		CPlayerData.Instance.laptime = 41000;

		exit.SendMessage("OnTriggerEnter", StageScene.Player.GetComponent<Collider>());
		Assert.Equal(0, boss.getHitPoint());
		Assert.Equal(0f, boss.hpbar.fillAmount);
		Assert.Equal(CPlayerData.Instance.laptime, CPlayerData.Instance.finishlaptime);
		Assert.True(CPlayerData.Instance.finishlaptime >= 41000);
		Host.Run(70);

		Assert.True(direction.activeSelf);
		Assert.True(CPlayerData.Instance.ispause);
		Assert.False(GameObject.Find("UICamera/PopUpUI/Result_T").activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ContentClosedUntilTheNextHourShowsTheMinutesLeft()
	{
		Host.Reset();
		// At 23 UTC the gate opens at 0 and closes at 1.
		int next = (DateTime.UtcNow.Hour + 1) % 24;
		GameObject closed = new GameObject("Closed");
		TextMesh left = TestScene.Add<TextMesh>(closed, "Timer");
		left.gameObject.AddComponent<CTimeLimit>();
		closed.SetActive(false);
		COpenTime open = new GameObject("RaidGate").AddComponent<COpenTime>();
		open.objects = closed;
		open.opentimes = new List<int> { next };
		open.closetimes = new List<int> { next + 1 };

		// The minute may tick during the two frames, so both readings are accepted. For example,
		// at 14:37 the timer shows "00:22".
		int before = 59 - DateTime.UtcNow.Minute;
		Host.Run(2);
		int after = 59 - DateTime.UtcNow.Minute;

		Assert.True(closed.activeSelf);
		Assert.Contains(left.text, new[] { "00:" + before.ToString("D2"), "00:" + after.ToString("D2") });
		Assert.Empty(Host.Exceptions);
	}
}
