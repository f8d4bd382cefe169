/*
 * Builds the town's UI camera with its map popup and checks the map: which stages are unlocked and
 * marked, how entering a stage asks for its gold, pays it and loads the stage scene through the
 * loading screen, and how the map scrolls between two chapters. A last test checks tab switching
 * and the row picker. Town builds the whole hierarchy inactive and activates it once at the end.
 * OpenMap then shows the popup layer and the map, and the tests press stage buttons or call the
 * scroll methods directly.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
	/// <summary>
	/// This is the scene name the chapter 1, stage 2 button loads, in the form Town gives every
	/// button.
	/// </summary>
	const string Stage2 = "Chapter1 Stage 2_0";

	/// <summary>The town's UI camera (CUIController with its HUD, popup layer, public popup, loading screen and sounds)
	/// and its map: the chapter scroll with its stage buttons (off_NN/1), their locks and the marker.</summary>
	static GameObject Town()
	{
		TestScene.Game();
		GooglePlayGames.PlayGamesPlatform.Reset();
		CPrefabManager.Instance.default_weapone = new GameObject("sw_9999");
		var ui = new GameObject("UICamera");
		// The camera is built inactive and activated once at the end, so no component starts
		// before the children it looks up exist.
		ui.SetActive(false);
		ui.AddComponent<AudioSource>();
		var controller = ui.AddComponent<CUIController>();
		controller.hpbar = TestScene.Add<Image>(ui, "HUD/Canvas/HP");
		controller.block = TestScene.Child(ui, "Block");
		controller.objects = new GameObject("Objects");
		new GameObject("Object");
		TestScene.Child(ui, "HUD/Canvas/Traing/lock");
		TestScene.Child(ui, "HUD/TreasureBox");
		TestScene.Child(ui, "HUD/Joystick");
		TestScene.Child(ui, "MissionPopup");
		foreach (string sound in new[] { "Accept", "Cancel", "CloseSound", "StartButtonSound" }) TestScene.Add<AudioSource>(ui, "Sound/" + sound);
		var loading = TestScene.Add<Animation>(ui, "NextSeneLoading/PlayerForLoading");
		// The loading screen's animation is given an empty clip named LoadingAnimation so that
		// clip can be played.
		loading.AddClip(new AnimationClip { name = "LoadingAnimation" }, "LoadingAnimation");
		TestScene.Child(ui, "NextSeneLoading").SetActive(false);

		TestScene.PublicPopup(ui);
		foreach (string other in new[] { "Shop", "Info", "Dragon" }) TestScene.Child(ui, "PopUpUI/" + other).SetActive(false);

		GameObject map = TestScene.Child(ui, "PopUpUI/Map");
		map.SetActive(false);
		var scroll = map.AddComponent<CUIMapScroll>();
		scroll.scroll = TestScene.Child(map, "Scroll").transform;
		scroll.select = TestScene.Child(map, "Scroll/Select");
		scroll.eventsystem = new GameObject("EventSystem");
		TestScene.Child(map, "Right");
		TestScene.Child(map, "Left");
		TestScene.Add<AudioSource>(map, "Sound");
		// Two chapters of three stages each. Lock<chapter> holds one lock child per stage. Each
		// button off_01 to off_03 has hidden State, State/S and State/H markers, and its child "1"
		// holds what a press goes through.
		for (int chapter = 1; chapter <= 2; chapter++)
		{
			var locks = TestScene.Add<CStageLock>(map, "Scroll/Lock" + chapter);
			locks.chapter = chapter;
			for (int stage = 1; stage <= 3; stage++)
			{
				TestScene.Child(locks.gameObject, stage.ToString());
				GameObject button = TestScene.Child(map, "Scroll/Background/Chapter" + chapter + "/off_" + stage.ToString("D2"));
				// Buttons lie 100 apart in x per stage and 10 apart in y per chapter, so the
				// marker's position tells exactly which button it sits on.
				button.transform.position = new Vector3(100 * stage, 10 * chapter, 0);
				TestScene.Child(button, "State/S").SetActive(false);
				TestScene.Child(button, "State/H").SetActive(false);
				TestScene.Child(button, "State").SetActive(false);
				// For example, chapter 1 and stage 2 give "Chapter1 Stage 2_0", the Stage2
				// constant.
				string scene = "Chapter" + chapter + " Stage " + stage + "_0";
				TestScene.Add<CSelectedStage>(button, "1").Selected = scene;
				var enter = TestScene.Add<CUIButtonEvent>(button, "1");
				enter.scene = scene;
				TestScene.Add<TextMesh>(button, "1/Label/Title").text = "Forest " + stage;
				// The price is 100 per stage, so stage 2 costs 200: the sum the popup asks for and
				// the first test pays.
				TestScene.Add<TextMesh>(button, "1/Button_Enter/Text").text = (100 * stage).ToString();
				// The click is wired to popupenterscene, so Press goes through the same handler a
				// tap does.
				TestScene.Add<Button>(button, "1").onClick.AddListener(enter.popupenterscene);
				TestScene.Add<Image>(button, "1").color = Color.white;
				TestScene.Add<CUIButton>(button, "1");
				TestScene.Add<AudioSource>(button, "1/Sound");
			}
		}
		ui.SetActive(true);
		Host.Frame(1f / 30);
		return ui;
	}

	/// <summary>What the map trigger in the town does when the player walks in.</summary>
	static Transform OpenMap(GameObject ui)
	{
		ui.transform.FindChild("PopUpUI").gameObject.SetActive(true);
		ui.transform.FindChild("PopUpUI/Map").gameObject.SetActive(true);
		Host.Frame(1f / 30);
		return ui.transform.FindChild("PopUpUI/Map");
	}

	static Transform StageButton(Transform map, int chapter, int stage)
	{
		// Child "1" holds the Button, and its parent off_NN holds the State markers and is where
		// the marker is placed.
		return map.FindChild("Scroll/Background/Chapter" + chapter + "/off_" + stage.ToString("D2") + "/1");
	}

	static CPublicPopup Popup()
	{
		return GameObject.Find("UICamera/PopUpUI/Public_Popup").GetComponent<CPublicPopup>();
	}

	[Fact]
	public void EnteringAnOpenStagePaysItsGoldAndTheLoadingScreenLoadsTheStage()
	{
		Host.Reset();
		var town = Town();
		Host.RegisterScene(Stage2, () => FirstScene.MainCamera());
		// With stage 1 cleared, stage 2 is open. Gold of 500 covers its price of 200 and leaves
		// 300.
		CPlayerData.Instance.clearstage = 1;
		CPlayerData.Instance.gold = 500;
		Transform map = OpenMap(town);

		StageButton(map, 1, 2).GetComponent<Button>().Press();
		Assert.True(Popup().gameObject.activeInHierarchy);
		// The question is built from the button's title text "Forest 2" and its price text "200".
		Assert.Equal("Enter Forest 2 for 200 gold?", Popup().transform.FindChild("Label/Text").GetComponent<Text>().text);
		Popup().accept();
		Assert.Equal(300, CPlayerData.Instance.gold);
		// The gold is written to Playerdata.dat at once, before the stage has loaded.
		Assert.Contains("\"iGold\":300", File.ReadAllText(Path.Combine(TestScene.Save, "Playerdata.dat")));
		Assert.False(town.transform.FindChild("HUD").gameObject.activeSelf);
		Assert.False(map.gameObject.activeSelf);
		Assert.False(town.transform.FindChild("PopUpUI").gameObject.activeSelf);
		Assert.True(town.transform.FindChild("NextSeneLoading").gameObject.activeSelf);
		Assert.Equal(0f, StageButton(map, 1, 2).GetComponent<Image>().color.a);
		// The stage loads over the following frames; the loop allows up to 60 frames, two seconds
		// at 1/30 s each.
		Assert.NotEqual(Stage2, Application.loadedLevelName);

		for (int frame = 0; frame < 60 && Application.loadedLevelName != Stage2; frame++) Host.Frame(1f / 30);
		Assert.Equal(Stage2, Application.loadedLevelName);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void StageCostingMoreGoldThanThePlayerHasIsRefused()
	{
		Host.Reset();
		var town = Town();
		CPlayerData.Instance.clearstage = 1;
		// 150 gold is less than stage 2's 200, so the popup shows the etc_0005 translation instead
		// of the price question.
		CPlayerData.Instance.gold = 150;
		Transform map = OpenMap(town);

		StageButton(map, 1, 2).GetComponent<Button>().Press();
		Assert.Equal(CTransLateSystemManager.Instance.getTransLation("etc_0005"), Popup().transform.FindChild("Label/Text").GetComponent<Text>().text);
		// Accepting this popup only closes it: no gold is taken, the map stays open and no load
		// starts, so nextlevelprogress stays null.
		Popup().accept();
		Host.Run(40);
		Assert.Equal(150, CPlayerData.Instance.gold);
		Assert.False(Popup().gameObject.activeSelf);
		Assert.True(map.gameObject.activeSelf);
		Assert.False(town.transform.FindChild("NextSeneLoading").gameObject.activeSelf);
		Assert.Null(CPlayerData.Instance.nextlevelprogress);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void MapUnlocksTheClearedStagesAndTheNextMarksItAndShowsTheirDifficulty()
	{
		Host.Reset();
		var town = Town();
		// With clearstage 1, chapter 1's locks 1 and 2 are off and lock 3 is on. Stage 2, the next
		// stage, shows its S marker and holds the Select marker. Chapter 2 is still locked and
		// Right is hidden.
		CPlayerData.Instance.clearstage = 1;
		Transform map = OpenMap(town);

		Transform lock1 = map.FindChild("Scroll/Lock1");
		Assert.False(lock1.FindChild("1").gameObject.activeSelf);
		Assert.False(lock1.FindChild("2").gameObject.activeSelf);
		Assert.True(lock1.FindChild("3").gameObject.activeSelf);
		Assert.False(StageButton(map, 1, 1).parent.FindChild("State").gameObject.activeSelf);
		Assert.True(StageButton(map, 1, 2).parent.FindChild("State/S").gameObject.activeSelf);
		Assert.True(map.FindChild("Scroll/Lock2/1").gameObject.activeSelf);
		Assert.Equal(StageButton(map, 1, 2).parent.position, map.FindChild("Scroll/Select").position);
		Assert.False(map.FindChild("Right").gameObject.activeSelf);

		// The next stage is cleared while the map is open: its lock goes within the second.
		CPlayerData.Instance.clearstage = 2;
		Host.Run(31);
		Assert.False(lock1.FindChild("3").gameObject.activeSelf);
		// Stage 3, now the next stage, shows its H marker.
		Assert.True(StageButton(map, 1, 3).parent.FindChild("State/H").gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void MapScrollsBetweenChaptersUpToTheLastOneReached()
	{
		Host.Reset();
		var town = Town();
		// With clearchapter 1, the map opens on chapter 2, one chapter width (1280) to the left,
		// with the marker on chapter 2's first stage.
		CPlayerData.Instance.clearchapter = 1;
		Transform map = OpenMap(town);
		var scroll = map.GetComponent<CUIMapScroll>();
		Assert.Equal(new Vector3(-1280, 0, 0), scroll.scroll.localPosition);
		Assert.Equal(StageButton(map, 2, 1).parent.position, scroll.select.transform.position);
		Assert.True(map.FindChild("Left").gameObject.activeSelf);
		Assert.False(map.FindChild("Right").gameObject.activeSelf);

		// scrollobjectleft hides Left at once and plays the map's sound. After 700 frames the
		// scroll reaches 0, the first chapter, where only Right shows.
		scroll.scrollobjectleft();
		Assert.False(map.FindChild("Left").gameObject.activeSelf);
		Assert.True(map.FindChild("Sound").GetComponent<AudioSource>().isPlaying);
		Host.Run(700);
		Assert.Equal(Vector3.zero, scroll.scroll.localPosition);
		Assert.True(map.FindChild("Right").gameObject.activeSelf);
		Assert.False(map.FindChild("Left").gameObject.activeSelf);

		// scrollobjectright goes back to -1280, the last chapter reached, and stops there with
		// Right hidden.
		scroll.scrollobjectright();
		Host.Run(700);
		Assert.Equal(new Vector3(-1280, 0, 0), scroll.scroll.localPosition);
		Assert.True(map.FindChild("Left").gameObject.activeSelf);
		Assert.False(map.FindChild("Right").gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TabsSwitchAndTheRowPickerFollowsThePickedRow()
	{
		Host.Reset();
		TestScene.Game();
		var list = new GameObject("List");
		var frame = new GameObject("SelectFrame").transform;
		frame.position = new Vector3(5, 0, 1);
		// Three rows lie 40 apart in y, each with a picker. Only row 0's picker is given the
		// frame, yet picking row 2 still moves that frame.
		for (int row = 0; row < 3; row++)
		{
			GameObject r = TestScene.Child(list, "Row" + row);
			r.transform.position = new Vector3(0, -40 * row, 0);
			var pick = TestScene.Add<CSelectFrame>(r, "SelectButton");
			if (row == 0) pick._SelectFrame = frame;
		}
		var tabs = new GameObject("Tabs");
		var tab = TestScene.Add<CChangeTap>(tabs, "Weapon/Button");
		tab.target = TestScene.Child(tabs, "Pet");
		tab.target.SetActive(false);
		Host.Frame(1f / 30);

		list.transform.FindChild("Row2/SelectButton").GetComponent<CSelectFrame>().pick();
		// The frame takes the picked row's y (-80 for row 2) and keeps its own x of 5 and z of 1.
		Assert.Equal(new Vector3(5, -80, 1), frame.position);

		// Pressing the Weapon tab's button hides the Weapon object, its parent, and shows its
		// target, Pet.
		tab.press();
		Assert.False(tabs.transform.FindChild("Weapon").gameObject.activeSelf);
		Assert.True(tabs.transform.FindChild("Pet").gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}
}
