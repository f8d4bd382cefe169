/*
 * Drives the coupon popup as a player would. CouponPopup builds the popup in a fresh game with
 * Google Play signed out. Type opens the input window and feeds a code through the keyboard the
 * field opened, and Enter then presses OK and runs a frame. Each test reads the outcome from
 * player data, the saved player file and the result window's labels, where refused codes show the
 * translated coupon001 or coupon002 text.
 */
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CouponTests
{
	/// <summary>The options' coupon popup: the code field (CUICouponInput) in the input window with its OK button
	/// (CUICouponGet), and the result window ("Frame/Frame_moggle") it opens. The player is signed out of Google Play.</summary>
	static CUICouponGet CouponPopup()
	{
		TestScene.Game();
		PetScene.Pets();
		PlayGamesPlatform.Reset();
		// The controller is only created here; tests that need a signed-in player call Init on it
		// themselves.
		new GameObject("GooglePlayController").AddComponent<CGooglePlayController>();

		var coupon = new GameObject("coupon");
		coupon.SetActive(false);
		var field = TestScene.Add<CUICouponInput>(coupon, "Window/Input/Field");
		field._text = TestScene.Add<Text>(coupon, "Window/Input/Field/Text");
		var ok = TestScene.Add<CUICouponGet>(coupon, "Window/Input/Box/OK");
		// Both components share one Text, so OK reads what the field shows, and the tests can
		// check that a redeemed code clears it.
		ok._text = field._text;
		foreach (string name in new[] { "Text", "Reward1", "Reward2", "Reward3" })
			TestScene.Add<Text>(coupon, "Frame/Frame_moggle/Label/" + name).gameObject.SetActive(false);
		TestScene.Child(coupon, "Frame/Frame_moggle").SetActive(false);
		coupon.SetActive(true);
		Host.Frame();
		return ok;
	}

	/// <summary>The player taps the field and types on the keyboard it opened.</summary>
	static CUICouponInput Type(CUICouponGet ok, string code)
	{
		// parent.parent goes from OK through Box to Window/Input. A redeemed code hides that
		// window, so it is shown again before each attempt.
		ok.transform.parent.parent.gameObject.SetActive(true);
		CUICouponInput field = ok.transform.parent.parent.Find("Field").GetComponent<CUICouponInput>();
		field.check();
		// The keyboard that check() opened is held in a private field, so reflection reaches it.
		// The frame that follows lets the field take up the typed code.
		var keyboard = (TouchScreenKeyboard)typeof(CUICouponInput).GetField("keyboard", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(field);
		keyboard.text = code;
		Host.Frame();
		return field;
	}

	/// <summary>... then taps OK.</summary>
	static void Enter(CUICouponGet ok, string code)
	{
		Type(ok, code);
		ok.checkcoupon();
		Host.Frame();
	}

	static Transform Result(CUICouponGet ok, string name)
	{
		// The search starts from the coupon root, because the result window lies outside the input
		// window.
		return ok.transform.root.Find("Frame/Frame_moggle/Label/" + name);
	}

	[Fact]
	public void CompensationCouponForThePlayersAccountGivesItsRewardOnce()
	{
		CUICouponGet ok = CouponPopup();
		// This code is accepted only for a signed-in player, so sign-in comes before the first
		// Enter.
		CGooglePlayController.Instance.Init();
		int gold = CPlayerData.Instance.gold;

		Enter(ok, "BILDGOLD");

		Assert.Equal(gold + 100, CPlayerData.Instance.gold);
		Assert.False(ok.transform.parent.parent.gameObject.activeSelf);
		Assert.True(ok.transform.root.Find("Frame/Frame_moggle").gameObject.activeSelf);
		Assert.Equal(CTransLateSystemManager.Instance.getTransLation("popup_0040") + " X 100", Result(ok, "Reward1").GetComponent<Text>().text);
		Assert.Equal("", ok._text.text);
		Assert.Equal(gold + 100, (int)PetScene.Saved()["iGold"]);
		// The saved record holds only the code's first four letters.
		Assert.Equal(new[] { "BILD" }, (string[])PetScene.Saved()["usedcoupon"]);

		Enter(ok, "BILDGOLD");

		Assert.Equal(gold + 100, CPlayerData.Instance.gold);
		Assert.Equal(CTransLateSystemManager.Instance.getTransLation("coupon001"), Result(ok, "Text").GetComponent<Text>().text);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PromotionCodeOfTwelveLettersGivesItsDiamondsOnce()
	{
		CUICouponGet ok = CouponPopup();
		int dia = CPlayerData.Instance.dia;

		// This is entered twice without sign-in; the second Enter must bring no more diamonds and
		// must leave coupon001 showing.
		Enter(ok, "SORRYANDGIVE");
		Enter(ok, "SORRYANDGIVE");

		Assert.Equal(dia + 15, CPlayerData.Instance.dia);
		Assert.Equal(CTransLateSystemManager.Instance.getTransLation("popup_0041") + " X 15", Result(ok, "Reward1").GetComponent<Text>().text);
		Assert.Equal(CTransLateSystemManager.Instance.getTransLation("coupon001"), Result(ok, "Text").GetComponent<Text>().text);
		Assert.Equal(dia + 15, (int)PetScene.Saved()["iDia"]);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CodesAreRefusedWhenEmptyUnknownOrNotForTheSignedInPlayer()
	{
		CUICouponGet ok = CouponPopup();
		int gold = CPlayerData.Instance.gold;
		Text result = Result(ok, "Text").GetComponent<Text>();

		// clear() empties the shared text. The Enter with an empty code then neither hides the
		// input window nor opens the result.
		Type(ok, "TYPO").clear();
		Host.Frame();
		Assert.Equal("", ok._text.text);
		Enter(ok, "");
		Assert.True(ok.transform.parent.parent.gameObject.activeSelf);
		Assert.False(ok.transform.root.Find("Frame/Frame_moggle").gameObject.activeSelf);

		Enter(ok, "BILDGOLD");
		Assert.Equal(CTransLateSystemManager.Instance.getTransLation("coupon001"), result.text);

		// The label is reset before each attempt because coupon001 is already showing, so each
		// assertion sees only the text that attempt wrote.
		result.text = "";
		CGooglePlayController.Instance.Init();
		Enter(ok, "NOSUCHCD");
		Assert.Equal(CTransLateSystemManager.Instance.getTransLation("coupon001"), result.text);

		result.text = "";
		// An unknown twelve-letter code gets coupon002, where the eight-letter unknown one got
		// coupon001.
		Enter(ok, "NOSUCHCODE12");
		Assert.Equal(CTransLateSystemManager.Instance.getTransLation("coupon002"), result.text);

		Assert.Equal(gold, CPlayerData.Instance.gold);
		Assert.Empty(CPlayerData.Instance.usedcoupon);
		Assert.Empty(Host.Exceptions);
	}
}
