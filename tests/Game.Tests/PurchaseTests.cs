/*
 * Tests for the charge shop and the store's purchase callbacks. Town builds the game with a
 * default weapon, an AndroidManager, Play Games and a UI camera holding the public popup and the
 * CUICharge shop. The shop has Good and Price labels for each tab. Purchases are credited only by
 * the SendMessage callbacks on the AndroidManager object. Diamond-for-gold trades go through the
 * public popup's confirm. Saved returns an empty string while no save file exists, so a test can
 * show that nothing was saved.
 */
using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PurchaseTests
{
	/// <summary>The town's UI: the public popup and the charge shop (diamond, gold and extra tabs with their labels).</summary>
	static CUICharge Town()
	{
		TestScene.Game();
		CPrefabManager.Instance.default_weapone = new GameObject("sw_9999");
		new GameObject("AndroidManager").AddComponent<AndroidManager>();
		PlayGamesPlatform.Reset();
		CGooglePlayController.Instance.Init();

		var ui = new GameObject("UICamera");
		TestScene.PublicPopup(ui);

		var charge = TestScene.Add<CUICharge>(ui, "PopUpUI/Charge");
		foreach (string tab in new[] { "DiaON", "GoldON", "EXON" })
			for (int i = 1; i <= 4; i++)
			{
				TestScene.Add<Text>(charge.gameObject, "Back/" + tab + "/Labels/Good" + i).text = tab + " good " + i;
				TestScene.Add<Text>(charge.gameObject, "Back/" + tab + "/Labels/Price" + i).text = (10 * i).ToString();
			}
		charge.diaTap = charge.transform.FindChild("Back/DiaON").gameObject;
		charge.goldTap = charge.transform.FindChild("Back/GoldON").gameObject;
		charge.exTap = charge.transform.FindChild("Back/EXON").gameObject;
		// Back starts hidden; the tab handlers show the shop.
		charge.transform.FindChild("Back").gameObject.SetActive(false);
		TestScene.Child(ui, "PurchasePopup");
		Host.Frame(1f / 30);
		return charge;
	}

	static string Saved()
	{
		string file = Path.Combine(TestScene.Save, "Playerdata.dat");
		return File.Exists(file) ? File.ReadAllText(file) : "";
	}

	static CPublicPopup Popup()
	{
		return GameObject.Find("UICamera/PopUpUI/Public_Popup").GetComponent<CPublicPopup>();
	}

	/// <summary>
	/// Off Android, IapDia followed by 30 steps changes no diamonds and writes no save. The result,
	/// package, SKU and token messages then credit 20 diamonds and save.
	/// </summary>
	[Fact]
	public void DiamondPurchaseOffAndroidStaysUnpaidAndOnlyTheStoresCallbackCreditsDiamonds()
	{
		Host.Reset();
		CUICharge charge = Town();
		int dia = CPlayerData.Instance.dia;
		charge.onDiaTap();
		Assert.True(charge.gameObject.activeInHierarchy);
		Assert.True(charge.diaTap.activeSelf);
		Assert.False(charge.goldTap.activeSelf);

		charge.IapDia("eliteherodiamond0499");
		Host.Run(30);
		Assert.Equal(dia, CPlayerData.Instance.dia);
		Assert.Equal("", Saved());

		// What the store's Android side sends back once the player has paid.
		GameObject android = AndroidManager.Instance.gameObject;
		android.SendMessage("PurchaseResult", "ok");
		android.SendMessage("PurchasePN", "com.ixdelia.elitehero");
		android.SendMessage("PurchaseSKU", "eliteherodiamond0499");
		android.SendMessage("Purchasetoken", "token-1");
		Assert.True(AndroidManager.Instance.purchaseOk);
		Assert.Equal(dia + 20, CPlayerData.Instance.dia);
		Assert.Contains("\"iDia\":" + (dia + 20), Saved());
		Host.Frame(1f / 30);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PackageCallbackCreditsItsBundleAndAnUnknownOrCancelledPurchaseCreditsNothing()
	{
		Host.Reset();
		Town();
		int dia = CPlayerData.Instance.dia, gold = CPlayerData.Instance.gold, tickets = CPlayerData.Instance.ticektcount;
		GameObject android = AndroidManager.Instance.gameObject;

		// Each SKU message is handled on its own: after a "cancle" result the unknown SKU adds
		// nothing, but the package SKU still credits its bundle.
		android.SendMessage("PurchaseResult", "cancle");
		Assert.True(AndroidManager.Instance.purchaseCancle);
		android.SendMessage("PurchaseSKU", "eliteherodiamond0000");
		Assert.Equal(dia, CPlayerData.Instance.dia);

		android.SendMessage("PurchaseSKU", "adventurerpackage");
		Assert.Equal(dia + 60, CPlayerData.Instance.dia);
		Assert.Equal(tickets + 10, CPlayerData.Instance.ticektcount);
		Assert.Equal(gold + 50000, CPlayerData.Instance.gold);
		// The purchase popup is hidden after the bundle is credited.
		Assert.False(GameObject.Find("UICamera").transform.FindChild("PurchasePopup").gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ChargeShopTradesDiamondsForGoldAndRefusesWhenShort()
	{
		Host.Reset();
		CUICharge charge = Town();
		// 15 diamonds: the first trade at 10 leaves 5, too few for a second.
		CPlayerData.Instance.dia = 15;
		int gold = CPlayerData.Instance.gold;
		charge.onGoldTap();
		Assert.True(charge.goldTap.activeSelf);

		charge.popupgold1();
		Assert.True(Popup().gameObject.activeSelf);
		Assert.Equal("Buy GoldON good 1 for 10 diamonds?", Popup().transform.FindChild("Label/Text").GetComponent<Text>().text);
		Popup().accept();
		Assert.Equal(5, CPlayerData.Instance.dia);
		Assert.Equal(gold + 10000, CPlayerData.Instance.gold);
		Assert.Contains("\"iGold\":" + (gold + 10000), Saved());
		// After 40 steps the popup has closed.
		Host.Run(40);
		Assert.False(Popup().gameObject.activeSelf);

		charge.popupgold1();
		// With 5 diamonds and a price of 10, the popup shows the etc_0004 text instead, and accept
		// changes neither diamonds nor gold.
		Assert.Equal(CTransLateSystemManager.Instance.getTransLation("etc_0004"), Popup().transform.FindChild("Label/Text").GetComponent<Text>().text);
		Popup().accept();
		Assert.Equal(5, CPlayerData.Instance.dia);
		Assert.Equal(gold + 10000, CPlayerData.Instance.gold);
		Assert.Empty(Host.Exceptions);
	}
}
