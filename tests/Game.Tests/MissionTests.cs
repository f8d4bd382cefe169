using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The competitive mission asks an NTP server for the time: chrony from Debian on 127.0.0.1, started by .ci/run.
public class MissionTests
{
	const string Mission = "Mission Stage 1_0";
	const string LocalServer = "127.0.0.1";

	// The town's UICamera as missionStart finds it: HUD, the map popup, the public popup, the loading screen, sounds.
	static CUIController Town()
	{
		TestScene.Game();
		// The mission scene is registered so that it can be loaded.
		Host.Scenes.Add(Mission);
		CPrefabManager.Instance.default_weapone = new GameObject("sw_9999"); // the starter weapon, saved on leaving
		var ui = new GameObject("UICamera");
		TestScene.Child(ui, "HUD/TreasureBox");
		TestScene.Child(ui, "PopUpUI/Map");
		TestScene.PublicPopup(ui);
		TestScene.Child(ui, "NextSeneLoading").SetActive(false);
		TestScene.Add<AudioSource>(ui, "Sound/CloseSound");
		TestScene.Add<AudioSource>(ui, "Sound/StartButtonSound");
		Host.Frame(1f / 30); // the public popup's Start takes it as the instance and hides it
		return ui.AddComponent<CUIController>();
	}

	static void UseLocalServer(CUIController ui)
	{
		ui.ntpServer = LocalServer;
		// A default DateTime, with 0 ticks, means the server gave no answer.
		Assert.True(ui.GetNetworkTime().Ticks > 0,
			"no NTP server answers on 127.0.0.1:123: start chrony as .ci/run does (chronyd -x -f /tmp/ci-chrony.conf)");
	}

	static void EndMissionAt(string time)
	{
		// The end of the mission is the first row's time, in yyyy/MM/dd/HH format, so only to the
		// hour.
		CGameSystemManager.Instance.CompetiveTableFile.Table.Rows[0].time = time;
	}

	static string PopupText(CUIController ui)
	{
		return ui.transform.Find("PopUpUI/Public_Popup/Label/Text").GetComponent<Text>().text;
	}

	[Fact]
	public void MissionBeforeItsEndLoadsTheMissionScene()
	{
		Host.Reset();
		CUIController ui = Town();
		UseLocalServer(ui);
		// A day ahead is before the end whatever the hour.
		EndMissionAt(DateTime.UtcNow.AddDays(1).ToString("yyyy/MM/dd/HH"));

		ui.missionStart(Mission);

		Assert.Empty(Host.Exceptions);
		Assert.False(ui.transform.Find("PopUpUI/Public_Popup").gameObject.activeSelf);
		Assert.True(ui.transform.Find("NextSeneLoading").gameObject.activeSelf);
		Assert.False(ui.transform.Find("HUD").gameObject.activeSelf);
		Assert.NotNull(CPlayerData.Instance.nextlevelprogress);
		CPlayerData.Instance.nextlevelprogress.allowSceneActivation = true; // what the loading screen does when its animation ends
		Host.Frame(1f / 30);
		Assert.Equal(Mission, Application.loadedLevelName);
	}

	[Fact]
	public void MissionAfterItsEndShowsTheMissionEndedPopup()
	{
		Host.Reset();
		CUIController ui = Town();
		UseLocalServer(ui);
		// Two hours back stays past the end after the minutes are cut. At 14:30 it gives "12", an
		// end 2.5 hours ago.
		EndMissionAt(DateTime.UtcNow.AddHours(-2).ToString("yyyy/MM/dd/HH"));

		ui.missionStart(Mission);

		Assert.Empty(Host.Exceptions);
		Assert.True(ui.transform.Find("PopUpUI/Public_Popup").gameObject.activeInHierarchy);
		Assert.Equal("The mission is over.", PopupText(ui));
		Assert.False(ui.transform.Find("NextSeneLoading").gameObject.activeSelf);
		Assert.Null(CPlayerData.Instance.nextlevelprogress);
	}

	[Fact]
	public void MissionWithoutTimeServerShowsTheDisconnectPopup()
	{
		Host.Reset();
		CUIController ui = Town();
		// No server: .ci/run's chrony holds 127.0.0.1:123 and any other address is looked up outside this machine,
		// so the unspecified address stands for "nothing to ask"; it is refused here, before any packet.
		ui.ntpServer = "0.0.0.0";

		ui.missionStart(Mission);

		Assert.Empty(Host.Exceptions);
		Assert.True(ui.transform.Find("PopUpUI/Public_Popup").gameObject.activeInHierarchy);
		Assert.Equal("Cannot connect to the network.", PopupText(ui));
		Assert.Null(CPlayerData.Instance.nextlevelprogress);
	}

	[Fact]
	public void NetworkTimeIsTheServersClockInUtc()
	{
		Host.Reset();
		CUIController ui = new GameObject("UICamera").AddComponent<CUIController>();
		UseLocalServer(ui);

		DateTime time = ui.GetNetworkTime();

		Assert.Equal(DateTimeKind.Utc, time.Kind);
		// The server runs on this machine, so its clock is within a few seconds of the local UTC
		// clock.
		Assert.InRange((time - DateTime.UtcNow).TotalSeconds, -5, 5);
	}
}
