using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Small components at work in the scenes that use them: the weapon gacha, counted numbers,
// the encrypted SInt, the stage's gold coins and the mirrored barrage.
public class ComponentTests
{
	[Fact]
	public void WeaponGachaPaidWithDiaAddsADrawnWeaponOfTheGachaTable()
	{
		Host.Reset();
		TestScene.Game();
		// A fixed seed repeats the draw, yet the asserts accept any row of the gacha table.
		Random.InitState(5);
		Weapons();
		CPlayerData.Instance.dia = 20;
		CUIController ui;
		CUIWeaponGacha gacha = GachaScreen(out ui);
		Host.Frame();

		ui.popupgacha();
		CPublicPopup.Instance.accept();
		Host.Frame();

		// One draw costs 12 dia: 20 − 12 = 8.
		Assert.Equal(8, CPlayerData.Instance.dia);
		Assert.True(gacha.gameObject.activeSelf);
		Assert.True(gacha.okbutton.activeSelf);
		Assert.False(gacha.strengthbutton.activeSelf);
		UserWeapon drawn = Assert.Single(CPrefabManager.Instance.userweapons);
		Assert.Contains(drawn.itemindex, CGameSystemManager.Instance.GachaFile.Table.Rows.Select(r => r.Index));
		// tableindex points into weapone, whose prefab names are the item indices.
		Assert.Equal(drawn.itemindex, CPrefabManager.Instance.weapone[drawn.tableindex].name);
		Assert.Equal(CGameSystemManager.Instance.getWeaponAttack(drawn.itemindex), drawn.atk);
		Assert.Equal(CGameSystemManager.Instance.getWeaponStrength(drawn.itemindex), drawn.maxstrength);
		Assert.Equal(0, drawn.strength);
		Assert.Equal(CTransLateSystemManager.Instance.getTransLation(drawn.itemindex),
			gacha.transform.Find("gachapopup_r/Item/Labels/Name").GetComponent<TextMesh>().text);
		Assert.Contains("\"" + drawn.itemindex + "\"", File.ReadAllText(Path.Combine(TestScene.Save, "Playerdata.dat")));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void WeaponGachaStrengthensAnOwnedWeaponAndPaysGoldForOneStrengthenedToTheFull()
	{
		Host.Reset();
		TestScene.Game();
		Random.InitState(5);
		Weapons();
		// The player owns every weapon but the starter sw_9999, four in all, so any draw is an
		// owned weapon and the count stays 4.
		foreach (GameObject w in CPrefabManager.Instance.weapone.Skip(1))
			CPrefabManager.Instance.userweapons.Add(new UserWeapon(w.name, w.name, CGameSystemManager.Instance.getWeaponPrice(w.name),
				CGameSystemManager.Instance.getWeaponStrength(w.name), 0, CGameSystemManager.Instance.getWeaponAttack(w.name),
				CPrefabManager.Instance.weapone.IndexOf(w)));
		CPlayerData.Instance.dia = 24;
		CUIController ui;
		CUIWeaponGacha gacha = GachaScreen(out ui);
		Host.Frame();
		// Gold is set after the first frame, so the payout below is measured from exactly 100.
		CPlayerData.Instance.gold = 100;

		// an owned weapon: the strength button, whose "Strength" animation then strengthens it
		ui.popupgacha();
		CPublicPopup.Instance.accept();
		Host.Frame();
		Assert.Equal(4, CPrefabManager.Instance.userweapons.Count);
		Assert.True(gacha.strengthbutton.activeSelf);
		Assert.False(gacha.okbutton.activeSelf);
		gacha.strengthbutton.GetComponent<CUISellAnimation>().close();
		Host.Run(35);
		UserWeapon up = Assert.Single(CPrefabManager.Instance.userweapons, w => w.strength == 1);
		int atk = CGameSystemManager.Instance.getWeaponAttack(up.itemindex);
		// Strengthening adds 10 % or 20 % of the base attack, truncated. For example, with atk 25
		// this gives 25 + 2 = 27 or 25 + 5 = 30.
		Assert.Contains(up.atk, new[] { atk + (int)(atk * 0.1f), atk + (int)(atk * 0.2f) });
		Assert.Equal(up.atk - atk, CPlayerData.Instance.addatk);
		Assert.True(gacha.okbutton.activeSelf);
		Assert.False(gacha.strengthbutton.activeSelf);
		gacha.close();

		// every weapon strengthened to the full: the drawn one goes back and pays its price, told by a popup
		// that stays until the player's OK, which closes the gacha and the shop
		foreach (UserWeapon w in CPrefabManager.Instance.userweapons)
			w.strength = w.maxstrength + 3;
		ui.popupgacha();
		CPublicPopup.Instance.accept();
		Host.Run(40);
		// Two draws cost 12 dia each: 24 − 12 − 12 = 0.
		Assert.Equal(0, CPlayerData.Instance.dia);
		CPublicPopup popup = CPublicPopup.Instance;
		Assert.True(popup.gameObject.activeSelf);
		Assert.True(gacha.gameObject.activeSelf);
		string text = popup.label.Find("Text").GetComponent<Text>().text;
		UserWeapon back = Assert.Single(CPrefabManager.Instance.userweapons,
			w => text.Contains("[" + CTransLateSystemManager.Instance.getTransLation(w.itemindex) + "]"));
		Assert.Equal(100 + CGameSystemManager.Instance.getWeaponPrice(back.itemindex), CPlayerData.Instance.gold);
		Assert.Equal(4, CPrefabManager.Instance.userweapons.Count);
		Assert.Equal(back.maxstrength + 3, back.strength);
		popup.accept();
		Host.Run(40);
		Assert.False(gacha.gameObject.activeSelf);
		Assert.False(gacha.transform.root.Find("PopUpUI/Shop").gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void GoldDisplayCountsEachPlaceUpToTheNewGoldOverFrames()
	{
		Host.Reset();
		TestScene.Game();
		var hud = new GameObject("Gold");
		hud.SetActive(false);
		hud.AddComponent<CGetDataFromTable>().prompt = "playergold";
		TestScene.Add<AudioSource>(hud, "Sound");
		// The places run from 1 to 10000000, eight in all, the same as the result popup's.
		Transform fonts = Places(hud, "Fonts", 10000000);
		hud.SetActive(true);
		Host.Run(30);
		// 1000 is the gold the game starts with.
		Assert.Equal("1000", Shown(fonts));

		CPlayerData.Instance.gold = 1234;
		Host.Frame();
		// One frame after the change, the places are still counting, so the new value is not yet
		// shown.
		Assert.NotEqual("1234", Shown(fonts));
		Host.Run(30);
		Assert.Equal("1234", Shown(fonts));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SIntKeepsItsValueEncryptedThroughAddAndMinus()
	{
		Host.Reset();
		var value = new SInt();
		value.Data = "100";
		value.add(25);
		value.minus(140);
		Assert.Equal(-15, value.toInt());
		// 100 + 25 − 140 = −15. The stored string must not be the plain number.
		Assert.NotEqual("-15", value.Data);
	}

	[Fact]
	public void BarrageFiresItsPatternMirroredToTheSideItIsTurnedTo()
	{
		Host.Reset();
		TestScene.Game();
		Transform right = Barrage("Ted", 1);
		Transform left = Barrage("Ted2", -1);
		Host.Run(15);

		// After firing its single slice, the barrage object is off.
		Assert.False(right.root.Find("Body/BarrageA_1/0").gameObject.activeSelf);
		Vector3 r = right.position;
		Vector3 l = left.position;
		Assert.True(r.x < -0.5f && r.y > 1f, "dir 1 fires up and to the left: " + r);
		Assert.True(l.x > 0.5f && l.y > 1f, "dir -1 fires up and to the right: " + l);
		// Mirroring negates x and keeps y, compared to three decimals.
		Assert.Equal(r.y, l.y, 3);
		Assert.Equal(-r.x, l.x, 3);
		// The bullet's attack comes from the barrage's damage.
		Assert.Equal(7, right.GetComponent<CObjects>().atk);
		Assert.Empty(Host.Exceptions);
	}

	// The weapon prefabs CPrefabManager holds: the starter and the gacha's weapons.
	static void Weapons()
	{
		foreach (string name in new[] { "sw_9999", "sw_0001", "sw_0002", "sw_0003", "sw_0004" })
		{
			var weapon = new GameObject(name);
			weapon.SetActive(false);
			weapon.AddComponent<CPrebfSettingData>();
			TestScene.Add<CCheckWeapontoMob>(weapon, "WeaponArea").skillbullet = new GameObject[0];
			CPrefabManager.Instance.weapone.Add(weapon);
		}
		CPrefabManager.Instance.default_weapone = CPrefabManager.Instance.weapone[0];
		CPrefabManager.Instance.default_w_idx = 0;
	}

	// The town's UI camera as far as the weapon gacha goes: the controller the gacha button calls,
	// the public popup that takes the dia, the open shop and the gacha screen with its result popup.
	static CUIWeaponGacha GachaScreen(out CUIController ui)
	{
		var root = new GameObject("UICamera");
		// The root stays inactive until every child exists, so the components wake on a whole
		// tree.
		root.SetActive(false);
		// only the gacha calls of the controller are wanted here, not its HUD (hit points, sign-in)
		ui = root.AddComponent<CUIController>();
		ui.enabled = false;
		TestScene.Child(root, "DepthGacha");
		TestScene.Add<AudioSource>(root, "Sound/Accept");
		TestScene.Child(root, "PopUpUI/Shop");
		TestScene.Child(root, "PopUpUI/Info").SetActive(false);
		TestScene.Child(root, "PopUpUI/Map").SetActive(false);
		var popup = TestScene.Add<CPublicPopup>(root, "PopUpUI/Public_Popup");
		var animation = popup.gameObject.AddComponent<Animation>();
		animation.AddClip(new AnimationClip { name = "Start" }, "Start");
		animation.AddClip(new AnimationClip { name = "Out" }, "Out");
		popup.label = TestScene.Child(popup.gameObject, "Label").transform;
		TestScene.Add<Text>(popup.gameObject, "Label/Text");
		foreach (string button in new[] { "OneButton", "TwoButton", "Frame/OneButton", "Frame/TwoButton" })
			TestScene.Child(popup.gameObject, button);

		CUIWeaponGacha gacha = TestScene.WeaponGacha(root);
		root.SetActive(true);
		return gacha;
	}

	// A counted number: one CCountingAnimation a place ("1", "10", ...), each with its digits "0".."9".
	static Transform Places(GameObject parent, string path, int highest)
	{
		for (int place = 1; place <= highest; place *= 10)
		{
			GameObject digit = TestScene.Add<CCountingAnimation>(parent, path + "/" + place).gameObject;
			for (int d = 0; d < 10; d++)
				TestScene.Child(digit, d.ToString());
		}
		return TestScene.Child(parent, path).transform;
	}

	// The number the places show, highest first; "?" for a place showing no single digit.
	static string Shown(Transform places)
	{
		string shown = string.Empty;
		// The children are in creation order, lowest place first, so they are sorted by their
		// numeric names to read the highest place first.
		foreach (Transform place in places.Cast<Transform>().OrderByDescending(p => int.Parse(p.name)))
		{
			if (!place.gameObject.activeSelf)
				continue;
			Transform[] on = place.Cast<Transform>().Where(d => d.gameObject.activeSelf).ToArray();
			// No active digit, or more than one, gives "?" so a half-counted place cannot pass as
			// a digit.
			shown += on.Length == 1 ? on[0].name : "?";
		}
		return shown;
	}

	// A barrage of one bullet turned 30 degrees, with its pool of bullets under the shooter's root, as dir sets it;
	// returns the first bullet of the pool.
	static Transform Barrage(string name, int dir)
	{
		var shooter = new GameObject(name);
		shooter.SetActive(false);
		GameObject prefab = TestScene.Child(shooter, "Prefabs/Bullet");
		// Two bullets are pooled under Copyed/Bullet, and the first is the one returned.
		for (int i = 0; i < 2; i++)
		{
			GameObject bullet = TestScene.Child(shooter, "Copyed/Bullet/" + i);
			bullet.SetActive(false);
			// Without gravity, the bullet's position after 15 frames reflects only the direction
			// it was fired in.
			bullet.AddComponent<Rigidbody>().useGravity = false;
			bullet.AddComponent<CObjects>();
		}
		var barrage = TestScene.Add<CBarrage_R>(shooter, "Body/BarrageA_1/0");
		barrage.transform.localRotation = Quaternion.Euler(0, 0, 30);
		barrage.bullet = prefab;
		barrage.ShotSlice = 1;
		barrage.reloadTime = 0;
		barrage.damage = 7;
		barrage.dir = dir;
		shooter.SetActive(true);
		return shooter.transform.Find("Copyed/Bullet/0");
	}
}
