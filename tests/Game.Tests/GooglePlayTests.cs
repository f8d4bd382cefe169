/*
 * Exercises CGooglePlayController against PlayGamesPlatform: sign-in, posting a stage time on
 * clear, cloud save and load, invitations, and what happens while signed out. Read and Write
 * access the save files in TestScene.Save. Town builds the public popup that asks the cloud
 * questions and the mail box writeFileData clears, then runs one frame. The cloud tests follow one
 * order: Init, a first SaveToCloud, a changed local file, then a load or a second save answered
 * through the popup.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class GooglePlayTests
{
	// Playerdata.dat and VolatileData.dat live beside the data folder, as CGameSystemManager keeps them.
	static string Read(string file) { return File.ReadAllText(Path.Combine(TestScene.Save, file)).TrimEnd(); }
	static void Write(string file, string text) { File.WriteAllText(Path.Combine(TestScene.Save, file), text + "\n"); }

	static void Start()
	{
		TestScene.Game();
		PlayGamesPlatform.Reset();
	}

	// The town's part the cloud save needs: the UI camera with the public popup and the mail box writeFileData clears.
	static CPublicPopup Town()
	{
		Start();
		GameObject ui = new GameObject("UICamera");
		CPublicPopup popup = TestScene.Add<CPublicPopup>(ui, "PopUpUI/Public_Popup");
		Animation anim = popup.gameObject.AddComponent<Animation>();
		anim.AddClip(new AnimationClip { name = "Start" }, "Start");
		anim.AddClip(new AnimationClip { name = "Out" }, "Out");
		// The two-button frame is shown and the one-button frame hidden, giving the popup its yes
		// and no layout for the cloud questions.
		TestScene.Child(popup.gameObject, "Frame/OneButton").SetActive(false);
		TestScene.Child(popup.gameObject, "Frame/TwoButton");
		TestScene.Child(popup.gameObject, "OneButton").SetActive(false);
		TestScene.Child(popup.gameObject, "TwoButton");
		TestScene.Add<UnityEngine.UI.Text>(popup.gameObject, "Label/Text");
		popup.label = popup.transform.FindChild("Label");
		TestScene.Add<AudioSource>(ui, "Sound/Accept");
		TestScene.Add<AudioSource>(ui, "Sound/Cancel");
		TestScene.Add<CUIMailScroll>(ui, "MailBox/Frame/Scroll View/Viewport/Content");
		new GameObject("GooglePlayController").AddComponent<CGooglePlayController>();
		// One frame at 1/30 s lets the new components run their start-up before a test calls into
		// them.
		Host.Frame(1f / 30);
		return popup;
	}

	[Fact]
	public void InitSignsInAsTheLocalPlayer()
	{
		Start();
		Host.Frame(1f / 30);
		CGooglePlayController gp = new GameObject("GooglePlayController").AddComponent<CGooglePlayController>();
		// Creating the controller does not sign in; only Init does.
		Assert.False(gp.isLogin());

		CGooglePlayController.Instance.Init();

		Assert.True(gp.isLogin());
	}

	[Fact]
	public void StageClearPostsItsTimeToTheStagesLeaderboard()
	{
		Start();
		new GameObject("GooglePlayController").AddComponent<CGooglePlayController>();
		Host.Frame(1f / 30);
		Host.RegisterScene("Chapter1 Stage 1_0", () => FirstScene.MainCamera());
		Application.LoadLevel("Chapter1 Stage 1_0");
		CPrefabManager.Instance.default_weapone = new GameObject("w_01");
		CPlayerData.Instance.questIndex = "item_0001";
		CPlayerData.Instance.finishquests.Add("item_0001");
		CPlayerData.Instance.timerecord.Add(0);
		// The recorded lap time is posted unchanged, as the score value 83250 asserted below.
		CPlayerData.Instance.finishlaptime = 83250;
		CGooglePlayController.Instance.Init();
		CNextScene next = new GameObject("Stage").AddComponent<CNextScene>();
		next.scenename = "Chapter1 Stage 2_0";

		next.setclear();

		var score = Assert.Single(PlayGamesPlatform.Instance.Scores);
		Assert.Equal("LEADERBOARD_STAGE_0101", score.leaderboardID);
		Assert.Equal(83250L, score.value);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CloudLoadAnsweredYesRestoresTheSavedPlayerData()
	{
		CPublicPopup popup = Town();
		Write("Playerdata.dat", "{\"iGold\":1000}");
		Write("VolatileData.dat", "{\"iso\":\"en\"}");
		CGooglePlayController.Instance.Init();
		CGooglePlayController.Instance.SaveToCloud();
		// The first save, with no earlier cloud save, completes without asking, so mSaving is
		// already false.
		Assert.False(CGooglePlayController.Instance.mSaving);
		// The local files are changed after saving, so a load that restores them can be seen.
		Write("Playerdata.dat", "{\"iGold\":5}");
		Write("VolatileData.dat", "{\"iso\":\"ko\"}");

		CGooglePlayController.Instance.LoadFromCloud();
		Host.Frame(1f / 30);
		Assert.True(popup.gameObject.activeInHierarchy);
		Assert.Equal("Load the saved game?", popup.label.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text);
		popup.accept();

		Assert.Equal("{\"iGold\":1000}", Read("Playerdata.dat"));
		Assert.Equal("{\"iso\":\"en\"}", Read("VolatileData.dat"));
		Assert.False(CGooglePlayController.Instance.isloading);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CloudLoadAnsweredNoLeavesThePlayerData()
	{
		CPublicPopup popup = Town();
		Write("Playerdata.dat", "{\"iGold\":1000}");
		CGooglePlayController.Instance.Init();
		CGooglePlayController.Instance.SaveToCloud();
		Write("Playerdata.dat", "{\"iGold\":5}");

		CGooglePlayController.Instance.LoadFromCloud();
		popup.cancel();
		// Forty frames let the popup's close play out, after which it is inactive.
		Host.Run(40);

		Assert.Equal("{\"iGold\":5}", Read("Playerdata.dat"));
		Assert.False(popup.gameObject.activeSelf);
		Assert.False(CGooglePlayController.Instance.isloading);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SavingOverAnEarlierCloudSaveAsksFirstAndNoKeepsIt()
	{
		CPublicPopup popup = Town();
		Write("Playerdata.dat", "{\"iGold\":1000}");
		CGooglePlayController.Instance.Init();
		CGooglePlayController.Instance.SaveToCloud();
		Write("Playerdata.dat", "{\"iGold\":5}");

		CGooglePlayController.Instance.SaveToCloud();
		// A save over an earlier cloud save asks first and stays in the saving state until
		// answered; cancel clears that state.
		Assert.True(CGooglePlayController.Instance.mSaving);
		Assert.True(popup.gameObject.activeInHierarchy);
		popup.cancel();
		Assert.False(CGooglePlayController.Instance.mSaving);
		Host.Run(40);

		// Loading afterwards still brings back 1000 gold, which shows the cancelled save did not
		// overwrite the cloud.
		CGooglePlayController.Instance.LoadFromCloud();
		popup.accept();
		Assert.Equal("{\"iGold\":1000}", Read("Playerdata.dat"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AnInvitationAnsweredNoIsDeclinedAndYesJoinsItsRoomInTheMatchsScene()
	{
		CPublicPopup popup = Town();
		Host.RegisterScene("Level2 Stage 1_0", () => { FirstScene.MainCamera(); new GameObject("RealTime").AddComponent<CRealTimeManager>(); });
		CGooglePlayController.Instance.Init();
		var room = PlayGamesPlatform.Instance.RealTime;
		var text = popup.label.FindChild("Text").GetComponent<UnityEngine.UI.Text>();

		// An invitation with the raid variant asks about a raid; declining it removes it from the
		// room's invitations.
		room.AddInvitation("inv_raid", "p_cat", "Cat", (uint)CGameSystemManager.Instance.raidver1);
		Assert.True(popup.gameObject.activeInHierarchy);
		Assert.Equal("You are invited to a raid. Join it?", text.text);
		popup.cancel();
		Assert.Empty(room.Invitations);
		Host.Run(40);

		// The PvP variant leads to the PvP question; accepting loads "Level2 Stage 1_0", where
		// CRealTimeManager joins the room with Bob and the local player.
		room.AddInvitation("inv_pvp", "p_bob", "Bob", (uint)CGameSystemManager.Instance.pvpver1);
		Assert.True(popup.gameObject.activeInHierarchy);
		Assert.Equal("You are invited to a PvP match. Join it?", text.text);
		popup.accept();
		Host.Frame(1f / 30);
		Assert.Equal("Level2 Stage 1_0", Application.loadedLevelName);
		Assert.True(room.IsRoomConnected());
		Assert.Equal((uint)CGameSystemManager.Instance.pvpver1, room.Variant);
		Assert.Equal(new[] { "p_bob", "p_local" }, room.GetConnectedParticipants().Select(p => p.ParticipantId));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SignedOutNothingIsReportedOrSavedAndTheButtonsSignIn()
	{
		CPublicPopup popup = Town();
		Write("Playerdata.dat", "{\"iGold\":1000}");
		CGooglePlayController gp = CGooglePlayController.Instance;

		// While signed out, achievements, scores and auto-saves are all dropped, with nothing
		// recorded.
		gp.unLockAchievement("ACHIEVEMENT_PRINCESS_P01");
		gp.posLeaderBoard(12, "LEADERBOARD_ID_PLACEHOLDER");
		gp.AutoSaveToCloud();
		Assert.Empty(PlayGamesPlatform.Instance.Achievements);
		Assert.Empty(PlayGamesPlatform.Instance.Scores);
		Assert.False(gp.mSaving);
		Assert.False(gp.isLogin());

		// LoadFromCloud signs in when needed; here no popup opens and isloading ends false.
		gp.LoadFromCloud();
		Assert.True(gp.isLogin());
		Assert.False(popup.gameObject.activeInHierarchy);
		Assert.False(gp.isloading);

		gp.unLockAchievement("ACHIEVEMENT_PRINCESS_P01");
		Assert.Equal(100.0, PlayGamesPlatform.Instance.Achievements["ACHIEVEMENT_PRINCESS_P01"]);
		Assert.Empty(Host.Exceptions);
	}
}
