/*
 * Checks that a town start writes a new player's Playerdata.dat, that writePlayerData records the
 * live CPlayerData and CPrefabManager state, and that a later start reads it back into those
 * managers, the Player's body sprites, the held weapon, the weapon frame and the skill button.
 * Each test runs in the same order: Host.Reset, then Town to build a fresh scene, optionally
 * seeded with an earlier save, then Host.Run so the start's own frames load or write. Then it
 * makes changes, calls writePlayerData, and repeats Reset and Town with that folder. SavedFile and
 * Items read the written JSON back as dictionaries, so assertions see exactly what the next start
 * would read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveGameTests
{
	/// <summary>
	/// Town adds these to weapone in this order. Index 0 is the starter sw_9999 (the default
	/// through default_w_idx 0), 1 is sw_0001 and 2 is sw_0002; these are the indices the tests use
	/// to equip a weapon.
	/// </summary>
	static readonly string[] Weapons = { "sw_9999", "sw_0001", "sw_0002" };
	/// <summary>
	/// Each name becomes a child of petlist, so a test can pick a pet by name with transform.Find,
	/// as the first test does for pet_0002.
	/// </summary>
	static readonly string[] Pets = { "pet_0001", "pet_0002" };
	/// <summary>
	/// bodybaseidx is set to exactly this list, so the first number of an iBodyIndex selects a body
	/// by its position here, as in the dressing test where "3_1" is drawn from body03.
	/// </summary>
	static readonly string[] Bodies = { "body00", "body01", "body02", "body03" };

	// The sprite parts setting() copies from CPrefabManager.body_contains/<body> onto default_body_clone.
	static readonly string[] BodyParts = {
		"Body", "Body/L_Body", "Body/R_Arm", "Body/R_Arm/LR_Arm", "Body/R_Arm/R_Shoulder", "Body/R_Arm/R_Shoulder/LR_Shoulder",
		"Body/L_Arm ", "Body/L_Arm /LL_Arm", "Body/L_Arm /L_Shoulder", "Body/L_Arm /L_Shoulder/LL_Shoulder", "Body/L_Arm /Shield",
		"Body/Deco", "Body/Deco/L_Deco", "R_Leg", "R_Leg/LR_Leg", "L_Leg", "L_Leg/LL_Leg", "Dead_Weapon", "Dead_Shield",
		"Body/Head", "Body/Head/L_Head", "Body/Head/Eyes", "Body/Head/Eyes/Damage_Eyes", "Body/Head/Mouth", "Body/Head/Mid" };
	/// <summary>
	/// The clone names each sprite part's lowest child simply "L" (the bodies' "Body/L_Body" is
	/// "Body/L" here) and has no "Body/Head/Mid". Both lists keep the space after "L_Arm", so the
	/// same paths resolve in each.
	/// </summary>
	static readonly string[] CloneParts = {
		"Body", "Body/L", "Body/R_Arm", "Body/R_Arm/L", "Body/R_Arm/R_Shoulder", "Body/R_Arm/R_Shoulder/L",
		"Body/L_Arm ", "Body/L_Arm /L", "Body/L_Arm /L_Shoulder", "Body/L_Arm /L_Shoulder/L", "Body/L_Arm /Shield",
		"Body/Deco", "Body/Deco/L", "R_Leg", "R_Leg/L", "L_Leg", "L_Leg/L", "Dead_Weapon", "Dead_Shield",
		"Body/Head", "Body/Head/L", "Body/Head/Eyes", "Body/Head/Eyes/L", "Body/Head/Mouth" };

	/// <summary>
	/// A start of the town: the managers, the prefab manager's weapons, pets and bodies (as the editor set them),
	/// the joystick's skill buttons, the inventory frame, the town's pets and a Player. save: the folder of an
	/// earlier start whose files (Playerdata.dat) carry over. The Player's CPlayerController is disabled: its
	/// Start/Update play the stage (another job); setting() only reads its fields and its "Body".
	/// </summary>
	static CGameSystemManager Town(string save = null)
	{
		// TestScene.Game() gives the system manager of a fresh scene; everything below is added
		// before any frame runs, so the start sees all of it on its first frame.
		CGameSystemManager game = TestScene.Game();
		// The copy lands in the new start's save folder before any frame, so the loader finds an
		// existing save and restores it instead of writing a new game.
		if (save != null)
			File.Copy(Path.Combine(save, "Playerdata.dat"), Path.Combine(TestScene.Save, "Playerdata.dat"));
		// The loader writes the settings on every start (here without the CDN).
		game.GetComponent<CUILoadingFromCDN>().write();

		CPrefabManager prefabs = CPrefabManager.Instance;
		// A new list rather than an append, so bodybaseidx holds exactly the four Bodies in order,
		// whatever the manager held before.
		prefabs.bodybaseidx = new List<string>(Bodies);
		// The holder stays inactive, so the weapon, pet and body objects under it get no frames of
		// their own; they are only ever copied, never run.
		var assets = new GameObject("Prefabs");
		assets.SetActive(false);
		foreach (string name in Weapons)
		{
			// What CPrebfSettingData's edit-mode Start saved in the prefab.
			var data = TestScene.Add<CPrebfSettingData>(assets, "Weapons/" + name);
			data.index = name;
			data.itemname = name;
			// Price, strength and attack come from the game's own tables, so the starter is saved
			// with the table's values (atk 10 and maxstrength 3 in the second test).
			data.price = game.getWeaponPrice(name).ToString();
			data.maxStrength = game.getWeaponStrength(name);
			var area = TestScene.Add<CCheckWeapontoMob>(data.gameObject, "WeaponArea");
			area.atk = game.getWeaponAttack(name);
			// An empty skillbullet array means the weapon has no skill; the equip test swaps in a
			// one-element array to give sw_0001 one.
			area.skillbullet = new GameObject[0];
			prefabs.weapone.Add(data.gameObject);
		}
		// The starter at index 0 is the default, which is why a new game saves strEquipWindex as
		// "sw_9999".
		prefabs.default_w_idx = 0;
		prefabs.default_weapone = prefabs.weapone[0];
		// All pets live under one petlist object, so the default pet is picked with
		// petlist.transform.Find(name).
		prefabs.petlist = TestScene.Child(assets, "Pets");
		foreach (string name in Pets)
		{
			TestScene.Add<CPetPrebfSettingData>(prefabs.petlist, name).index = name;
			TestScene.Add<Animation>(prefabs.petlist, name);
		}
		// Every body gets every part, and each sprite is named "<body>/<part>". An assertion on a
		// dressed sprite's name therefore tells which body and which part it was copied from, for
		// example "body02/Body/Head/Mid".
		prefabs.body_contains = TestScene.Child(assets, "Bodies");
		foreach (string body in Bodies)
			foreach (string part in BodyParts)
				TestScene.Add<SpriteRenderer>(prefabs.body_contains, body + "/" + part).sprite = new Sprite { name = body + "/" + part };
		// The clone's renderers start without sprites; the dressing test expects them filled from
		// body_contains once a saved body is loaded.
		prefabs.default_body_clone = TestScene.Child(assets, "BodyClone");
		foreach (string part in CloneParts)
			TestScene.Add<SpriteRenderer>(prefabs.default_body_clone, part);
		// This is the weapon mount under the clone's Body. The tests find the held weapon at
		// Player/Body/Body/Weapon, where this child sits once the clone dresses the Player.
		TestScene.Child(prefabs.default_body_clone, "Body/Weapon");

		// The joystick's two skill buttons are found by path under "UICamera". They carry no
		// components, so a test can only assert whether loading a weapon hid or showed them.
		var ui = new GameObject("UICamera");
		TestScene.Child(ui, "HUD/Joystick/Canvas/Skill");
		TestScene.Child(ui, "HUD/Joystick/Canvas/Skill2");
		// The frame is disabled so it runs no frames of its own. equipmentidx starts at -1, so a
		// later 0 or 1 proves the load set it to the equipped weapon's position in userweapons.
		game.frame = new GameObject("WeaponFrame").AddComponent<CWeaponFrame>();
		game.frame.enabled = false;
		game.frame.equipmentidx = -1;
		// The first test finds the loaded default pet as a child of this object.
		game.townpet = new GameObject("TownPets").AddComponent<CTownPetDirection>();

		// The Player is built while inactive and activated only after its controller and Body
		// child exist, so nothing that reacts to activation sees it half-built; the controller
		// stays disabled throughout.
		var player = new GameObject("Player");
		player.SetActive(false);
		player.AddComponent<CPlayerController>().enabled = false;
		TestScene.Child(player, "Body");
		player.SetActive(true);
		return game;
	}

	static Dictionary<string, object> SavedFile()
	{
		// Parses the current save folder's Playerdata.dat as one JSON object keyed by the save's
		// field names, such as "iGold".
		return JsonParser.jsonReader(File.ReadAllText(Path.Combine(TestScene.Save, "Playerdata.dat")));
	}

	static Dictionary<string, object>[] Items(Dictionary<string, object> file, string key)
	{
		// The value under key is written back to JSON and parsed as an array, so each element
		// comes back as its own dictionary whatever the reader made of the nested value. A key the
		// file lacks throws from the dictionary indexer.
		return JsonParser.jsonArrayReader(JsonParser.jsonWriter(file[key]));
	}

	[Fact]
	public void NewGameIsSavedAndTheNextStartRestoresWhatWasWritten()
	{
		// Every start begins with Host.Reset so that no object of a previous start can be found.
		Host.Reset();
		CGameSystemManager game = Town();
		// Five frames are enough for the start to find the Player and write the new game, shown by
		// the 1000 gold and the lone starter.
		Host.Run(5);
		Assert.Equal(1000, (int)SavedFile()["iGold"]);
		Assert.Equal(new[] { "sw_9999" }, CPrefabManager.Instance.userweapons.Select(w => w.itemindex));

		CPlayerData.Instance.gold = 4321;
		CPlayerData.Instance.lv = 2;
		// The arguments follow the order the third test checks: name, itemindex, price 1500,
		// maxstrength 4, strength 1, atk 40, tableindex 2.
		CPrefabManager.Instance.userweapons.Add(new UserWeapon("sw_0002", "sw_0002", 1500, 4, 1, 40, 2));
		// This only points default_weapone at sw_0002. writePlayerData records its name, and the
		// next start has to do the actual equipping.
		CPrefabManager.Instance.default_weapone = CPrefabManager.Instance.weapone[2];
		CPrefabManager.Instance.userpets.Add(new UserPet("pet_0002", "pet_0002", 4, 1));
		CPrefabManager.Instance.default_pet = CPrefabManager.Instance.petlist.transform.Find("pet_0002").gameObject;
		game.writePlayerData();
		// The folder is kept before Host.Reset so the second start can copy this file.
		string save = TestScene.Save;

		Host.Reset();
		game = Town(save);
		// Ten frames, twice the first start's five, so the load also equips the weapon and places
		// the pet.
		Host.Run(10);

		Assert.Equal(4321, CPlayerData.Instance.gold);
		Assert.Equal(2, CPlayerData.Instance.lv);
		// 170 at level 2, against 150 for a new level-1 player in the second test.
		Assert.Equal(170, CPlayerData.Instance.playerMaxHitPoint);
		Assert.Equal(new[] { "sw_9999", "sw_0002" }, CPrefabManager.Instance.userweapons.Select(w => w.itemindex));
		Assert.Equal(40, CPrefabManager.Instance.userweapons[1].atk);
		Assert.Equal("pet_0002", CPrefabManager.Instance.userpets.Single().itemindex);
		Assert.Equal("pet_0002", CPrefabManager.Instance.default_pet.name);
		Assert.NotNull(game.townpet.transform.Find("pet_0002"));
		Assert.Equal("sw_0002", CPrefabManager.Instance.default_weapone.name);
		Transform hand = GameObject.Find("Player").transform.Find("Body/Body/Weapon");
		// The held weapon is an instance of the sw_0002 prefab, hence Unity's "(Clone)" suffix on
		// its name.
		Assert.Equal("sw_0002(Clone)", hand.GetChild(0).name);
		// 1 is sw_0002's position in the restored userweapons ["sw_9999", "sw_0002"].
		Assert.Equal(1, game.frame.equipmentidx);
		// sw_0002's weapon area has an empty skillbullet array, and the skill button ends up
		// hidden.
		Assert.False(GameObject.Find("UICamera").transform.Find("HUD/Joystick/Canvas/Skill").gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void NewGameWaitsForThePlayerThenWritesTheDefaultRowAndTheStarterWeapon()
	{
		Host.Reset();
		Town();
		GameObject player = GameObject.Find("Player");
		// GameObject.Find skips inactive objects, so with the Player hidden the start has no
		// Player yet and writes no file.
		player.SetActive(false);
		Host.Run(3);
		Assert.False(File.Exists(Path.Combine(TestScene.Save, "Playerdata.dat")));

		// Once the Player is active again, three more frames let the start write the default row.
		player.SetActive(true);
		Host.Run(3);

		Dictionary<string, object> file = SavedFile();
		Assert.Equal(1000, (int)file["iGold"]);
		Assert.Equal(10, (int)file["iDia"]);
		Assert.Equal(5, (int)file["iTicket"]);
		Assert.Equal(0, (int)file["iClearStage"]);
		Assert.Equal(1, (int)file["iLevel"]);
		Assert.Equal("1_0", file["iBodyIndex"]);
		Assert.Equal("sw_9999", file["strEquipWindex"]);
		// A new game's finished-quest list holds these four slots.
		Assert.Equal(new[] { "dummy", "dummy1", "dummy2", "dummy3" }, (string[])file["arrFinishQuests"]);
		Dictionary<string, object> starter = Items(file, "arrayItems").Single();
		Assert.Equal("sw_9999", starter["itemindex"]);
		Assert.Equal(10, (int)starter["atk"]);
		Assert.Equal(0, (int)starter["price"]);
		Assert.Equal(3, (int)starter["maxstrength"]);
		// The value is 47, not the starter's index 0 in this test's weapone list; it matches
		// sw_9999's position in the full 59-weapon table that ShopTests builds.
		Assert.Equal(47, (int)starter["tableindex"]);

		Assert.Equal(1000, CPlayerData.Instance.gold);
		Assert.Equal(10, CPlayerData.Instance.dia);
		Assert.Equal(5, CPlayerData.Instance.ticektcount);
		// 150 hit points at level 1, the same maximum the hospital test starts from.
		Assert.Equal(150, CPlayerData.Instance.playerHitPoint);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void WritePlayerDataWritesTheChangedPlayer()
	{
		Host.Reset();
		CGameSystemManager game = Town();
		Host.Run(3);

		CPlayerData.Instance.gold = 77;
		CPlayerData.Instance.claws = 3;
		CPlayerData.Instance.wincount = 4;
		CPlayerData.Instance.playername = "Alice";
		// body_idx is saved unchanged as iBodyIndex, in the "<body>_<class>" form.
		CPrefabManager.Instance.body_idx = "2_0";
		CPrefabManager.Instance.default_weapone = CPrefabManager.Instance.weapone[1];
		// The new weapon goes after the starter, which is why the check below takes Last().
		CPrefabManager.Instance.userweapons.Add(new UserWeapon("Sword", "sw_0001", 500, 3, 2, 24, 1));
		// A pet is owned but default_pet is not set, so strEquipPet is saved as an empty string.
		CPrefabManager.Instance.userpets.Add(new UserPet("Cat", "pet_0001", 3, 1));
		// CRewardMission takes index, board, type and value, the order the "mail" check reads
		// back.
		CPlayerData.Instance.missionreward.Add(new CRewardMission(2, "LEADERBOARD_STAGE_0101", 0, "300"));
		game.writePlayerData();

		Dictionary<string, object> file = SavedFile();
		Assert.Equal(77, (int)file["iGold"]);
		Assert.Equal(3, (int)file["iClaws"]);
		// iCoin 10 is the raidcoin the start's raid coupon grants (see the coupon test); this test
		// does not touch it.
		Assert.Equal(10, (int)file["iCoin"]);
		Assert.Equal(4, (int)file["wincount"]);
		Assert.Equal("Alice", file["strPlayerName"]);
		Assert.Equal("2_0", file["iBodyIndex"]);
		Assert.Equal("sw_0001", file["strEquipWindex"]);
		Assert.Equal("", file["strEquipPet"]);
		// usedcoupon holds "raid" because the start has already redeemed the raid coupon.
		Assert.Equal(new[] { "raid" }, (string[])file["usedcoupon"]);
		Dictionary<string, object> sword = Items(file, "arrayItems").Last();
		Assert.Equal(new object[] { "Sword", "sw_0001", 500, 3, 2, 24, 1 },
			new[] { "name", "itemindex", "price", "maxstrength", "strength", "atk", "tableindex" }.Select(k => sword[k]));
		Dictionary<string, object> pet = Items(file, "userpet").Single();
		Assert.Equal(new object[] { "Cat", "pet_0001", 3, 1 }, new[] { "name", "itemindex", "maxstrength", "strength" }.Select(k => pet[k]));
		Dictionary<string, object> mail = Items(file, "mail").Single();
		Assert.Equal(new object[] { 2, "LEADERBOARD_STAGE_0101", 0, "300" }, new[] { "index", "board", "type", "value" }.Select(k => mail[k]));
	}

	[Fact]
	public void SavedGameRestoresQuestsMailPrincessesAndRewards()
	{
		Host.Reset();
		CGameSystemManager game = Town();
		Host.Run(3);
		CPlayerData data = CPlayerData.Instance;
		data.dia = 12;
		data.clearchapter = 1;
		data.clearstage = 2;
		data.ispackage = true;
		data.finishquests.Add("Chapter1 Stage 1");
		// 42 is appended to timerecord in step with the quest appended above.
		data.timerecord.Add(42);
		data.princess.Add("P01");
		data.rewards.Add(1);
		data.missionrewardList.Add("LEADERBOARD_STAGE_0101");
		data.missionreward.Add(new CRewardMission(1, "LEADERBOARD_STAGE_0101", 0, "300"));
		data.missionreward.Add(new CRewardMission(2, "LEADERBOARD_STAGE_0102", 1, "sw_0039"));
		// Everything is saved in one write and compared after a fresh start below.
		game.writePlayerData();

		Host.Reset();
		Town(TestScene.Save);
		Host.Run(5);

		data = CPlayerData.Instance;
		Assert.Equal(12, data.dia);
		Assert.Equal(1, data.clearchapter);
		Assert.Equal(2, data.clearstage);
		Assert.True(data.ispackage);
		// The saved quests come back, and the quest slots the file lacks are added with no lap time.
		Assert.Equal(new[] { "dummy", "Chapter1 Stage 1", "dummy1", "dummy2", "dummy3" }, data.finishquests);
		// After the restore each lap time lines up with its quest: 42 sits at index 1 beside
		// "Chapter1 Stage 1", and the other four slots hold 0.
		Assert.Equal(new[] { 0, 42, 0, 0, 0 }, data.timerecord);
		Assert.Equal(new[] { "P01" }, data.princess);
		Assert.Equal(new[] { 1 }, data.rewards);
		Assert.Equal(new[] { "LEADERBOARD_STAGE_0101" }, data.missionrewardList);
		Assert.Equal(new[] { "300", "sw_0039" }, data.missionreward.Select(m => m.value));
		// A mailed sw_0039 is always delivered as type 3.
		Assert.Equal(new[] { 0, 3 }, data.missionreward.Select(m => m.type));
		// The start leaves the translation system on English ("en").
		Assert.Equal("en", CTransLateSystemManager.Instance.laniso);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void OlderSaveWithoutNewerKeysGetsTheQuestSlotsAndNegativeCountsAreZero()
	{
		Host.Reset();
		CGameSystemManager game = Town();
		// This save lacks the newer keys (no timerecord, iCoin, userpet or mail) and stores
		// diamonds and claws as negative numbers.
		var old = new Dictionary<string, object> {
			{ "strPlayerName", "" }, { "strEquipWindex", "sw_0001" }, { "iBodyIndex", "1_0" }, { "iLevel", 3 },
			{ "iGold", 50 }, { "iDia", -5 }, { "iClaws", -1 }, { "iTicket", 1 }, { "iGacha", 0 },
			{ "iClearChapter", 1 }, { "iClearStage", 1 }, { "rescuePrincess", new string[0] },
			{ "arrFinishQuests", new[] { "Chapter1 Stage 1" } },
			{ "arrayItems", new[] { new UserWeapon("Sword", "sw_0001", 500, 3, 0, 20, 1) } } };
		// Written after Town but before any frame, so the start treats it as an existing save
		// instead of making a new game.
		File.WriteAllText(Path.Combine(TestScene.Save, "Playerdata.dat"), JsonParser.jsonWriter(old));

		Host.Run(5);

		CPlayerData data = CPlayerData.Instance;
		Assert.Equal(50, data.gold);
		Assert.Equal(3, data.lv);
		// The stored -5 diamonds and -1 claws are both read back as 0.
		Assert.Equal(0, data.dia);
		Assert.Equal(0, data.claws);
		// Here the saved quest stays first and the four slots follow it.
		Assert.Equal(new[] { "Chapter1 Stage 1", "dummy", "dummy1", "dummy2", "dummy3" }, data.finishquests);
		// Only the last five lap times are checked, covering the five quests whatever else the
		// list holds.
		Assert.Equal(new[] { 0, 0, 0, 0, 0 }, data.timerecord.Skip(data.timerecord.Count - 5));
		// One tribute entry exists after loading, though the file has no tribute key.
		Assert.Single(data.tribute);
		Assert.Equal("sw_0001", CPrefabManager.Instance.default_weapone.name);
		// 0 is sw_0001's position in the file's one-item arrayItems.
		Assert.Equal(0, game.frame.equipmentidx);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SavedBodyIndexDressesThePlayerInItsClassSprites()
	{
		// iBodyIndex "<body>_<class>": the body's parts, then (class > 0) the next body's, with its head by class.
		foreach (var body in new[] {
			new { index = "1_0", torso = "body01/Body", head = "body01/Body/Head", eyes = "body01/Body/Head/Eyes" },
			new { index = "1_2", torso = "body02/Body", head = "body02/Body/Head/Mid", eyes = "body01/Body/Head/Eyes" },
			new { index = "1_3", torso = "body02/Body", head = "body02/Body/Head", eyes = "body01/Body/Head/Eyes" },
			new { index = "3_1", torso = "body03/Body", head = "body03/Body/Head", eyes = "body03/Body/Head/Eyes" } })
		{
			// Each body index gets two starts of its own: a new game that writes it, and a second
			// start that loads it.
			Host.Reset();
			CGameSystemManager game = Town();
			Host.Run(3);
			CPrefabManager.Instance.body_idx = body.index;
			game.writePlayerData();

			Host.Reset();
			Town(TestScene.Save);
			Host.Run(5);

			Transform player = GameObject.Find("Player").transform;
			// Exactly one "Body" child: dressing must not leave a second Body beside the first.
			Assert.Single(player.Cast<Transform>(), t => t.name == "Body");
			Transform dressed = player.Find("Body");
			Assert.Equal(body.torso, dressed.Find("Body").GetComponent<SpriteRenderer>().sprite.name);
			// For "1_2" the head comes from body02's "Body/Head/Mid" while the eyes stay body01's;
			// for "1_3" it is body02's plain head.
			Assert.Equal(body.head, dressed.Find("Body/Head").GetComponent<SpriteRenderer>().sprite.name);
			Assert.Equal(body.eyes, dressed.Find("Body/Head/Eyes").GetComponent<SpriteRenderer>().sprite.name);
			// default_b_idx is the body number before the underscore; Substring(0, 1) reads one
			// digit, which covers these four cases.
			Assert.Equal(int.Parse(body.index.Substring(0, 1)), CPrefabManager.Instance.default_b_idx);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void SetEquipmentPutsTheSavedWeaponInThePlayersHandWithItsSavedAttackAndSkill()
	{
		Host.Reset();
		CGameSystemManager game = Town();
		Host.Run(3);
		// strength 2 and atk 24 are the values the reload must put back on the sw_0001 prefab.
		CPrefabManager.Instance.userweapons.Add(new UserWeapon("sw_0001", "sw_0001", 500, 3, 2, 24, 1));
		CPrefabManager.Instance.default_weapone = CPrefabManager.Instance.weapone[1];
		game.writePlayerData();

		Host.Reset();
		game = Town(TestScene.Save);
		// The skill and the button are added after Town but before any frame, so they exist when
		// the load equips sw_0001.
		CPrefabManager prefabs = CPrefabManager.Instance;
		// sw_0001 has a skill, and the joystick a button for it (its own frames are the stage's job).
		var skill = TestScene.Add<CPlayerSkillBullet>(prefabs.weapone[1], "Skill");
		skill.cooltime = 7f;
		// The skill object is inactive; the test needs only its cooltime of 7 to reach the button.
		skill.gameObject.SetActive(false);
		CCheckWeapontoMob area = prefabs.weapone[1].transform.Find("WeaponArea").GetComponent<CCheckWeapontoMob>();
		area.skillbullet = new[] { skill.gameObject };
		area.callSkillAnimation = new[] { "Skill1" };
		GameObject ui = GameObject.Find("UICamera");
		TestScene.Add<UnityEngine.UI.Image>(ui, "HUD/Joystick/Canvas/Skill/Image");
		TestScene.Add<UnityEngine.UI.Image>(ui, "HUD/Joystick/Canvas/Skill/Shadow");
		var button = TestScene.Add<CButtonGetEventRight>(ui, "HUD/Joystick/Canvas/Skill");
		button.dir = "Skill";
		// Disabled so the button runs no frames; the equipping itself has to activate it and copy
		// the cooldown.
		button.enabled = false;
		Host.Run(10);

		CPlayerController pc = GameObject.Find("Player").GetComponent<CPlayerController>();
		Transform hand = pc.transform.Find("Body/Body/Weapon");
		Assert.Equal(new[] { "sw_0001(Clone)" }, hand.Cast<Transform>().Select(t => t.name));
		// The instance in the hand has no CPrebfSettingData, though the prefab it was copied from
		// has one.
		Assert.Null(hand.GetChild(0).GetComponent<CPrebfSettingData>());
		Assert.Same(hand.GetChild(0).Find("WeaponArea").GetComponent<CCheckWeapontoMob>(), pc.weaponecollision);
		// default_w_idx follows the equipped prefab's index in weapone, which is 1 for sw_0001.
		Assert.Equal(1, prefabs.default_w_idx);
		Assert.Same(prefabs.weapone[1], prefabs.default_weapone);
		// The saved attack (strengthened) replaces the table's on the equipped prefab; the previous one gets the table's back.
		Assert.Equal(24, area.atk);
		Assert.Equal(10, prefabs.weapone[0].transform.Find("WeaponArea").GetComponent<CCheckWeapontoMob>().atk);
		// The held instance's attack is 39, the saved 24 plus 15.
		Assert.Equal(15 + 24, pc.weaponecollision.atk);
		// 1 is sw_0001's position in userweapons, after the starter.
		Assert.Equal(1, game.frame.equipmentidx);
		Assert.True(button.gameObject.activeSelf);
		Assert.Equal(7f, button.cooltime);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void RaidCouponAddsTenCoinsOnlyOnce()
	{
		Host.Reset();
		CGameSystemManager game = Town();
		Host.Run(3);
		// The start hands out the raid coupon.
		Assert.Equal(10, CPlayerData.Instance.raidcoin);
		Assert.Equal(new[] { "raid" }, CPlayerData.Instance.usedcoupon);

		// With "raid" already used, neither raid code adds coins, and a "gold" code adds none
		// either.
		game.insetcoupon("raid-abcd-cpon");
		game.insetcoupon("raid-efgh-cpon");
		game.insetcoupon("gold-abcd-cpon");
		Assert.Equal(10, CPlayerData.Instance.raidcoin);
		game.writePlayerData();

		Host.Reset();
		Town(TestScene.Save);
		Host.Run(5);
		// The coins and the used-coupon list both survive the save and reload, so the coupon
		// cannot be redeemed again after a restart.
		Assert.Equal(10, CPlayerData.Instance.raidcoin);
		Assert.Equal(new[] { "raid" }, CPlayerData.Instance.usedcoupon);

		// Clearing usedcoupon shows which code counts as a raid code: "gold-abcd-cpon" and
		// "raid-abcd-xxxx" add nothing, while "raid-abcd-cpon" raises the coins from 10 to 20.
		CPlayerData.Instance.usedcoupon.Clear();
		CGameSystemManager.Instance.insetcoupon("gold-abcd-cpon");
		CGameSystemManager.Instance.insetcoupon("raid-abcd-xxxx");
		Assert.Equal(10, CPlayerData.Instance.raidcoin);
		CGameSystemManager.Instance.insetcoupon("raid-abcd-cpon");
		Assert.Equal(20, CPlayerData.Instance.raidcoin);
	}

	[Fact]
	public void LosingFocusPausesAndQuittingDropsTheUnfinishedQuest()
	{
		Host.Reset();
		CGameSystemManager game = Town();
		Host.Run(3);
		// loadedLevel and loadedLevelName are set directly, as if a stage were loaded; the
		// analytics hit below carries the level name.
		Application.loadedLevel = 2;
		Application.loadedLevelName = "Chapter1 Stage 2_0";
		// A scale other than 1 shows that regaining focus restores the earlier 0.5 rather than a
		// fixed value.
		Time.timeScale = 0.5f;

		// SendMessage invokes the manager's focus callback the way the engine would when the
		// application loses focus.
		game.gameObject.SendMessage("OnApplicationFocus", false);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(CPlayerData.Instance.ispause);
		Assert.Contains(game.googleAnalytics.hits, h => h.StartsWith("event Stage Focus Out/Chapter1 Stage 2_0/"));
		game.gameObject.SendMessage("OnApplicationFocus", true);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.False(CPlayerData.Instance.ispause);

		// Quitting in a stage: the quest begun there is not kept, nor its lap time; the equipped prefab's attack
		// goes back to the table's.
		CPlayerData.Instance.prevquest = "Chapter1 Stage 2";
		CPlayerData.Instance.finishquests.Add("Chapter1 Stage 2");
		CPlayerData.Instance.timerecord.Add(99);
		// The count is taken before quitting, so the check below can show that exactly one quest
		// was removed.
		int quests = CPlayerData.Instance.finishquests.Count;
		// 1234 makes the reset visible, since the table's attack for sw_9999 is 10.
		CPrefabManager.Instance.default_weapone.transform.Find("WeaponArea").GetComponent<CCheckWeapontoMob>().atk = 1234;
		game.gameObject.SendMessage("OnApplicationQuit");
		Assert.Equal(quests - 1, CPlayerData.Instance.finishquests.Count);
		Assert.DoesNotContain("Chapter1 Stage 2", CPlayerData.Instance.finishquests);
		Assert.DoesNotContain(99, CPlayerData.Instance.timerecord);
		Assert.Equal("", CPlayerData.Instance.prevquest);
		Assert.Equal(10, CPrefabManager.Instance.default_weapone.transform.Find("WeaponArea").GetComponent<CCheckWeapontoMob>().atk);
		Assert.Empty(Host.Exceptions);
	}
}
