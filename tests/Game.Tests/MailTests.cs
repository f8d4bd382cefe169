/*
 * Builds the town's mail box over a game scene in which the player's mission rewards serve as the
 * mail, then checks what the rows show, what accepting a row gives and how the save holds the mail
 * afterwards. MailBox sets everything up with the box inactive, so the tests activate it and run a
 * frame before they count rows. Accept finds a row's CMailAccept, and the tests call its accept()
 * in place of the button. Mail that has been accepted leaves both the rows and
 * CPlayerData.missionreward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MailTests
{
	/// <summary>The town's mail box ("MailBox/Frame/Scroll View/Viewport/Content" under the UI camera) with its mail
	/// prefab, closed; the player's mission rewards as setting() restores them from the save.</summary>
	static CUIMailScroll MailBox(params CRewardMission[] mail)
	{
		TestScene.Game();
		PetScene.Pets();
		// The sword mail names sw_0039, so a prefab of that name has to be in the weapon list for
		// it to be given.
		CPrefabManager.Instance.weapone.Add(PetScene.Weapon("sw_9999"));
		CPrefabManager.Instance.weapone.Add(PetScene.Weapon("sw_0039"));
		// Each CRewardMission holds index, board, type and value in that order, the same four keys
		// the save test reads back.
		CPlayerData.Instance.missionreward.AddRange(mail);

		// Each row is a copy of this letter, and these are the paths a row fills: one reward icon
		// per type number (0 to 3), the name, the text and the accept button.
		GameObject letter = TestScene.Child(PetScene.Prefabs(), "Mail");
		for (int i = 0; i < 4; i++) TestScene.Add<SpriteRenderer>(letter, "TapA/Reward/Icon/" + i);
		TestScene.Add<TextMesh>(letter, "TapA/ItemName");
		TestScene.Add<Text>(letter, "TapA/ItemText");
		TestScene.Add<CMailAccept>(letter, "TapA/Button02");

		var ui = new GameObject("UICamera");
		GameObject mailbox = TestScene.Child(ui, "MailBox");
		mailbox.AddComponent<CUIMailBoxController>();
		// The box is kept closed here, so the tests decide when it fills by activating it.
		mailbox.SetActive(false);
		var scroll = TestScene.Add<CUIMailScroll>(mailbox, "Frame/Scroll View/Viewport/Content");
		scroll.prebf = letter;
		Host.Frame();
		return scroll;
	}

	static CMailAccept Accept(Transform letter)
	{
		return letter.Find("TapA/Button02").GetComponent<CMailAccept>();
	}

	[Fact]
	public void AcceptingMailGivesItsRewardAndTakesItOutOfTheBox()
	{
		// Type 0 carries gold as its value and type 3 an item index, a weapon or a pet; each row
		// lights the icon matching its type number, Icon/0 for the gold and Icon/3 for the sword.
		CUIMailScroll box = MailBox(new CRewardMission(1, "LEADERBOARD_STAGE_0101", 0, "500"),
			new CRewardMission(2, "LEADERBOARD_STAGE_0102", 3, "sw_0039"),
			new CRewardMission(3, "LEADERBOARD_STAGE_0103", 3, "pet_0002"));
		int gold = CPlayerData.Instance.gold;

		box.transform.root.Find("MailBox").gameObject.SetActive(true);
		Host.Frame();

		Assert.Equal(3, box.transform.childCount);
		Transform money = box.transform.GetChild(0), sword = box.transform.GetChild(1), pet = box.transform.GetChild(2);
		Assert.Equal("500", money.Find("TapA/ItemText").GetComponent<Text>().text);
		Assert.True(money.Find("TapA/Reward/Icon/0").gameObject.activeSelf);
		Assert.Equal("Reward Sword", sword.Find("TapA/ItemName").GetComponent<TextMesh>().text);
		Assert.True(sword.Find("TapA/Reward/Icon/3").gameObject.activeSelf);
		Assert.Equal("Owl", pet.Find("TapA/ItemText").GetComponent<Text>().text);
		// The pet row's height is kept so the relayout after the first row is removed can be
		// measured: the rows below move up by 148.
		float below = pet.localPosition.y;

		// Accepting the gold row pays its 500 and drops the row; the frame that follows lays out
		// the two rows left.
		Accept(money).accept();
		Host.Frame();
		Assert.Equal(gold + 500, CPlayerData.Instance.gold);
		Assert.Equal(2, box.transform.childCount);
		Assert.Equal(below + 148f, pet.localPosition.y, 3);

		Accept(sword).accept();
		Accept(pet).accept();
		Host.Frame();

		// The sword mail becomes the player's only UserWeapon, with table index 1 and attack 50.
		// The pet mail becomes the only UserPet and also the default pet.
		UserWeapon weapon = Assert.Single(CPrefabManager.Instance.userweapons);
		Assert.Equal("sw_0039", weapon.itemindex);
		Assert.Equal(1, weapon.tableindex);
		Assert.Equal(50, weapon.atk);
		UserPet owl = Assert.Single(CPrefabManager.Instance.userpets);
		Assert.Equal("pet_0002", owl.itemindex);
		Assert.Same(CPrefabManager.Instance.petlist.transform.Find("pet_0002").gameObject, CPrefabManager.Instance.default_pet);
		Assert.Empty(CPlayerData.Instance.missionreward);
		Assert.Equal(0, box.transform.childCount);
		// No explicit save is made in this test, so the save read back here was written while the
		// mail was accepted. It holds the new gold and an empty mail list, which reads back as
		// object[].
		Dictionary<string, object> saved = PetScene.Saved();
		Assert.Equal(gold + 500, (int)saved["iGold"]);
		Assert.Equal("System.Object[]", saved["mail"].ToString());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SavedMailKeepsWhatTheLoaderReadsAndReopeningTheBoxAddsOnlyNewMail()
	{
		// The box is opened with one mail, closed, given a second mail and reopened. It then holds
		// two rows, not three, so reopening adds only mail it does not already show.
		CUIMailScroll box = MailBox(new CRewardMission(1, "LEADERBOARD_STAGE_0101", 2, "30"));
		GameObject mailbox = box.transform.root.Find("MailBox").gameObject;
		mailbox.SetActive(true);
		Host.Frame();
		mailbox.SetActive(false);
		CPlayerData.Instance.missionreward.Add(new CRewardMission(2, "LEADERBOARD_STAGE_0102", 1, "3"));
		mailbox.SetActive(true);
		Host.Frame();

		Assert.Equal(2, box.transform.childCount);
		Assert.Equal("3", box.transform.GetChild(1).Find("TapA/ItemText").GetComponent<Text>().text);
		// The new row comes last, and its CMailAccept carries that mail's index and type.
		Assert.Equal(2, Accept(box.transform.GetChild(1)).index);
		Assert.Equal(1, Accept(box.transform.GetChild(1)).type);

		// writePlayerData stores each mail as a dictionary keyed index, board, type and value,
		// with int and string values as the loader casts them.
		CGameSystemManager.Instance.writePlayerData();
		var saved = (Dictionary<string, object>[])PetScene.Saved()["mail"];
		Assert.Equal(2, saved.Length);
		Assert.Equal(1, (int)saved[0]["index"]);
		Assert.Equal("LEADERBOARD_STAGE_0101", saved[0]["board"]);
		Assert.Equal(2, (int)saved[0]["type"]);
		Assert.Equal("30", saved[0]["value"]);
		Assert.Empty(Host.Exceptions);
	}
}
