/*
 * Drives the forge through its popups and checks currencies, owned weapons, labels, effects and
 * saves. Forge() builds on ShopTests.Town and adds the pieces a forge run touches: the signed-in
 * Google Play controller, the UI camera's "strength" clip, the Success, Great and Fail effect
 * templates, and the right-hand item card. Each test then adds its own frame, sets claws, gold or
 * diamonds, and calls a popup method. It answers the popup with ShopTests.Accept, calling NextRoll
 * just before Accept whenever a chance is rolled. Every test starts with Host.Reset and ends by
 * requiring Host.Exceptions to be empty.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 6: forging claw weapons, strengthening with claws or gold, resetting strength, the success effect.</summary>
public class ForgeTests
{
	/// <summary>Seeds the engine's random numbers so that the next Random.Range(0f, 100f) is a roll the test wants.</summary>
	static void NextRoll(Func<float, bool> want)
	{
		// Seeds are tried in order from 0 upward with no upper bound, so the loop ends only once
		// some seed's first roll satisfies the predicate.
		for (int seed = 0; ; seed++)
		{
			UnityEngine.Random.InitState(seed);
			if (want(UnityEngine.Random.Range(0f, 100f)))
			{
				// Seeding again with the same value undoes the probe draw, so the game's next
				// Random.Range(0f, 100f) returns exactly the roll that passed the predicate.
				UnityEngine.Random.InitState(seed);
				return;
			}
		}
	}

	/// <summary>The town with the forge's needs: the UI camera's strengthen animation (CUIController; its own Update is the town's, off here),
	/// the success and fail effects, and the Google Play controller that saves to the cloud.</summary>
	static GameObject Forge()
	{
		GameObject ui = ShopTests.Town();
		// The platform is reset before the controller is created, so scores, achievements and
		// cloud data start fresh for each test that calls Forge.
		PlayGamesPlatform.Reset();
		new GameObject("GooglePlayController").AddComponent<CGooglePlayController>();
		// The town's UI signs in when it starts.
		CGooglePlayController.Instance.Init();
		// The clip name must be "strength", because the claw-strengthen test checks
		// IsPlaying("strength") on this Animation after a successful upgrade.
		ui.AddComponent<Animation>().AddClip(new AnimationClip { name = "strength", length = 1f }, "strength");
		CUIController controller = ui.AddComponent<CUIController>();
		controller.enabled = false;
		// Success and Great are wired into the controller, but Fail is only created; the forge and
		// strengthen buttons find Fail by its path under the UI camera.
		controller.success = Effect(ui, "Effects/Success");
		controller.great = Effect(ui, "Effects/Great");
		Effect(ui, "Effects/Fail");
		// This is the card the forge fills after a success, which is why the first test reads the
		// forged weapon's name from Popup_Item_R.
		ItemCard(ui, "PopUpUI/Popup_Item_R/Popup_Item_R");
		return ui;
	}

	/// <summary>An effect template: it plays "Great" and goes (CUISuccessAni).</summary>
	static GameObject Effect(GameObject ui, string path)
	{
		GameObject effect = TestScene.Child(ui, path);
		// Each template gets a one-second "Great" clip for CUISuccessAni to play, and the tests
		// run enough frames afterwards for the clones to be gone.
		effect.AddComponent<Animation>().AddClip(new AnimationClip { name = "Great", length = 1f }, "Great");
		effect.AddComponent<CUISuccessAni>();
		// The template stays inactive, so Effects only ever counts the active "(Clone)" copies
		// spawned by the game, never the template itself.
		effect.SetActive(false);
		return effect;
	}

	/// <summary>The item card of a popup window (CUIPopupdatasetting), with its strength-reset button.</summary>
	internal static CUIPopupdatasetting ItemCard(GameObject ui, string window)
	{
		GameObject item = TestScene.Child(ui, window + "/Item");
		var card = item.AddComponent<CUIPopupdatasetting>();
		card.label = TestScene.Child(item, "Labels").transform;
		// The card writes to these labels by name, so any label it fills must exist here, or the
		// lookup would have nothing to find.
		foreach (string label in new[] { "Name", "Grade", "SkillName", "SkillText", "SkillName2", "SkillText2", "AddAtk", "DisplayAtk" })
			TestScene.Add<Text>(item, "Labels/" + label);
		card._icon = TestScene.Add<Image>(item, "Item_Icon").transform;
		card._strength = TestScene.Child(item, "Strength").transform;
		// Ten star images, named 1 to 10, receive the on and off sprites; the reset test reads
		// "Strength/1" to see "off" after a reset.
		for (int i = 1; i <= 10; i++) TestScene.Add<Image>(item, "Strength/" + i);
		card._add = TestScene.Child(item, "add").transform;
		for (int i = 1; i <= 3; i++) TestScene.Child(item, "add/Level/" + i);
		card._onStrength = new Sprite { name = "on" };
		card._offStrength = new Sprite { name = "off" };
		TestScene.Add<Image>(item, "Skill_Icon");
		TestScene.Add<Image>(item, "Skill_Icon2");
		TestScene.Child(item, "01_EquioButton");
		TestScene.Add<Text>(item, "InitStrength/DisplayPrice");
		TestScene.Add<CUIInitStrength>(item, "InitStrength/Button");
		return card;
	}

	/// <summary>A forge frame of the claw weapon: name, the owned mark "2", the info button and the forge buttons.</summary>
	static CUIMakeSword ForgeFrame(GameObject ui, string widx)
	{
		GameObject frame = TestScene.Child(ui, "PopUpUI/Forge/" + widx);
		// The frame's name comes from the translation table, and the forge popup starts with this
		// name ("Claw Blade" for sw_0057).
		TestScene.Add<Text>(frame, "Labels/Name").text = CTransLateSystemManager.Instance.getTransLation(widx);
		// The "2" child marks the weapon as owned; it starts hidden, and a successful forge turns
		// it on.
		TestScene.Child(frame, "2").SetActive(false);
		TestScene.Add<CButtonInfoPopup>(frame, "Info").callui = "Popup_Item_R";
		TestScene.Add<AudioSource>(frame, "Info/Sound");
		var make = TestScene.Add<CUIMakeSword>(frame, "Buttons/Make");
		make.widx = widx;
		// The effects are looked up under the object named "UICamera", so Forge() must have built
		// the town before this frame is made.
		make.success = GameObject.Find("UICamera").transform.FindChild("Effects/Success").gameObject;
		make.fail = GameObject.Find("UICamera").transform.FindChild("Effects/Fail").gameObject;
		return make;
	}

	static int Effects(string name)
	{
		// Clones are matched by their "(Clone)" suffix and by activeInHierarchy, so an effect that
		// has been hidden or destroyed counts as 0.
		return UnityEngine.Object.FindObjectsOfType<CUISuccessAni>().Count(e => e.name == name + "(Clone)" && e.gameObject.activeInHierarchy);
	}

	[Fact]
	public void ForgingAClawBladeSpendsClawsAndOnSuccessGivesAndEquipsIt()
	{
		Host.Reset();
		GameObject ui = Forge();
		// The window is built inactive and then opened through ShopTests.Open, the way the game
		// opens it, so the frame's components start only once it shows.
		TestScene.Child(ui, "PopUpUI/Forge").SetActive(false);
		CUIMakeSword make = ForgeFrame(ui, "sw_0057");
		ShopTests.Open(ui, "PopUpUI/Forge");
		// 1000 claws pay for two tries at 400 each: 1000 becomes 600 after the failed try and 200
		// after the successful one.
		CPlayerData.Instance.claws = 1000;

		make.popgetActBuyWeapone1();
		Assert.Equal("Claw Blade\nForge chance : 20 %\nCost : Claw X400\nForge?", ShopTests.PopupText);
		// With a 20 % chance, any roll above 20 fails; the next assertions show the 400 claws are
		// still spent and no weapon is given.
		NextRoll(roll => roll > 20f);
		ShopTests.Accept();

		Assert.Equal(600, CPlayerData.Instance.claws);
		Assert.Equal(1, Effects("Fail"));
		Assert.DoesNotContain(CPrefabManager.Instance.userweapons, w => w.itemindex == "sw_0057");

		make.popgetActBuyWeapone1();
		// A roll of 20 or below succeeds, which adds sw_0057 as the last user weapon and equips it
		// on the player's weapon bone.
		NextRoll(roll => roll <= 20f);
		ShopTests.Accept();

		Assert.Equal(200, CPlayerData.Instance.claws);
		Assert.Equal(1, Effects("Success"));
		Assert.Equal("sw_0057", CPrefabManager.Instance.default_weapone.name);
		UserWeapon forged = CPrefabManager.Instance.userweapons.Last();
		Assert.Equal("sw_0057", forged.itemindex);
		Assert.Equal(90, forged.atk);
		Assert.Equal("sw_0057(Clone)", GameObject.Find("Player/Body/Body/Weapon").transform.GetChild(0).name);
		// After a success the forge frame hides its button row, and the owned mark "2" on the
		// frame shows instead.
		Assert.False(make.transform.parent.gameObject.activeSelf);
		Assert.True(make.transform.parent.parent.FindChild("2").gameObject.activeSelf);
		Assert.Equal("Claw Blade", ui.transform.FindChild("PopUpUI/Popup_Item_R/Popup_Item_R/Item/Labels/Name").GetComponent<Text>().text);
		// The new claw count is written to the local save, and the forged weapon reaches the cloud
		// data.
		Assert.Equal("200", ShopTests.Saved("iClaws"));
		Assert.Contains("sw_0057", TestScene.Cloud());

		// The success effect goes when its animation has played.
		Host.Run(40);
		Assert.Equal(0, Effects("Success"));
		Assert.Equal(0, Effects("Fail"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheForgeRefusesWithTooFewClawsOrAFullInventory()
	{
		Host.Reset();
		GameObject ui = Forge();
		// The full-inventory popup closes the shop and the gacha screen (inactive: opening it draws a weapon) when it goes.
		TestScene.WeaponGacha(ui);
		TestScene.Child(ui, "PopUpUI/Shop");
		TestScene.Child(ui, "PopUpUI/Forge").SetActive(false);
		CUIMakeSword make = ForgeFrame(ui, "sw_0058");
		ShopTests.Open(ui, "PopUpUI/Forge");
		// 299 is one claw short of the 300 cost, so the popup shows the held count in red and
		// refuses without charging.
		CPlayerData.Instance.claws = 299;

		make.popgetActBuyWeapone2();
		Assert.Equal("Claw Greatsword\nForge chance : 20 %\nCost : Claw X<color=red>299</color>\nNot enough Claws.", ShopTests.PopupText);
		ShopTests.Accept();
		Assert.Equal(299, CPlayerData.Instance.claws);

		CPlayerData.Instance.claws = 300;
		while (CPrefabManager.Instance.userweapons.Count < 19) CPrefabManager.Instance.userweapons.Add(ShopTests.Owned("sw_0001"));
		make.popgetActBuyWeapone2();
		Assert.Equal("Inventory is full.", ShopTests.PopupText);
		ShopTests.Accept();

		Assert.Equal(300, CPlayerData.Instance.claws);
		Assert.DoesNotContain(CPrefabManager.Instance.userweapons, w => w.itemindex == "sw_0058");
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void StrengtheningTheClawBladeWithClawsRaisesItsAttackUpToThreeBeyondItsStars()
	{
		Host.Reset();
		GameObject ui = Forge();
		GameObject frame = TestScene.Child(ui, "PopUpUI/Forge/Strength_sw_0057");
		// The Forge window is kept inactive while the frame is built, so the frame only sets
		// itself up when ShopTests.Open shows it.
		frame.transform.parent.gameObject.SetActive(false);
		TestScene.Add<Text>(frame, "Labels/Name").text = "Claw Blade";
		TestScene.Add<Text>(frame, "Labels/DisplayAtk");
		for (int i = 1; i <= 6; i++) TestScene.Add<Image>(frame, "Strength/" + i).gameObject.SetActive(false);
		for (int i = 1; i <= 3; i++) TestScene.Child(frame, "add/Level/" + i).SetActive(false);
		TestScene.Child(frame, "add").SetActive(false);
		TestScene.Child(frame, "2").SetActive(false);
		TestScene.Child(frame, "impossible").SetActive(false);
		var strength = TestScene.Add<CUIStrengthSword>(frame, "Buttons/Strength");
		strength.widx = "sw_0057";
		strength.label = frame.transform.FindChild("Labels");
		strength.onStrengthImage = new Sprite { name = "on" };
		strength.fail = TestScene.Child(ui, "Effects/Fail");
		strength.success = TestScene.Child(ui, "Effects/Success");

		// Not forged yet: the frame says so and shows the forged weapon's base.
		ShopTests.Open(ui, "PopUpUI/Forge");
		// Before the blade is owned, the "impossible" mark shows and the attack label shows 750;
		// once the blade is owned, it shows the blade's own 90.
		Assert.True(frame.transform.FindChild("impossible").gameObject.activeSelf);
		Assert.Equal("ATK + 750", frame.transform.FindChild("Labels/DisplayAtk").GetComponent<Text>().text);

		TestScene.Child(ui, "PopUpUI/Forge").SetActive(false);
		UserWeapon blade = ShopTests.Owned("sw_0057");
		CPrefabManager.Instance.userweapons.Add(blade);
		ShopTests.Open(ui, "PopUpUI/Forge");
		Assert.False(frame.transform.FindChild("impossible").gameObject.activeSelf);
		Assert.Equal("ATK + 90", frame.transform.FindChild("Labels/DisplayAtk").GetComponent<Text>().text);

		// 100 claws with a cost of 40 leave 60 after one try.
		CPlayerData.Instance.claws = 100;
		strength.popgetActBuyWeapone1();
		Assert.Equal("Claw Blade\nUpgrade chance : 25 %\nCost : Claw X40\nUpgrade?", ShopTests.PopupText);
		NextRoll(roll => roll <= 25f);
		ShopTests.Accept();

		Assert.Equal(60, CPlayerData.Instance.claws);
		Assert.Equal(1, blade.strength);
		// The raise can take either of two values, so the test accepts both; with 9 the blade's
		// attack becomes 90 + 9 = 99.
		Assert.Contains(CPlayerData.Instance.addatk, new[] { 9, 18 });
		Assert.Equal(90 + CPlayerData.Instance.addatk, blade.atk);
		Assert.Equal("ATK + " + blade.atk, frame.transform.FindChild("Labels/DisplayAtk").GetComponent<Text>().text);
		Assert.Equal("on", frame.transform.FindChild("Strength/1").GetComponent<Image>().sprite.name);
		Assert.True(ui.GetComponent<Animation>().IsPlaying("strength"));
		Assert.Equal("<color=lime>( +" + CPlayerData.Instance.addatk + " ) </color>",
			ui.transform.FindChild("PopUpUI/Popup_Item_R/Popup_Item_R/Item/Labels/AddAtk").GetComponent<Text>().text);
		Assert.Contains("\"strength\":1", ShopTests.Saved("arrayItems"));
		Assert.Equal("60", ShopTests.Saved("iClaws"));

		// The strengthen animation's event shows how it went: a plain success or a great one.
		ui.SendMessage("setSuccess");
		Host.Frame();
		Assert.Equal(1, Effects("Success") + Effects("Great"));
		// A mouse press and release dismisses the shown success or great effect, and two more
		// frames let it go.
		Input.PressMouse(0, Vector3.zero);
		Host.Frame();
		Input.ReleaseMouse(0);
		Host.Run(2);
		Assert.Equal(0, Effects("Success") + Effects("Great"));

		// A failed roll spends the claws and changes nothing else.
		CPlayerData.Instance.claws = 40;
		strength.popgetActBuyWeapone1();
		NextRoll(roll => roll > 25f);
		ShopTests.Accept();
		Assert.Equal(0, CPlayerData.Instance.claws);
		Assert.Equal(1, blade.strength);
		Assert.Equal(1, Effects("Fail"));

		// At three beyond its five stars the button goes.
		blade.strength = 7;
		CPlayerData.Instance.claws = 40;
		strength.popgetActBuyWeapone1();
		NextRoll(roll => roll <= 25f);
		ShopTests.Accept();
		Assert.Equal(8, blade.strength);
		Assert.False(strength.transform.parent.gameObject.activeSelf);
		Assert.True(frame.transform.FindChild("2").gameObject.activeSelf);
		Assert.True(frame.transform.FindChild("add/Level/3").gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void StrengtheningAListedWeaponWithGoldUntilItsStarsAreFull()
	{
		Host.Reset();
		GameObject ui = Forge();
		UserWeapon sword = ShopTests.Owned("sw_0001");
		CPrefabManager.Instance.userweapons.Add(sword);
		CWeaponFrame list = ShopTests.WeaponList(ui, 1);
		ShopTests.Open(ui, "PopUpUI/Scroll");
		Host.Frame();
		Transform card = list.transform.GetChild(1);
		// The price shows 50 at strength 0 and 100 after one upgrade; 1000 − 50 leaves the 950
		// gold asserted next.
		Assert.Equal("50", card.FindChild("Button_Reinforce/Price").GetComponent<Text>().text);

		card.GetComponent<CUIWeaponData>().popupstrength();
		Assert.Equal("Upgrade Iron Sword for 50 gold?", ShopTests.PopupText);
		ShopTests.Accept();

		Assert.Equal(950, CPlayerData.Instance.gold);
		Assert.Equal(1, sword.strength);
		// The gold upgrade also raises attack by one of two values, added to the sword's base of
		// 20.
		Assert.Contains(CPlayerData.Instance.addatk, new[] { 2, 4 });
		Assert.Equal(20 + CPlayerData.Instance.addatk, sword.atk);
		Assert.Equal("100", card.FindChild("Button_Reinforce/Price").GetComponent<Text>().text);
		Assert.Equal("ATK + " + sword.atk, card.FindChild("Labels/DisplayAtk").GetComponent<Text>().text);
		Assert.Equal("950", ShopTests.Saved("iGold"));

		// 99 gold is one short of the 100 price at strength 1, so the popup refuses and strength
		// stays 1.
		CPlayerData.Instance.gold = 99;
		card.GetComponent<CUIWeaponData>().popupstrength();
		Assert.Equal("Not enough gold.", ShopTests.PopupText);
		ShopTests.Accept();
		Assert.Equal(99, CPlayerData.Instance.gold);
		Assert.Equal(1, sword.strength);

		CPlayerData.Instance.gold = 1000;
		// From strength 2 one more upgrade reaches 3, which fills the sword's stars; the reinforce
		// button then hides and the "2" mark shows.
		sword.strength = 2;
		card.GetComponent<CUIWeaponData>().popupstrength();
		ShopTests.Accept();
		Assert.Equal(3, sword.strength);
		Assert.False(card.FindChild("Button_Reinforce").gameObject.activeSelf);
		Assert.True(card.FindChild("2").gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ResettingAWeaponsStrengthCostsDiamondsByItsGrade()
	{
		Host.Reset();
		GameObject ui = Forge();
		// A second, left-hand card is built, because the list card's Info button opens
		// Popup_Item_L.
		CUIPopupdatasetting item = ItemCard(ui, "PopUpUI/Popup_Item_L/Popup_Item_L");
		UserWeapon sword = ShopTests.Owned("sw_0002");
		// Strength 2 with attack 45 is the starting state; the reset brings it back to strength 0
		// and attack 35, and the price drops from 450 to 150.
		sword.strength = 2;
		sword.atk = 45;
		CPrefabManager.Instance.userweapons.Add(sword);
		CWeaponFrame list = ShopTests.WeaponList(ui, 1);
		ShopTests.Open(ui, "PopUpUI/Scroll");
		Host.Frame();
		Transform card = list.transform.GetChild(1);
		Assert.Equal("450", card.FindChild("Button_Reinforce/Price").GetComponent<Text>().text);

		card.FindChild("Info").GetComponent<CButtonInfoPopup>().popupon();
		Assert.True(item.transform.FindChild("InitStrength").gameObject.activeSelf);
		// The reset price shown for this sword is 2 diamonds, so 1 diamond is refused and 10
		// leaves 8.
		Assert.Equal("2", item.transform.FindChild("InitStrength/DisplayPrice").GetComponent<Text>().text);

		CPlayerData.Instance.dia = 1;
		item.transform.FindChild("InitStrength/Button").GetComponent<CUIInitStrength>().popupInitStrength();
		Assert.Equal("Not enough diamonds.", ShopTests.PopupText);
		ShopTests.Accept();
		Assert.Equal(2, sword.strength);

		CPlayerData.Instance.dia = 10;
		item.transform.FindChild("InitStrength/Button").GetComponent<CUIInitStrength>().popupInitStrength();
		Assert.Equal("Reset Steel Sword for 2 diamonds?", ShopTests.PopupText);
		ShopTests.Accept();

		Assert.Equal(8, CPlayerData.Instance.dia);
		Assert.Equal(0, sword.strength);
		Assert.Equal(35, sword.atk);
		Assert.Equal("ATK + 35", item.transform.FindChild("Labels/DisplayAtk").GetComponent<Text>().text);
		Assert.Equal("150", card.FindChild("Button_Reinforce/Price").GetComponent<Text>().text);
		Assert.Equal("off", card.FindChild("Strength/1").GetComponent<Image>().sprite.name);
		Assert.False(item.transform.FindChild("InitStrength").gameObject.activeSelf);
		Assert.Equal("8", ShopTests.Saved("iDia"));
		Assert.Contains("\"strength\":0", ShopTests.Saved("arrayItems"));
		Assert.Empty(Host.Exceptions);
	}
}
