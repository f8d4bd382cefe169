/*
 * Tests for quest items, the stage result popup, the quest popup and the hero note's chapter
 * rewards. Game registers the default weapon sw_9999 and a sw_0003 weapon (price 500, atk 12) with
 * the prefab manager. LoadStage loads the stage through the QuestStage factory. The tests preset
 * the CPlayerData quest fields, step frames, and read the results back from CPlayerData, the
 * popups and the note's frames.
 */
using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class QuestTests
{
	const string Stage = "Chapter1 Stage 1_0";

	/// <summary>A weapon prefab as saved in the editor: its settings and its WeaponArea (an asset: scene loads keep it).</summary>
	static GameObject Weapon(string name, int price, int atk)
	{
		var weapon = new GameObject(name);
		weapon.SetActive(false);
		// Kept inactive so its components do not run as a scene object.
		UnityEngine.Object.DontDestroyOnLoad(weapon);
		var data = weapon.AddComponent<CPrebfSettingData>();
		data.index = name;
		data.price = price.ToString();
		data.maxStrength = 5;
		TestScene.Add<CCheckWeapontoMob>(weapon, "WeaponArea").atk = atk;
		return weapon;
	}

	static void Game()
	{
		TestScene.Game();
		CPrefabManager.Instance.default_weapone = Weapon("sw_9999", 0, 1);
		CPrefabManager.Instance.weapone.Add(CPrefabManager.Instance.default_weapone);
		CPrefabManager.Instance.weapone.Add(Weapon("sw_0003", 500, 12));
		Host.Frame(1f / 30);
	}

	/// <summary>Digits "1".."1000000" each holding images "0".."9", counted by CCountingAnimation.</summary>
	static Transform Number(GameObject root, string path)
	{
		GameObject number = TestScene.Child(root, path);
		// i takes 1, 10, …, 1000000, giving seven digits; the next value, 10000000, ends the loop.
		for (int i = 1; i < 1000001; i *= 10)
		{
			TestScene.Add<CCountingAnimation>(number, i.ToString());
			for (int j = 0; j < 10; j++) TestScene.Child(number, i + "/" + j);
		}
		return number.transform;
	}

	/// <summary>
	/// Reads from the millions digit down, adding the index of each active image. For 300 only the
	/// hundreds, tens and ones digits show an image, which gives "300".
	/// </summary>
	static string Shown(Transform number)
	{
		string shown = "";
		for (int i = 1000000; i >= 1; i /= 10)
			for (int j = 0; j < 10; j++)
				if (number.FindChild(i + "/" + j).gameObject.activeSelf) shown += j;
		return shown;
	}

	/// <summary>The stage's quest item, its HUD and its (hidden) result popup.</summary>
	static CUICheckQuestResult QuestStage()
	{
		FirstScene.MainCamera();
		var uiCamera = new GameObject("UICamera");
		TestScene.Add<Animation>(uiCamera, "HUD/Canvas2/Resource_tap/Complete");
		var result = TestScene.Child(uiCamera, "PopUpUI/Result");
		// The popup is hidden so its counting starts only when ClearStage activates it.
		result.SetActive(false);
		var check = result.AddComponent<CUICheckQuestResult>();
		check.stage = Number(result, "Stage");
		check.quest = Number(result, "Quest");
		check.total = Number(result, "Total");
		check.time = TestScene.Child(result, "Time").transform;
		TestScene.Child(result, "Time/Best").SetActive(false);
		check.time.gameObject.SetActive(false);
		TestScene.Child(result, "Quest/Get").SetActive(false);
		TestScene.Child(result, "Quest/Sound").SetActive(false);

		var item = new GameObject("QuestItem");
		item.SetActive(false);
		var quest = item.AddComponent<CQuestItem>();
		quest.icons = new GameObject("Icons");
		TestScene.Add<SpriteRenderer>(quest.icons, "item_0001").sprite = new Sprite();
		TestScene.Add<SpriteRenderer>(quest.icons, "item_0002").sprite = new Sprite();
		// item stays inactive until its icons and sprite renderer are set.
		quest.sprite = item.AddComponent<SpriteRenderer>();
		item.SetActive(true);
		return check;
	}

	static void LoadStage()
	{
		Host.RegisterScene(Stage, () => QuestStage());
		Application.LoadLevel(Stage);
		Host.Frame(1f / 30);
	}

	static CUICheckQuestResult ClearStage()
	{
		var result = GameObject.Find("UICamera").transform.FindChild("PopUpUI/Result");
		result.gameObject.SetActive(true);
		// 200 steps let the result popup finish counting.
		Host.Run(200);
		return result.GetComponent<CUICheckQuestResult>();
	}

	[Fact]
	public void PickingTheQuestItemFinishesItsQuest()
	{
		Host.Reset();
		Game();
		LoadStage();
		var item = GameObject.Find("QuestItem");
		// Loading the stage chooses item_0001 as the current quest.
		Assert.Equal("item_0001", CPlayerData.Instance.questIndex);
		Assert.Same(GameObject.Find("Icons/item_0001").GetComponent<SpriteRenderer>().sprite, item.GetComponent<SpriteRenderer>().sprite);

		var player = new GameObject("PlayerTrigger") { tag = "PlayerTrigger" };
		item.SendMessage("OnTriggerStay", player.AddComponent<BoxCollider>());
		Host.Frame(1f / 30);
		// After the touch and one frame the item is destroyed, its quest is in finishquests and
		// the HUD Complete animation plays.
		Assert.Null(GameObject.Find("QuestItem"));
		Assert.Contains("item_0001", CPlayerData.Instance.finishquests);
		Assert.True(GameObject.Find("UICamera/HUD/Canvas2/Resource_tap/Complete").GetComponent<Animation>().isPlaying);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AQuestFoundBeforeIsGoneAndTheStagePaysOnlyItsClearGoldAndKeepsTheBestTime()
	{
		Host.Reset();
		Game();
		// The quest is already finished and a time record exists before the stage loads.
		CPlayerData.Instance.finishquests.Add("item_0001");
		CPlayerData.Instance.timerecord.Add(50);
		CPlayerData.Instance.finishlaptime = 42000;
		int gold = CPlayerData.Instance.gold;
		LoadStage();
		// The quest stays item_0001 but its item is gone from the stage.
		Assert.Null(GameObject.Find("QuestItem"));
		Assert.Equal("item_0001", CPlayerData.Instance.questIndex);

		var result = ClearStage();
		Assert.Empty(Host.Exceptions);
		// Only the clear gold is paid, +300; the quest digits are hidden and the total shows
		// "300".
		Assert.Equal(gold + 300, CPlayerData.Instance.gold);
		// The test expects timerecord to become {0, 42} with the Best marker shown.
		Assert.Equal(new[] { 0, 42 }, CPlayerData.Instance.timerecord);
		Assert.True(result.time.FindChild("Best").gameObject.activeSelf);
		Assert.False(result.quest.gameObject.activeSelf);
		Assert.Equal("300", Shown(result.total));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void QuestPopUpClosesWithItsOutAnimation()
	{
		Host.Reset();
		Game();
		var popup = new GameObject("QuestPopUp");
		var animation = popup.AddComponent<Animation>();
		var quest = popup.AddComponent<CUIQuestPopUp>();
		// One frame lets the popup start before close is called.
		Host.Frame(1f / 30);
		quest.close();
		Assert.True(animation.IsPlaying("Out"));
	}

	/// <summary>The hero note's chapter frames (children "0".."6", reward buttons), its icons and its text.</summary>
	static CUIHeroNoteFrameManager HeroNote()
	{
		var note = new GameObject("HeroNote");
		note.SetActive(false);
		var frames = TestScene.Child(note, "Frames");
		var manager = frames.AddComponent<CUIHeroNoteFrameManager>();
		manager.icons = TestScene.Child(note, "Icons");
		foreach (string item in new[] { "item_0001", "item_0002", "item_0003" })
			TestScene.Add<SpriteRenderer>(manager.icons, item).sprite = new Sprite();
		manager.select = TestScene.Child(note, "Select");
		manager.select.SetActive(false);
		manager._text = TestScene.Add<TextMesh>(note, "Text");
		manager._text.gameObject.SetActive(false);
		// The material is built with a null shader.
		manager._default = new Material((Shader)null);
		foreach (string chapter in new[] { "Chapter1", "Chapter2" })
		{
			GameObject frame = TestScene.Child(frames, chapter);
			// Seven icon frames per chapter, named "0".."6", each with an Icon sprite renderer.
			for (int j = 0; j < 7; j++)
			{
				TestScene.Add<CUIHeroNoteIcon>(frame, j.ToString());
				TestScene.Add<SpriteRenderer>(frame, j + "/Icon");
			}
			var reward = TestScene.Add<CUIHeroNoteGetReward>(frame, "Button02/GButton02/Button");
			TestScene.Add<Button>(frame, "Button02/GButton02/Button").onClick.AddListener(reward.select);
			// GButton02 (the active reward button) and Button01 start hidden; the manager decides
			// which to show.
			TestScene.Child(frame, "Button02/GButton02").SetActive(false);
			TestScene.Child(frame, "Button02/GButton01");
			TestScene.Child(frame, "Button01").SetActive(false);
			TestScene.Add<Text>(frame, "Button02/Label/Reward");
			TestScene.Add<TextMesh>(frame, "Button02/Label/Value");
			TestScene.Child(frame, "Button02/Reward/Coin/0");
			TestScene.Child(frame, "Button02/Reward/Coin/1").SetActive(false);
		}
		return manager;
	}

	static GameObject Frame(string path)
	{
		return GameObject.Find("HeroNote").transform.FindChild("Frames/" + path).gameObject;
	}

	/// <summary>
	/// With all three items found, Chapter1's reward shows in white with 1000 gold and icon frame 3
	/// is hidden. Pressing it pays the gold, records reward 1, unlocks its achievement and saves.
	/// Reopening the note then swaps Button02 for Button01.
	/// </summary>
	[Fact]
	public void HeroNoteChapterWithEveryItemFoundPaysItsGoldAndThenShowsItAsTaken()
	{
		Host.Reset();
		Game();
		PlayGamesPlatform.Reset();
		CGooglePlayController.Instance.Init();
		CPlayerData.Instance.finishquests.AddRange(new[] { "item_0001", "item_0002", "item_0003" });
		int gold = CPlayerData.Instance.gold;
		var note = HeroNote();
		note.transform.parent.gameObject.SetActive(true);
		Host.Frame(1f / 30);

		Assert.True(Frame("Chapter1/Button02/GButton02").activeSelf);
		Assert.Equal("<color=white>Reward</color>", Frame("Chapter1/Button02/Label/Reward").GetComponent<Text>().text);
		Assert.Equal("1000", Frame("Chapter1/Button02/Label/Value").GetComponent<TextMesh>().text);
		Assert.False(Frame("Chapter1/3").activeSelf);
		// Selecting icon 1 shows that item's name and where it is found.
		Frame("Chapter1/1").GetComponent<CUIHeroNoteIcon>().select();
		Assert.Equal("Silver Ring\nFound in Chapter 1 - Stage 2", note._text.text);

		Frame("Chapter1/Button02/GButton02/Button").GetComponent<Button>().Press();
		Assert.Equal(gold + 1000, CPlayerData.Instance.gold);
		Assert.Equal(new[] { 1 }, CPlayerData.Instance.rewards);
		Assert.True(PlayGamesPlatform.Instance.Achievements.ContainsKey("ACHIEVEMENT_ID_PLACEHOLDER_1"));
		Assert.Contains("\"rewards\":[1]", File.ReadAllText(Path.Combine(TestScene.Save, "Playerdata.dat")));

		// Turning the note off and on again makes it rebuild its frames from the recorded rewards.
		note.gameObject.SetActive(false);
		note.gameObject.SetActive(true);
		Assert.False(Frame("Chapter1/Button02").activeSelf);
		Assert.True(Frame("Chapter1/Button01").activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void HeroNoteWeaponRewardAddsTheWeaponAndAChapterMissingItemsStaysLocked()
	{
		Host.Reset();
		Game();
		PlayGamesPlatform.Reset();
		CGooglePlayController.Instance.Init();
		CPlayerData.Instance.finishquests.Add("item_0001");
		int gold = CPlayerData.Instance.gold;
		var note = HeroNote();
		// No frame is stepped: the asserts below read what activation alone set up.
		note.transform.parent.gameObject.SetActive(true);

		// With one item of three, Chapter1's reward stays locked: GButton01 shows and the label is
		// grey.
		Assert.False(Frame("Chapter1/Button02/GButton02").activeSelf);
		Assert.True(Frame("Chapter1/Button02/GButton01").activeSelf);
		Assert.Equal("<color=grey>Reward</color>", Frame("Chapter1/Button02/Label/Reward").GetComponent<Text>().text);

		Assert.True(Frame("Chapter2/Button02/GButton02").activeSelf);
		Assert.Equal("Knight Sword", Frame("Chapter2/Button02/Label/Value").GetComponent<TextMesh>().text);
		// Coin/1 on marks a weapon reward, which is named in Value.
		Assert.True(Frame("Chapter2/Button02/Reward/Coin/1").activeSelf);
		Frame("Chapter2/Button02/GButton02/Button").GetComponent<Button>().Press();
		// The reward adds sw_0003 to the user's weapons with the prefab's atk of 12 and table
		// index 1, records reward 2, and pays no gold.
		Assert.Contains(CPrefabManager.Instance.userweapons, w => w.itemindex == "sw_0003" && w.atk == 12 && w.tableindex == 1);
		Assert.Equal(new[] { 2 }, CPlayerData.Instance.rewards);
		Assert.True(PlayGamesPlatform.Instance.Achievements.ContainsKey("ACHIEVEMENT_ID_PLACEHOLDER_2"));
		Assert.Equal(gold, CPlayerData.Instance.gold);
		Assert.Empty(Host.Exceptions);
	}
}
