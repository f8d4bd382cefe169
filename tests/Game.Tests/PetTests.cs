/*
 * Builds the prefabs and scene pieces for pet tests, then drives the game through Host frames.
 * Everything is checked through UI label text, CPlayerData, the saved player file and an empty
 * Host.Exceptions. PetScene keeps prefabs under one inactive holder, and fills pet and weapon
 * prefabs with values from CGameSystemManager's tables as the editor data would. PetTests wire up
 * the info window's pet list, the town's pet display, and a player carrying a pet. Each test then
 * acts on them: strengthening, adding pets, or taking hits.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The prefabs the pet, gacha, coupon and mail scenes hold, as the editor saved them. Prefab assets are out of
/// the scene, so they are kept active under an inactive holder: they do not run, and their clones do.</summary>
public static class PetScene
{
	static GameObject holder;

	public static GameObject Prefabs()
	{
		// GameObject.Find skips the inactive holder, so it is kept here; Host.Reset destroys it.
		if (holder == null)
		{
			holder = new GameObject("Prefabs");
			holder.SetActive(false);
		}
		return holder;
	}

	/// <summary>CPrefabManager.petlist with a prefab per PetTable row, and the starter weapon as default_weapone
	/// (writePlayerData saves its name).</summary>
	public static void Pets()
	{
		GameObject list = TestScene.Child(Prefabs(), "PetList");
		// Each index is looked up in the game tables, so all three must have PetTable rows.
		foreach (string index in new[] { "pet_0001", "pet_0002", "pet_0003" }) Pet(list.transform, index);
		CPrefabManager.Instance.petlist = list;
		CPrefabManager.Instance.default_weapone = Weapon("sw_9999");
	}

	/// <summary>A pet model named by its index, with the fields CPetPrebfSettingData's Start fills in the editor.</summary>
	public static GameObject Pet(Transform parent, string index)
	{
		var pet = new GameObject(index);
		pet.transform.parent = parent;
		var data = pet.AddComponent<CPetPrebfSettingData>();
		data.index = index;
		data.grade = CGameSystemManager.Instance.getPetGrade(index);
		// Empty skill arrays give every test pet no skills.
		data.skills = new CPlayerSkillBullet[0];
		data.skillstrings = new string[0];
		data._icon = Resources.Load<Sprite>("Icons/" + index);
		pet.AddComponent<Animation>();
		pet.AddComponent<CPetFollowplayer>();
		return pet;
	}

	/// <summary>A weapon prefab named by its index, with its WeaponArea, valued from WeaponTable as CPrebfSettingData does.</summary>
	public static GameObject Weapon(string index)
	{
		var weapon = new GameObject(index);
		weapon.transform.parent = TestScene.Child(Prefabs(), "Weapons").transform;
		var data = weapon.AddComponent<CPrebfSettingData>();
		data.index = index;
		data.price = CGameSystemManager.Instance.getWeaponPrice(index).ToString();
		data.maxStrength = CGameSystemManager.Instance.getWeaponStrength(index);
		data.grade = CGameSystemManager.Instance.getWeaponGrade(index);
		data._icon = Resources.Load<Sprite>("Icons/" + index);
		// The attack value goes on the WeaponArea child, which is the component the player's
		// weaponecollision later points at.
		TestScene.Add<CCheckWeapontoMob>(weapon, "WeaponArea").atk = CGameSystemManager.Instance.getWeaponAttack(index);
		return weapon;
	}

	public static Dictionary<string, object> Saved()
	{
		// Reads the file writePlayerData saves under TestScene.Save; tests cast the parsed
		// "userpet" entry to a dictionary array and numbers to int.
		return JsonParser.jsonReader(File.ReadAllText(Path.Combine(TestScene.Save, "Playerdata.dat")));
	}

	public static string Text(Transform t, string path)
	{
		// The path is relative to t; a missing child makes Find return null and this throws.
		return t.Find(path).GetComponent<Text>().text;
	}

	/// <summary>The town's UI camera: CUIController (its own frames are another job's, so it stays disabled) and the
	/// public popup, which hides PopUpUI on the first frame as it does when the town loads.</summary>
	public static GameObject UICamera()
	{
		var ui = new GameObject("UICamera");
		// Kept inactive so no component wakes before callers finish wiring children; OpenInventory
		// activates it afterwards.
		ui.SetActive(false);
		ui.AddComponent<CUIController>().enabled = false;
		ui.AddComponent<Animation>();
		ui.AddComponent<AudioSource>();
		TestScene.PublicPopup(ui, "Label", 0.3f);
		return ui;
	}
}

public class PetTests
{
	/// <summary>The info window's pet list (CPetFrame) with its slot prefab and the pet popup it refreshes.</summary>
	static CPetFrame PetInventory(GameObject ui)
	{
		// Slot child names match the paths the tests read, such as "Labels/Name" and
		// "02_Button_OFF/Label/Equipment".
		GameObject slot = TestScene.Child(PetScene.Prefabs(), "PetSlot");
		var data = slot.AddComponent<CUIPetData>();
		data.label = TestScene.Child(slot, "Labels").transform;
		foreach (string name in new[] { "Name", "Grade", "DisplayAtk", "DisplayHP" }) TestScene.Add<Text>(slot, "Labels/" + name);
		data.strengthprice = TestScene.Add<Text>(slot, "Button_Reinforce/DisplayPrice").transform;
		data._icon = TestScene.Add<Image>(slot, "Icon").transform;
		data.skill1 = TestScene.Add<Image>(slot, "Skill1");
		data.skill2 = TestScene.Add<Image>(slot, "Skill2");
		data.skill1.gameObject.SetActive(false);
		data.skill2.gameObject.SetActive(false);
		TestScene.Child(slot, "2").SetActive(false);
		TestScene.Add<Text>(slot, "02_Button_OFF/Label/Equipment");

		GameObject info = TestScene.Child(ui, "PopUpUI/Info");
		var popup = TestScene.Add<CUIPopupdatasetting>(info, "PetInfo");
		popup.label = TestScene.Child(popup.gameObject, "Labels").transform;
		foreach (string name in new[] { "Name", "Grade", "SkillName", "SkillText", "SkillName2", "SkillText2", "AddAtk", "AddHp", "DisplayAtk", "DisplayHp" })
			TestScene.Add<Text>(popup.gameObject, "Labels/" + name);
		popup._icon = TestScene.Add<Image>(popup.gameObject, "Icon").transform;
		TestScene.Add<Image>(popup.gameObject, "Skill_Icon");
		TestScene.Add<Image>(popup.gameObject, "Skill_Icon2");

		var frame = TestScene.Add<CPetFrame>(info, "Pets");
		frame.prefb = slot;
		frame.select = TestScene.Child(info, "01_SelectTap").transform;
		frame.popup = popup;
		return frame;
	}

	/// <summary>The town with the player's pets; the player opens the info window after the town has loaded.</summary>
	static CPetFrame OpenInventory(params UserPet[] pets)
	{
		TestScene.Game();
		PetScene.Pets();
		CPrefabManager.Instance.userpets.AddRange(pets);
		// The last pet passed is made the equipped one, so the first test expects equipmentidx 1
		// for Owl.
		CPrefabManager.Instance.default_pet = CPrefabManager.Instance.petlist.transform.Find(pets[pets.Length - 1].itemindex).gameObject;
		GameObject ui = PetScene.UICamera();
		CPetFrame frame = PetInventory(ui);
		ui.SetActive(true);
		// The first frame lets the public popup hide PopUpUI, so it is reopened afterwards as the
		// player would, and two more frames let the frame fill its list.
		Host.Frame();
		ui.transform.Find("PopUpUI").gameObject.SetActive(true);
		Host.Run(2);
		return frame;
	}

	[Fact]
	public void PetListShowsEachPetWithItsValuesAndMarksTheEquippedOne()
	{
		CPetFrame frame = OpenInventory(new UserPet("Chick", "pet_0001", 3, 0), new UserPet("Owl", "pet_0002", 4, 1));

		// One slot is cloned per owned pet, in userpets order.
		Assert.Equal(2, frame.transform.childCount);
		Transform owl = frame.transform.GetChild(1);
		// The level shows as Lv 2 both for Owl built with a last argument of 1 and for Chick once
		// strengthening takes its strength to 1.
		Assert.Equal("OwlLv 2", PetScene.Text(owl, "Labels/Name"));
		Assert.Equal("x 2", PetScene.Text(owl, "Labels/Grade"));
		Assert.Equal("ATK + 12", PetScene.Text(owl, "Labels/DisplayAtk"));
		Assert.Equal("Hp + 230", PetScene.Text(owl, "Labels/DisplayHP"));
		Assert.Equal("25", PetScene.Text(owl, "Button_Reinforce/DisplayPrice"));
		Assert.Equal(1, frame.equipmentidx);
		Assert.Equal("<color=red> " + CTransLateSystemManager.Instance.getTransLation("ui_0016") + " </color>",
			PetScene.Text(owl, "02_Button_OFF/Label/Equipment"));
		Assert.Equal(CTransLateSystemManager.Instance.getTransLation("ui_0015"),
			PetScene.Text(frame.transform.GetChild(0), "02_Button_OFF/Label/Equipment"));
		// The select marker is moved onto the equipped pet's slot.
		Assert.Equal(owl.position, frame.select.position);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void StrengtheningAPetCostsDiamondsAndIsSavedAndRefusedWhenShort()
	{
		CPetFrame frame = OpenInventory(new UserPet("Chick", "pet_0001", 3, 0));
		// 25 diamonds cover one strengthening, which leaves 5, but not a second.
		CPlayerData.Instance.dia = 25;
		CUIPetData chick = frame.transform.GetChild(0).GetComponent<CUIPetData>();

		chick.popupstrength();
		// Strengthening only happens once the confirmation popup is accepted.
		CPublicPopup.Instance.accept();
		Host.Run(2);

		Assert.Equal(5, CPlayerData.Instance.dia);
		Assert.Equal(1, CPrefabManager.Instance.userpets[0].strength);
		Assert.Equal("ChickLv 2", PetScene.Text(chick.transform, "Labels/Name"));
		Assert.Equal("ATK + 6", PetScene.Text(chick.transform, "Labels/DisplayAtk"));
		Assert.Equal("ChickLv 2", PetScene.Text(frame.popup.label, "Name"));
		Assert.Equal("Hp + 120", PetScene.Text(frame.popup.label, "DisplayHp"));
		// AddHp shows the gain from this level, 20, in lime.
		Assert.Equal("<color=lime>( +20 ) </color>", PetScene.Text(frame.popup.label, "AddHp"));
		Assert.True(GameObject.Find("UICamera").GetComponent<Animation>().IsPlaying("strength_pet"));
		var saved = (Dictionary<string, object>[])PetScene.Saved()["userpet"];
		Assert.Equal(1, (int)saved[0]["strength"]);
		Assert.Equal(5, (int)PetScene.Saved()["iDia"]);

		Host.Run(30);
		chick.popupstrength();
		// With 5 diamonds the popup shows the etc_0004 text instead, and accepting it changes
		// neither diamonds nor strength.
		Assert.Equal(CTransLateSystemManager.Instance.getTransLation("etc_0004"), PetScene.Text(CPublicPopup.Instance.label, "Text"));
		CPublicPopup.Instance.accept();
		Host.Run(2);
		Assert.Equal(5, CPlayerData.Instance.dia);
		Assert.Equal(1, CPrefabManager.Instance.userpets[0].strength);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TownShowsThePlayersPetsWhenItLoadsAndEachPetOnce()
	{
		TestScene.Game();
		PetScene.Pets();
		CPrefabManager.Instance.userpets.Add(new UserPet("Chick", "pet_0001", 3, 0));
		var town = new GameObject("TownPet").AddComponent<CTownPetDirection>();
		// One frame runs Start, which registers this object as townpet and places each owned pet
		// at the origin, idling.
		Host.Frame();

		Assert.Same(town, CGameSystemManager.Instance.townpet);
		Transform chick = town.transform.Find("pet_0001");
		Assert.True(chick.gameObject.activeInHierarchy);
		Assert.Equal(Vector3.zero, chick.localPosition);
		Assert.True(chick.GetComponent<Animation>().IsPlaying("idle"));

		var owl = new UserPet("Owl", "pet_0002", 4, 0);
		// Owl twice, a second Chick and an index with no prefab add only one child (Owl): each
		// index is kept once and an unknown one is skipped.
		town.addPet(owl);
		town.addPet(owl);
		town.addPet(new UserPet("Chick", "pet_0001", 3, 0));
		town.addPet(new UserPet("?", "pet_9999", 0, 0));
		Host.Frame();

		Assert.Equal(2, town.transform.childCount);
		Assert.Equal("pet_0002", town.transform.GetChild(1).name);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PetTakesThePlayersHitsUntilItsHitPointsRunOutThenRunsAway()
	{
		TestScene.Game();
		PetScene.Pets();
		CPrefabManager.Instance.bodybaseidx.AddRange(new[] { "body00", "body01", "body02", "body03" });
		CPrefabManager.Instance.userpets.Add(new UserPet("Chick", "pet_0001", 3, 0));
		CPrefabManager.Instance.default_pet = CPrefabManager.Instance.petlist.transform.Find("pet_0001").gameObject;

		GameObject ui = new GameObject("UICamera");
		ui.AddComponent<AudioSource>();
		var hud = ui.AddComponent<CUIController>();
		hud.enabled = false;
		hud.pethpbar = TestScene.Add<Image>(ui, "PetHp/Bar");

		GameObject font = TestScene.Child(PetScene.Prefabs(), "DamageFont");
		// One digit child per place value (1 to 10000) and value (0–9), all hidden; a damage
		// number is shown by activating digits in a clone, e.g. 30 shows "10/3" and "1/0".
		for (int i = 1; i < 100000; i *= 10)
			for (int v = 0; v < 10; v++) TestScene.Child(font, i + "/" + v).SetActive(false);

		var player = new GameObject("Player");
		player.SetActive(false);
		var controller = player.AddComponent<CPlayerController>();
		controller.enabled = false;
		TestScene.Child(player, "Body").transform.localPosition = new Vector3(-4.06f, 2.332f, 0);
		GameObject weapon = (GameObject)Object.Instantiate(CPrefabManager.Instance.default_weapone);
		weapon.transform.parent = TestScene.Child(player, "Body/Body/Weapon").transform;
		controller.weaponecollision = weapon.transform.Find("WeaponArea").GetComponent<CCheckWeapontoMob>();
		GameObject pet = (GameObject)Object.Instantiate(CPrefabManager.Instance.default_pet);
		pet.name = "Pet";
		pet.transform.parent = player.transform;
		player.SetActive(true);
		Host.Frame();
		// The weapon's 30 attack includes 5 for the pet; it drops to 25 once the pet leaves.
		Assert.Equal(15 + 5 + 10, controller.weaponecollision.atk);

		CPetFollowplayer follower = pet.GetComponent<CPetFollowplayer>();
		// The second hit lands within the 2 s unbeatable time the first sets and changes nothing;
		// 20 left and a 0.4 fill match one 30-point hit on 50.
		follower.hit(30, font);
		follower.hit(30, font);

		Assert.Equal(20, CPlayerData.Instance.petHitPoint);
		Assert.Equal(2f, controller.unbeatabletime);
		Assert.Equal(0.4f, hud.pethpbar.fillAmount, 3);
		GameObject shown = GameObject.Find("DamageFont(Clone)");
		Assert.True(shown.transform.Find("1/0").gameObject.activeSelf);
		Assert.True(shown.transform.Find("10/3").gameObject.activeSelf);

		// 101 frames outlast the unbeatable time so this hit counts, and 20 − 30 ends at 0 rather
		// than below it.
		Host.Run(101);
		follower.hit(30, font);

		Assert.Equal(0, CPlayerData.Instance.petHitPoint);
		Assert.Null(pet.transform.parent);
		Assert.True(pet.GetComponent<Animation>().IsPlaying("run"));
		Assert.False(hud.pethpbar.transform.parent.gameObject.activeSelf);
		Assert.Equal(15 + 10, controller.weaponecollision.atk);
		// With the pet gone, the body's y drops from 2.332 to 1.776.
		Assert.Equal(new Vector3(-4.06f, 1.776f, 0), player.transform.Find("Body").localPosition);
		Host.Run(90);
		// Unity's overloaded equality makes a destroyed object compare equal to null.
		Assert.True(pet == null);
		Assert.Empty(Host.Exceptions);
	}
}
