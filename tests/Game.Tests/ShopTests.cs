/*
 * Exercises the town's shop windows: buying weapons with gold or diamonds and the refusals,
 * revival tickets, equipping from the weapon list or an info popup, closing the shop, the body
 * upgrade and class change, and the hospital. Town builds the scene every test shares and returns
 * its UI camera, after Host.Reset has cleared the previous run. Each test then adds the window
 * under test, opens it with Open, calls a button's handler, and answers the confirmation with
 * Accept. It then checks CPlayerData, CPrefabManager, the scene, and the save file read back
 * through Saved.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 5: the weapon shop (buy with gold or diamonds, refusals, tickets), the weapon list and equipping.</summary>
public class ShopTests
{
	/// <summary>
	/// The town (build index 0, as the scripts take it) with a new player: the weapon prefabs CPrefabManager lists
	/// (sw_0001..sw_0047, the starter sw_9999 at default_w_idx 47, sw_0048..sw_0058), the player holding the starter
	/// (CGameSystemManager.setting() writes the new game's save once the Player is there), and the UI camera with its
	/// popup, sounds and skill buttons. The player's own controller is off: moving is job 16.
	/// </summary>
	internal static GameObject Town()
	{
		TestScene.Game();
		// Both the index and the name are set before the first frame, so scripts that ask which
		// level is loaded during it already see the town.
		Application.loadedLevel = 0;
		Application.loadedLevelName = FirstScene.Town;
		Host.Frame();

		CPrefabManager prefabs = CPrefabManager.Instance;
		// These four names are the body bases; the upgrade test makes one child of "Bodies" for
		// each and takes its art from the third, body02.
		prefabs.bodybaseidx.AddRange(new[] { "body00", "body01", "body02", "body03" });
		var assets = new GameObject("Assets");
		assets.SetActive(false);
		// Makes 59 prefabs. For i = 0 the name is sw_0001, for i = 46 sw_0047, for i = 47 sw_9999
		// (the starter), for i = 48 sw_0048, because past 47 the index itself is used, and for i =
		// 58 sw_0058.
		for (int i = 0; i < 59; i++)
		{
			// The list order matters: Owned and the equip test rely on sw_0001 sitting at index 0
			// and the starter at 47.
			string name = i == 47 ? "sw_9999" : "sw_" + (i < 47 ? i + 1 : i).ToString("D4");
			var weapon = new GameObject(name);
			weapon.transform.parent = assets.transform;
			weapon.AddComponent<CPrebfSettingData>();
			TestScene.Add<CCheckWeapontoMob>(weapon, "WeaponArea").skillbullet = new GameObject[0];
			// [ExecuteInEditMode]: the editor filled the prefab's price, strength and attack from the tables.
			weapon.SendMessage("Start");
			// Each name gets two separate objects, one in weapone for the world and one in
			// weapone_ui for menus, at the same index in both lists.
			prefabs.weapone.Add(weapon);
			var shown = new GameObject(name);
			shown.transform.parent = assets.transform;
			shown.AddComponent<CPrebfSettingData>();
			TestScene.Add<CCheckWeapontoMob>(shown, "WeaponArea").skillbullet = new GameObject[0];
			prefabs.weapone_ui.Add(shown);
		}
		// This must follow the loop, because weapone is empty before it; with default_w_idx 47 it
		// picks sw_9999.
		prefabs.default_weapone = prefabs.weapone[prefabs.default_w_idx];

		var player = new GameObject("Player");
		// The controller is turned off so it does not move the player; the tests only read its
		// weapon fields.
		CPlayerController controller = player.AddComponent<CPlayerController>();
		controller.enabled = false;
		// The held weapon is a clone, so buying or equipping can replace it without touching the
		// prefab. controller.weapon and weaponecollision point into this clone, and the buy test
		// checks they follow the new one.
		var held = (GameObject)Object.Instantiate(prefabs.default_weapone);
		held.transform.parent = TestScene.Child(player, "Body/Body/Weapon").transform;
		controller.weapon = held.transform.FindChild("WeaponArea");
		controller.weaponecollision = controller.weapon.GetComponent<CCheckWeapontoMob>();

		var ui = new GameObject("UICamera");
		TestScene.Child(ui, "HUD/Joystick/Canvas/Skill").SetActive(false);
		TestScene.Child(ui, "HUD/Joystick/Canvas/Skill2").SetActive(false);
		TestScene.Child(ui, "PopUpUI/Popup_Item_R/Popup_Item_R").SetActive(false);
		// The public popup is built under the pop-up layer; PopupText reads the Text under its
		// Frame/Label, and the Strength Text is added beside it.
		GameObject popup = TestScene.PublicPopup(ui, "Frame/Label", 0.3f).gameObject;
		TestScene.Add<Text>(popup, "Frame/Label/Strength");
		// Two frames give CGameSystemManager.setting() time to write the new game's save, and give
		// the popup time to close, before any test reads the save.
		Host.Run(2);
		// The new game's save has been written; the popup has hidden itself and the pop-up layer.
		Assert.False(TestScene.Child(ui, "PopUpUI").activeSelf);
		return ui;
	}

	/// <summary>A weapon as the save holds it: name, table values, no strength.</summary>
	internal static UserWeapon Owned(string index)
	{
		// Builds a UserWeapon from the same tables the game uses, so an entry added by hand
		// matches a bought one.
		CGameSystemManager g = CGameSystemManager.Instance;
		// FindIndex gives the prefab's slot in weapone: sw_0001 gives 0 and sw_9999 gives 47; an
		// unknown name gives -1.
		int at = CPrefabManager.Instance.weapone.FindIndex(w => w.name == index);
		return new UserWeapon(CTransLateSystemManager.Instance.getTransLation(index), index, g.getWeaponPrice(index),
			g.getWeaponStrength(index), 0, g.getWeaponAttack(index), at);
	}

	/// <summary>Opens a window of the pop-up layer, as the town's buttons do.</summary>
	internal static void Open(GameObject ui, string path)
	{
		// The layer is turned on before the window, because a child of an inactive parent stays
		// inactive in the hierarchy. The frame afterwards lets the window's scripts run once.
		TestScene.Child(ui, "PopUpUI").SetActive(true);
		TestScene.Child(ui, path).SetActive(true);
		Host.Frame();
	}

	internal static CPublicPopup Popup { get { return CPublicPopup.Instance; } }
	/// <summary>
	/// GameObject.Find only sees active objects, so this works only while the popup is shown.
	/// </summary>
	internal static string PopupText { get { return GameObject.Find("UICamera/PopUpUI/Public_Popup/Frame/Label/Text").GetComponent<Text>().text; } }

	/// <summary>The popup's "yes", then the frames its closing animation takes.</summary>
	internal static void Accept()
	{
		Popup.accept();
		// Fifteen frames let the popup's closing animation finish, so the next confirmation starts
		// from a closed popup.
		Host.Run(15);
	}

	internal static string Saved(string key)
	{
		// Reads the save from disk rather than from CPlayerData, so assertions prove the value was
		// written.
		var save = JsonParser.jsonReader(File.ReadAllText(Path.Combine(TestScene.Save, "Playerdata.dat")));
		// The value is written back as JSON, so strings keep their quotes ("\"sw_0001\"") and
		// numbers stay bare ("500").
		return JsonParser.jsonWriter(save[key]);
	}

	/// <summary>The shop window: three frames the shop table fills, each with its buy buttons for gold (Coin) and diamonds (Dia).</summary>
	static GameObject Shop(GameObject ui)
	{
		GameObject shop = TestScene.Child(ui, "PopUpUI/Shop");
		// The window is built while inactive and is only turned on by Open, after all its frames
		// and buttons exist.
		shop.SetActive(false);
		shop.AddComponent<CUIShopSetting>();
		for (int i = 1; i <= 3; i++)
		{
			GameObject frame = TestScene.Child(shop, "Shop_Buy_Frame" + i);
			var f = frame.AddComponent<CUIShopFrame>();
			// The index starts empty; opening the shop fills each frame from the shop table.
			f.index = "";
			f.Label = TestScene.Child(frame, "Labels").transform;
			foreach (string label in new[] { "Name", "DisplayAtk", "Grade" }) TestScene.Add<Text>(frame, "Labels/" + label);
			f._icon = TestScene.Add<Image>(frame, "Icon").transform;
			f._priceLabel = TestScene.Add<Text>(frame, "DisplayPrice").transform;
			f.skill1 = TestScene.Add<Image>(frame, "Skill1");
			f.skill2 = TestScene.Add<Image>(frame, "Skill2");
			f.skill1.gameObject.SetActive(false);
			f.skill2.gameObject.SetActive(false);
			var info = TestScene.Add<CButtonInfoPopup>(frame, "Info");
			info.callui = "Popup_Item_R";
			f.info = info.transform;
			for (int s = 1; s <= 5; s++) TestScene.Child(frame, "Strength/" + s).SetActive(false);
			TestScene.Add<CBuyAnyThing>(frame, "ButtonSell/Icon/Coin").rootframe = frame.transform;
			TestScene.Add<CBuyAnyThing>(frame, "ButtonSell/Icon/Dia").rootframe = frame.transform;
			// Gold is the default currency button; the diamond test expects the shop to swap Coin
			// and Dia on a diamond-priced frame.
			TestScene.Child(frame, "ButtonSell/Icon/Dia").SetActive(false);
		}
		return shop;
	}

	static CBuyAnyThing Buy(int frame, string currency)
	{
		// The path only resolves while the shop and the pop-up layer are open, because Find skips
		// inactive objects.
		return GameObject.Find("UICamera/PopUpUI/Shop/Shop_Buy_Frame" + frame + "/ButtonSell/Icon/" + currency).GetComponent<CBuyAnyThing>();
	}

	/// <summary>The player's weapon list (type 1: strengthen, type 2: equip), with the card prefab CWeaponFrame makes one of a weapon.</summary>
	internal static CWeaponFrame WeaponList(GameObject ui, int type)
	{
		GameObject content = TestScene.Child(ui, "PopUpUI/Scroll/Scroll View/Viewport/Content");
		var frame = TestScene.Add<CWeaponFrame>(content, "Frames");
		frame.type = type;
		frame.select = TestScene.Child(content, "01_SelectTap").transform;
		GameObject card = new GameObject("Weapon");
		// The card template is parented with the weapon prefabs under the inactive Assets object,
		// so it stays out of the visible list. CWeaponFrame makes one copy per owned weapon from
		// prefb.
		card.transform.parent = CPrefabManager.Instance.weapone[0].transform.parent;
		var data = card.AddComponent<CUIWeaponData>();
		data.label = TestScene.Child(card, "Labels").transform;
		foreach (string label in new[] { "Name", "Grade", "DisplayAtk" }) TestScene.Add<Text>(card, "Labels/" + label);
		data.strengthprice = TestScene.Add<Text>(card, "Button_Reinforce/Price").transform;
		data.sellhprice = TestScene.Add<Text>(card, "ButtonSell/Price").transform;
		data._icon = TestScene.Add<Image>(card, "Icon").transform;
		data.skill1 = TestScene.Add<Image>(card, "Skill1");
		data.skill2 = TestScene.Add<Image>(card, "Skill2");
		data.onStrengthImage = new Sprite { name = "on" };
		data.offStrengthImage = new Sprite { name = "off" };
		// Cards carry eight strength marks and three level marks, all off; the shop frames carry
		// five.
		for (int s = 1; s <= 8; s++) TestScene.Add<Image>(card, "Strength/" + s).gameObject.SetActive(false);
		for (int s = 1; s <= 3; s++) TestScene.Child(card, "add/Level/" + s).SetActive(false);
		TestScene.Child(card, "2").SetActive(false);
		TestScene.Child(card, "3").SetActive(false);
		TestScene.Add<Text>(card, "02_Button_OFF/Label/Equipment");
		TestScene.Add<CBuyAnyThing>(card, "02_Button_OFF").rootframe = card.transform;
		var info = TestScene.Add<CButtonInfoPopup>(card, "Info");
		// The info button holds its card's data, so opening Popup_Item_L shows that weapon; the
		// equip test uses this path.
		info.weapondata = data;
		info.callui = "Popup_Item_L";
		TestScene.Add<AudioSource>(card, "Info/Sound");
		TestScene.Child(ui, "PopUpUI/Popup_Item_L/Popup_Item_L").SetActive(false);
		frame.prefb = card;
		return frame;
	}

	[Fact]
	public void BuyingAShopWeaponWithGoldPaysEquipsAndSavesIt()
	{
		Host.Reset();
		GameObject ui = Town();
		Shop(ui);
		Open(ui, "PopUpUI/Shop");

		// 1000 is the new game's gold. The labels checked here come from the shop table, so Iron
		// Sword at 500 is in frame 1 and an attack of 35 in frame 2.
		Assert.Equal(1000, CPlayerData.Instance.gold);
		Assert.Equal("Iron Sword", GameObject.Find("UICamera/PopUpUI/Shop/Shop_Buy_Frame1/Labels/Name").GetComponent<Text>().text);
		Assert.Equal("500", GameObject.Find("UICamera/PopUpUI/Shop/Shop_Buy_Frame1/DisplayPrice").GetComponent<Text>().text);
		Assert.Equal("ATK + 35", GameObject.Find("UICamera/PopUpUI/Shop/Shop_Buy_Frame2/Labels/DisplayAtk").GetComponent<Text>().text);

		// The handler only asks; nothing is paid until Accept answers yes.
		Buy(1, "Coin").popgetActBuyWeapone();
		Assert.Equal("Buy Iron Sword for 500 gold?", PopupText);
		Accept();

		// 1000 minus the 500 price gives 500. The bought sword is also equipped and appended after
		// the starter.
		Assert.Equal(500, CPlayerData.Instance.gold);
		Assert.Equal("sw_0001", CPrefabManager.Instance.default_weapone.name);
		Assert.Equal(new[] { "sw_9999", "sw_0001" }, CPrefabManager.Instance.userweapons.Select(w => w.itemindex));
		Transform held = GameObject.Find("Player/Body/Body/Weapon").transform;
		// Exactly one child shows the old held clone was removed, not left beside the new one.
		Assert.Equal(1, held.childCount);
		Assert.Equal("sw_0001(Clone)", held.GetChild(0).name);
		Assert.Same(held.GetChild(0).FindChild("WeaponArea"), GameObject.Find("Player").GetComponent<CPlayerController>().weapon);
		Assert.Equal("500", Saved("iGold"));
		Assert.Equal("\"sw_0001\"", Saved("strEquipWindex"));
		Assert.Contains("\"itemindex\":\"sw_0001\"", Saved("arrayItems"));
		Assert.False(Popup.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheDiamondWeaponIsRefusedWhenShortAndBoughtWithDiamonds()
	{
		Host.Reset();
		GameObject ui = Town();
		CPlayerData.Instance.clearstage = 2;
		Shop(ui);
		Open(ui, "PopUpUI/Shop");

		Assert.Equal("Crystal Sword", GameObject.Find("UICamera/PopUpUI/Shop/Shop_Buy_Frame3/Labels/Name").GetComponent<Text>().text);
		Assert.Equal("30", GameObject.Find("UICamera/PopUpUI/Shop/Shop_Buy_Frame3/DisplayPrice").GetComponent<Text>().text);
		Assert.False(GameObject.Find("UICamera/PopUpUI/Shop/Shop_Buy_Frame3/ButtonSell/Icon/Coin").activeSelf);
		Assert.True(GameObject.Find("UICamera/PopUpUI/Shop/Shop_Buy_Frame3/ButtonSell/Icon/Dia").activeSelf);

		// New players hold 10 diamonds, 20 short of the 30 price, so the purchase is refused and
		// dia and the weapon list stay as they were.
		Buy(3, "Dia").popgetActBuyWeaponeDia();
		Assert.Equal("Not enough diamonds.", PopupText);
		Accept();
		Assert.Equal(10, CPlayerData.Instance.dia);
		Assert.Single(CPrefabManager.Instance.userweapons);

		// 40 minus 30 leaves 10, the same count as before by design, so the assertions after
		// Accept also check that gold stayed at 1000.
		CPlayerData.Instance.dia = 40;
		Buy(3, "Dia").popgetActBuyWeaponeDia();
		Assert.Equal("Buy Crystal Sword for 30 diamonds?", PopupText);
		Accept();

		Assert.Equal(10, CPlayerData.Instance.dia);
		Assert.Equal(1000, CPlayerData.Instance.gold);
		Assert.Equal("sw_0004", CPrefabManager.Instance.default_weapone.name);
		Assert.Equal("10", Saved("iDia"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ShortOfGoldAWeaponAlreadyOwnedOrAFullInventoryBuyNothing()
	{
		Host.Reset();
		GameObject ui = Town();
		// The gacha screen the full-inventory popup closes (inactive in the scene: opening it draws a weapon).
		TestScene.WeaponGacha(ui);
		Shop(ui);
		Open(ui, "PopUpUI/Shop");

		// 499 is one gold short of the 500 price in frame 1.
		CPlayerData.Instance.gold = 499;
		Buy(1, "Coin").popgetActBuyWeapone();
		Assert.Equal("Not enough gold.", PopupText);
		Accept();
		Assert.Equal(499, CPlayerData.Instance.gold);

		CPlayerData.Instance.gold = 5000;
		// Frame 2 sells sw_0002, so owning it already must stop the purchase even with gold to
		// spare.
		CPrefabManager.Instance.userweapons.Add(Owned("sw_0002"));
		Buy(2, "Coin").popgetActBuyWeapone();
		Assert.Equal("You already have this weapon.", PopupText);
		Accept();

		while (CPrefabManager.Instance.userweapons.Count < 19) CPrefabManager.Instance.userweapons.Add(Owned("sw_0039"));
		Buy(3, "Coin").popgetActBuyWeapone();
		Assert.Equal("Inventory is full.", PopupText);
		Accept();

		// After all three refusals, gold, the equipped starter and the list are unchanged, and
		// frame 3's sw_0003 was not added.
		Assert.Equal(5000, CPlayerData.Instance.gold);
		Assert.Equal("sw_9999", CPrefabManager.Instance.default_weapone.name);
		Assert.DoesNotContain(CPrefabManager.Instance.userweapons, w => w.itemindex == "sw_0003");
		// A full inventory closes the shop with the popup.
		Assert.False(GameObject.Find("UICamera/PopUpUI/Shop").activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ARevivalTicketCostsGoldAndDoublesInPrice()
	{
		Host.Reset();
		GameObject ui = Town();
		GameObject ticket = TestScene.Child(ui, "PopUpUI/Charge/Ticket");
		// The starting price is 100; each purchase is expected to double it.
		TestScene.Add<Text>(ticket, "Box/Price").text = "100";
		TestScene.Child(ticket, "Image").SetActive(false);
		TestScene.Child(ticket, "Counting").SetActive(false);
		var buy = TestScene.Add<CBuyAnyThing>(ticket, "Button");
		TestScene.Add<AudioSource>(ticket, "Button/Sound");
		Open(ui, "PopUpUI/Charge");

		buy.popTicket();
		Accept();

		// 1000 minus 100 gives 900, the ticket count goes to 6, and the label now shows the
		// doubled price of 200.
		Assert.Equal(900, CPlayerData.Instance.gold);
		Assert.Equal(6, CPlayerData.Instance.ticektcount);
		Assert.Equal("200", ticket.transform.FindChild("Box/Price").GetComponent<Text>().text);
		Assert.True(ticket.transform.FindChild("Counting").gameObject.activeSelf);

		// 199 is one short of the doubled price, so the second purchase is refused and the count
		// stays at 6.
		CPlayerData.Instance.gold = 199;
		buy.popTicket();
		Assert.Equal("Not enough gold.", PopupText);
		Accept();
		Assert.Equal(199, CPlayerData.Instance.gold);
		Assert.Equal(6, CPlayerData.Instance.ticektcount);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void EquippingAListedWeaponSwapsThePlayersWeaponAndTheEquipmentView()
	{
		Host.Reset();
		GameObject ui = Town();
		CPrefabManager.Instance.userweapons.Add(Owned("sw_0001"));
		// Type 2 is the equip list. With the starter and sw_0001 owned it makes two cards: index 0
		// for the starter and index 1 for sw_0001.
		CWeaponFrame list = WeaponList(ui, 2);
		// The equipment window's character, drawn from the body the player wears.
		string[] parts = { "Body", "Body/L", "R_Leg", "R_Leg/L", "L_Leg", "L_Leg/L", "Body/R_Arm", "Body/R_Arm/L", "Body/R_Arm/R_Shoulder",
			"Body/R_Arm/R_Shoulder/L", "Body/L_Arm ", "Body/L_Arm /L", "Body/L_Arm /L_Shoulder", "Body/L_Arm /L_Shoulder/L",
			"Body/L_Arm /Shield", "Body/Deco", "Body/Deco/L", "Body/Head", "Body/Head/L" };
		var body = new GameObject("body01");
		body.transform.parent = CPrefabManager.Instance.weapone[0].transform.parent;
		foreach (string part in parts) TestScene.Add<SpriteRenderer>(body, part).sprite = new Sprite { name = "body01 " + part };
		// default_body_clone is the body the equipment window copies its sprites from.
		CPrefabManager.Instance.default_body_clone = body;
		GameObject character = TestScene.Child(ui, "PopUpUI/Info/Character");
		// The window keeps the shield and deco at its top level. Paths ending in Shield or
		// starting with Body/Deco are dropped and added back as Shield, Deco and Deco/L; the
		// shield assertion checks that body01's Body/L_Arm /Shield sprite lands on Shield.
		foreach (string part in parts.Where(p => !p.EndsWith("Shield") && !p.StartsWith("Body/Deco")).Concat(new[] { "Shield", "Deco", "Deco/L" }))
			TestScene.Add<Image>(character, part);
		character.AddComponent<CEquipmentUICharacter>().weapone = TestScene.Child(character, "Weapon").transform;
		Open(ui, "PopUpUI/Scroll");
		Open(ui, "PopUpUI/Info");
		Host.Frame();

		Transform frames = list.transform;
		Assert.Equal(2, frames.childCount);
		Assert.Equal("Iron Sword", frames.GetChild(1).FindChild("Labels/Name").GetComponent<Text>().text);
		Assert.Equal("<color=red> Equipped </color>", frames.GetChild(0).FindChild("02_Button_OFF/Label/Equipment").GetComponent<Text>().text);
		Assert.Equal("Equip", frames.GetChild(1).FindChild("02_Button_OFF/Label/Equipment").GetComponent<Text>().text);
		Assert.Equal("body01 Body/Head", character.transform.FindChild("Body/Head").GetComponent<Image>().sprite.name);
		Assert.Equal("body01 Body/L_Arm /Shield", character.transform.FindChild("Shield").GetComponent<Image>().sprite.name);
		Assert.Equal("sw_9999(Clone)", character.transform.FindChild("Weapon").GetChild(0).name);

		CBuyAnyThing equip = frames.GetChild(1).FindChild("02_Button_OFF").GetComponent<CBuyAnyThing>();
		// Equips card 1 (sw_0001). default_w_idx becomes 0 because sw_0001 is weapone[0], and
		// equipmentidx becomes 1, the card's place in the list.
		equip.setEqipment(frames.GetChild(1).GetComponent<CUIWeaponData>());
		Host.Run(2);

		Assert.Equal("sw_0001", CPrefabManager.Instance.default_weapone.name);
		Assert.Equal(0, CPrefabManager.Instance.default_w_idx);
		Assert.Equal("sw_0001(Clone)", GameObject.Find("Player/Body/Body/Weapon").transform.GetChild(0).name);
		Assert.Equal(1, list.equipmentidx);
		Assert.Equal(frames.GetChild(1).position, list.select.position);
		Assert.Equal("<color=red> Equipped </color>", frames.GetChild(1).FindChild("02_Button_OFF/Label/Equipment").GetComponent<Text>().text);
		// The sell button is hidden only on the equipped card, so the equipped weapon cannot be
		// sold.
		Assert.True(frames.GetChild(0).FindChild("ButtonSell").gameObject.activeSelf);
		Assert.False(frames.GetChild(1).FindChild("ButtonSell").gameObject.activeSelf);
		// One child means the window's previous weapon clone was removed when the new one was
		// shown.
		Assert.Equal(1, character.transform.FindChild("Weapon").childCount);
		Assert.Equal("sw_0001(Clone)", character.transform.FindChild("Weapon").GetChild(0).name);
		Assert.Equal("\"sw_0001\"", Saved("strEquipWindex"));

		// The weapon's info popup equips it too.
		var fromPopup = TestScene.Add<CBuyAnyThing>(ui, "PopUpUI/Popup_Item_L/Popup_Item_L/Button_Equip");
		TestScene.Add<AudioSource>(ui, "PopUpUI/Popup_Item_L/Popup_Item_L/Button_Equip/Sound");
		fromPopup.selectframe = ForgeTests.ItemCard(ui, "PopUpUI/Popup_Item_L/Popup_Item_L").transform;
		fromPopup.rootframe = frames;
		// Opening the starter card's info fills the item popup with that weapon, and Eqipmentitem
		// then equips it, restoring sw_9999 and selection 0.
		frames.GetChild(0).FindChild("Info").GetComponent<CButtonInfoPopup>().popupon();
		Assert.Equal("Wooden Sword", fromPopup.selectframe.FindChild("Labels/Name").GetComponent<Text>().text);
		fromPopup.Eqipmentitem();
		Host.Run(2);
		Assert.Equal("sw_9999", CPrefabManager.Instance.default_weapone.name);
		Assert.Equal(0, list.equipmentidx);
		Assert.Equal(frames.GetChild(0).position, list.select.position);
		Assert.Equal("sw_9999(Clone)", character.transform.FindChild("Weapon").GetChild(0).name);
		Assert.Equal("\"sw_9999\"", Saved("strEquipWindex"));

		// Equipping the weapon in hand again changes nothing.
		GameObject inHand = GameObject.Find("Player/Body/Body/Weapon").transform.GetChild(0).gameObject;
		// The starter is already held here, so the same object must still be the weapon afterwards
		// and no new clone is made.
		frames.GetChild(0).FindChild("02_Button_OFF").GetComponent<CBuyAnyThing>().setEqipment(frames.GetChild(0).GetComponent<CUIWeaponData>());
		Host.Frame();
		Assert.Same(inHand, GameObject.Find("Player/Body/Body/Weapon").transform.GetChild(0).gameObject);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ClosingTheShopPlaysItsAnimationThenHidesThePopupLayerUnlessAnotherWindowIsOpen()
	{
		Host.Reset();
		GameObject ui = Town();
		GameObject shop = Shop(ui);
		// The close animation is half a second long, so one frame after close() the shop is still
		// shown; it is hidden only after the longer run.
		shop.AddComponent<Animation>().AddClip(new AnimationClip { name = "ShopClose", length = 0.5f }, "ShopClose");
		var close = TestScene.Add<CUISellAnimation>(shop, "Button_Close");
		close._target = shop;
		close.animationname = "ShopClose";
		TestScene.Add<AudioSource>(shop, "Button_Close/Sound");
		// Info and Map are turned off so the shop is the only open window, and closing it hides
		// the whole pop-up layer.
		TestScene.Child(ui, "PopUpUI/Info").SetActive(false);
		TestScene.Child(ui, "PopUpUI/Map").SetActive(false);
		Open(ui, "PopUpUI/Shop");

		close.close();
		Host.Frame();
		Assert.True(shop.activeSelf);
		Host.Run(20);
		Assert.False(shop.activeSelf);
		Assert.False(TestScene.Child(ui, "PopUpUI").activeSelf);

		Open(ui, "PopUpUI/Shop");
		// With the map also open, closing the shop must leave the pop-up layer on.
		Open(ui, "PopUpUI/Map");
		close.close();
		Host.Run(20);
		Assert.False(shop.activeSelf);
		Assert.True(TestScene.Child(ui, "PopUpUI").activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheBodyUpgradeLevelsThePlayerForGoldAndAtTheLastLevelChangesClass()
	{
		Host.Reset();
		GameObject ui = Town();
		// The body's parts: on the player, on the clone that dresses new players, in the info window; and the next bodies' art.
		string[] parts = { "Body", "Body/L", "Body/R_Arm", "Body/R_Arm/L", "Body/R_Arm/R_Shoulder", "Body/R_Arm/R_Shoulder/L", "Body/L_Arm ",
			"Body/L_Arm /L", "Body/L_Arm /L_Shoulder", "Body/L_Arm /L_Shoulder/L", "Body/L_Arm /Shield", "Body/Deco", "Body/Deco/L", "R_Leg",
			"R_Leg/L", "L_Leg", "L_Leg/L", "Dead_Weapon", "Dead_Shield", "Body/Head", "Body/Head/L", "Body/Head/Eyes", "Body/Head/Eyes/L", "Body/Head/Mouth" };
		string[] art = { "Body", "Body/L_Body", "Body/R_Arm", "Body/R_Arm/LR_Arm", "Body/R_Arm/R_Shoulder", "Body/R_Arm/R_Shoulder/LR_Shoulder",
			"Body/L_Arm ", "Body/L_Arm /LL_Arm", "Body/L_Arm /L_Shoulder", "Body/L_Arm /L_Shoulder/LL_Shoulder", "Body/L_Arm /Shield", "Body/Deco",
			"Body/Deco/L_Deco", "R_Leg", "R_Leg/LR_Leg", "L_Leg", "L_Leg/LL_Leg", "Dead_Weapon", "Dead_Shield", "Body/Head", "Body/Head/Mid",
			"Body/Head/L_Head", "Body/Head/Eyes", "Body/Head/Eyes/Damage_Eyes", "Body/Head/Mouth" };
		string[] window = { "Body", "Body/L", "R_Leg", "R_Leg/L", "L_Leg", "L_Leg/L", "Body/R_Arm", "Body/R_Arm/L", "Body/R_Arm/R_Shoulder",
			"Body/R_Arm/R_Shoulder/L", "Body/L_Arm ", "Body/L_Arm /L", "Body/L_Arm /L_Shoulder", "Body/L_Arm /L_Shoulder/L", "Shield", "Deco", "Deco/L",
			"Body/Head", "Body/Head/L" };
		GameObject player = GameObject.Find("Player");
		var clone = new GameObject("body01");
		clone.transform.parent = CPrefabManager.Instance.weapone[0].transform.parent;
		var bodies = new GameObject("Bodies");
		bodies.transform.parent = clone.transform.parent;
		foreach (string part in parts)
		{
			// The player's parts sit one level deeper, under Body, so the upgrade test reads them
			// as Body/Body/....
			TestScene.Add<SpriteRenderer>(player, "Body/" + part);
			TestScene.Add<SpriteRenderer>(clone, part);
		}
		foreach (string b in CPrefabManager.Instance.bodybaseidx) TestScene.Child(bodies, b);
		// body02's art names differ from the part names: for example Body/L_Body supplies Body/L,
		// as the sprite check after the upgrade shows. The extra Body/Head/Mid has no matching
		// part.
		foreach (string a in art) TestScene.Add<SpriteRenderer>(bodies, "body02/" + a).sprite = new Sprite { name = "body02 " + a };
		GameObject stage = TestScene.Child(ui, "PopUpUI/Info/LFrame/Stage/Bodys/1");
		foreach (string w in window) TestScene.Add<Image>(stage, w);
		stage.AddComponent<Animation>();
		CPrefabManager.Instance.default_body_clone = clone;
		CPrefabManager.Instance.body_contains = bodies;

		GameObject upgrade = TestScene.Child(ui, "PopUpUI/Info/RFrame/Upgrade");
		TestScene.Add<Text>(upgrade, "StrengthFrame/Label/DisplayPrice");
		// The prompts choose which table value each label shows: the upgrade price, and the attack
		// at the next level.
		TestScene.Add<CGetDataFromTable>(upgrade, "StrengthFrame/Label/DisplayPrice").prompt = "upgrade";
		Text nextatk = TestScene.Add<Text>(upgrade, "StrengthFrame/Label/NextAtk");
		TestScene.Add<CGetDataFromTable>(upgrade, "StrengthFrame/Label/NextAtk").prompt = "levelatk";
		TestScene.Child(upgrade, "StrengthFrame/2").SetActive(false);
		var levelup = TestScene.Add<CBuyAnyThing>(upgrade, "StrengthFrame/Label/Button");
		levelup.effect = TestScene.Child(upgrade, "StrengthFrame/Effect");
		levelup.effect.SetActive(false);
		// The class change price is read from this label, so 3000 is what the confirmation names
		// and charges.
		TestScene.Add<Text>(upgrade, "ClassChangeFrame/Box/Label/DisplayPrice").text = "3000";
		var classchange = TestScene.Add<CBuyAnyThing>(upgrade, "ClassChangeFrame/Box/Button");
		TestScene.Child(upgrade, "ClassChangeFrame").SetActive(false);
		Open(ui, "PopUpUI/Info");
		Text price = upgrade.transform.FindChild("StrengthFrame/Label/DisplayPrice").GetComponent<Text>();
		// 800 is the upgrade price at level 1.
		Assert.Equal("800", price.text);
		// the next level's attack counts the held weapon's in every frame, as when the window opened
		Assert.Equal("27", nextatk.text);

		// 799 is one short of the 800 price, so the level stays at 1.
		CPlayerData.Instance.gold = 799;
		levelup.popuplevelupBody();
		Assert.Equal("Not enough gold.", PopupText);
		Accept();
		Assert.Equal(1, CPlayerData.Instance.lv);

		CPlayerData.Instance.gold = 1000;
		levelup.popuplevelupBody();
		Assert.Equal("Upgrade Body Upgrade for 800 gold?", PopupText);
		Accept();

		// 1000 minus 800 leaves 200; the level becomes 2 and the body index becomes 1_1. The new
		// sprites reach the player, the clone and the info window, and the price label rises to
		// 1200.
		Assert.Equal(200, CPlayerData.Instance.gold);
		Assert.Equal(2, CPlayerData.Instance.lv);
		Assert.Equal("1_1", CPrefabManager.Instance.body_idx);
		Assert.Equal("body02 Body/L_Body", player.transform.FindChild("Body/Body/L").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("body02 Body/L_Arm /Shield", clone.transform.FindChild("Body/L_Arm /Shield").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("body02 Body/Deco/L_Deco", stage.transform.FindChild("Deco/L").GetComponent<Image>().sprite.name);
		Assert.True(levelup.effect.transform.parent.FindChild("Effect(Clone)").gameObject.activeSelf);
		Assert.Equal("1200", price.text);
		Assert.Equal("2", Saved("iLevel"));
		Assert.Equal("\"1_1\"", Saved("iBodyIndex"));

		// At the body's last level the upgrade gives way to the class change.
		CPlayerData.Instance.lv = 4;
		CPrefabManager.Instance.body_idx = "1_3";
		Host.Frame();
		Assert.False(upgrade.transform.FindChild("StrengthFrame").gameObject.activeSelf);
		Assert.True(upgrade.transform.FindChild("ClassChangeFrame").gameObject.activeSelf);

		CPlayerData.Instance.gold = 5000;
		classchange.popgetActBuyBody();
		Assert.Equal("Change class Body Upgrade for 3000 gold?", PopupText);
		Accept();

		// 5000 minus 3000 leaves 2000. The class change resets the level to 1, moves default_b_idx
		// to 2 and the index to 2_0, and brings back the upgrade frame.
		Assert.Equal(2000, CPlayerData.Instance.gold);
		Assert.Equal(1, CPlayerData.Instance.lv);
		Assert.Equal(2, CPrefabManager.Instance.default_b_idx);
		Assert.Equal("2_0", CPrefabManager.Instance.body_idx);
		Assert.Equal("body02 Body/Head", player.transform.FindChild("Body/Body/Head").GetComponent<SpriteRenderer>().sprite.name);
		Assert.True(upgrade.transform.FindChild("StrengthFrame").gameObject.activeSelf);
		Assert.False(upgrade.transform.FindChild("ClassChangeFrame").gameObject.activeSelf);
		Assert.Equal("\"2_0\"", Saved("iBodyIndex"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheHospitalSellsHitPointsForGoldUpToTheMaximum()
	{
		Host.Reset();
		GameObject ui = Town();
		GameObject hospital = TestScene.Child(ui, "PopUpUI/Hospital");
		TestScene.Add<Text>(hospital, "Half/Price").text = "50";
		TestScene.Add<Text>(hospital, "Full/Price").text = "300";
		CBuyAnyThing half = TestScene.Add<CBuyAnyThing>(hospital, "Half/Button");
		CBuyAnyThing full = TestScene.Add<CBuyAnyThing>(hospital, "Full/Button");
		Open(ui, "PopUpUI/Hospital");
		// The new player's maximum is 150, so the half restore is worth 75, the number in the
		// confirmation text.
		Assert.Equal(150, CPlayerData.Instance.playerMaxHitPoint);
		CPlayerData.Instance.playerHitPoint = 40;

		// Argument 2 pays the half price of 50 and restores 75: 40 + 75 = 115.
		half.poprestore(2);
		Assert.Equal("회복 체력 '75' 만큼 for 50 gold?", PopupText);
		Accept();
		Assert.Equal(950, CPlayerData.Instance.gold);
		Assert.Equal(115, CPlayerData.Instance.playerHitPoint);

		// A second half restore still costs 50, but 115 + 75 = 190 is capped at the maximum of
		// 150.
		half.poprestore(2);
		Accept();
		Assert.Equal(900, CPlayerData.Instance.gold);
		Assert.Equal(150, CPlayerData.Instance.playerHitPoint);

		CPlayerData.Instance.playerHitPoint = 1;
		// 299 is one short of the 300 full price, so both gold and hit points stay as they are.
		CPlayerData.Instance.gold = 299;
		full.poprestore(3);
		Assert.Equal("Not enough gold.", PopupText);
		Accept();
		Assert.Equal(299, CPlayerData.Instance.gold);
		Assert.Equal(1, CPlayerData.Instance.playerHitPoint);
		Assert.Empty(Host.Exceptions);
	}
}
