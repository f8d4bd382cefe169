/*
 * Exercises popup and UI helper components outside a full stage. Each test starts from Host.Reset
 * and TestScene.Game, then builds only the GameObjects a component finds by name, and steps frames
 * through Host. Scenes are registered with Host.RegisterScene and switched with
 * Application.LoadLevel, and Host records the URLs opened and the quit requests. Playerdata.dat
 * under TestScene.Save is deleted or read to show when data gets written. Host.Run(40) serves as
 * the wait for a closing animation to finish before a popup is checked as hidden.
 */
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTests
{
	/// <summary>The UI camera every scene holds: its sounds, the (hidden) popup layer with the public popup and the options.</summary>
	static GameObject UI()
	{
		// The object must be named UICamera because popups are found by the path UICamera/PopUpUI.
		// OptionPopup starts hidden.
		var ui = new GameObject("UICamera");
		TestScene.PublicPopup(ui);
		TestScene.Child(ui, "PopUpUI/OptionPopup").SetActive(false);
		return ui;
	}

	static void Escape()
	{
		// Escape is held for one frame and released for another, so a component reading the key
		// sees a single press.
		Input.PressKey(KeyCode.Escape);
		Host.Frame(1f / 30);
		Input.ReleaseKey(KeyCode.Escape);
		Host.Frame(1f / 30);
	}

	static GameObject PublicPopup()
	{
		return GameObject.Find("UICamera/PopUpUI/Public_Popup");
	}

	[Fact]
	public void EscapeAsksBeforeLeavingTheTrainingRoomAndBeforeQuittingTheGame()
	{
		Host.Reset();
		TestScene.Game();
		TestScene.Starter();
		// The town is the first scene: its public popup takes itself as the instance and hides with its layer.
		Host.RegisterScene(FirstScene.Town, () => { FirstScene.MainCamera(); UI(); });
		// In the training room the whole popup layer starts hidden. Escape must bring it back for
		// the question to be visible in the hierarchy.
		Host.RegisterScene("TrainingRoom", () =>
		{
			FirstScene.MainCamera();
			new GameObject("Player");
			GameObject ui = UI();
			ui.transform.FindChild("PopUpUI").gameObject.SetActive(false);
		});
		Host.Frame(1f / 30);
		Application.LoadLevel("TrainingRoom");
		Host.Frame(1f / 30);
		// timeScale is raised to 2 so the return to town can be seen setting it back to 1.
		Time.timeScale = 2;

		Escape();
		Assert.True(PublicPopup().activeInHierarchy);
		// The question is compared with the translation of popup_0001 through
		// CTransLateSystemManager, not with a literal.
		Assert.Equal(CTransLateSystemManager.Instance.getTransLation("popup_0001"), PublicPopup().transform.FindChild("Label/Text").GetComponent<Text>().text);
		// Cancel plays the popup out and hides it within 40 frames, and the level does not change.
		PublicPopup().GetComponent<CPublicPopup>().cancel();
		Host.Run(40);
		Assert.False(PublicPopup().activeSelf);
		Assert.Equal("TrainingRoom", Application.loadedLevelName);

		Escape();
		// The save file is deleted first, so its reappearance shows that accepting writes the
		// player data while returning to town.
		File.Delete(Path.Combine(TestScene.Save, "Playerdata.dat"));
		PublicPopup().GetComponent<CPublicPopup>().accept();
		Assert.Equal(FirstScene.Town, Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(File.Exists(Path.Combine(TestScene.Save, "Playerdata.dat")));

		// In town the popup is hidden again, and escape there asks a different question, etc_0003.
		Host.Frame(1f / 30);
		Assert.False(PublicPopup().activeInHierarchy);
		Escape();
		Assert.True(PublicPopup().activeInHierarchy);
		Assert.Equal(CTransLateSystemManager.Instance.getTransLation("etc_0003"), PublicPopup().transform.FindChild("Label/Text").GetComponent<Text>().text);
		// No leaves the question unarmed: a buy asked next is made on Yes, and the game goes on
		CPublicPopup popup = PublicPopup().GetComponent<CPublicPopup>();
		popup.cancel();
		Host.Run(40);
		// The save is deleted again so that its reappearance proves writePlayerData ran on Yes.
		File.Delete(Path.Combine(TestScene.Save, "Playerdata.dat"));
		popup.setText(CGameSystemManager.Instance, "writePlayerData", "sw_0001", "300", "buy");
		popup.accept();
		Assert.False(Host.QuitRequested);
		Assert.True(File.Exists(Path.Combine(TestScene.Save, "Playerdata.dat")));
		Host.Run(40);
		// Only a fresh escape followed by Yes requests the quit.
		Escape();
		popup.accept();
		Assert.True(Host.QuitRequested);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>A popup in the popup layer with its close button (CCloseAnimation and its sound).</summary>
	static CCloseAnimation Closable(GameObject ui, string popup)
	{
		// The close button sits at Button_Close/Button with the popup itself as its _target. Its
		// Sound child holds the AudioSource that close plays.
		GameObject target = TestScene.Child(ui, "PopUpUI/" + popup);
		target.AddComponent<Animation>();
		var close = TestScene.Add<CCloseAnimation>(target, "Button_Close/Button");
		close._target = target;
		TestScene.Add<AudioSource>(close.gameObject, "Sound");
		return close;
	}

	[Fact]
	public void ClosingAPopupPlaysItsOutThenHidesItAndTheGameGoesOnUnlessAnotherPopupHoldsIt()
	{
		Host.Reset();
		TestScene.Game();
		Host.Frame(1f / 30);
		// A scene named as a stage is registered and loaded, so the close runs inside a stage.
		Host.RegisterScene("Chapter1 Stage 1_0", () =>
		{
			FirstScene.MainCamera();
			var ui = new GameObject("UICamera");
			Closable(ui, "OptionPopup");
			TestScene.Child(ui, "PopUpUI/Shop").SetActive(false);
			TestScene.Child(ui, "PopUpUI/Info").SetActive(false);
			TestScene.Child(ui, "PopUpUI/Charge/Back").SetActive(false);
		});
		Application.LoadLevel("Chapter1 Stage 1_0");
		Host.Frame(1f / 30);
		Transform layer = GameObject.Find("UICamera/PopUpUI").transform;
		// The pause is set by hand, as an open popup would hold it.
		CPlayerData.Instance.ispause = true;

		var close = layer.FindChild("OptionPopup/Button_Close/Button").GetComponent<CCloseAnimation>();
		// close starts the Out animation and the sound at once. After 40 frames the popup is
		// hidden, the layer stays shown and the pause is lifted.
		close.close();
		Assert.True(layer.FindChild("OptionPopup").GetComponent<Animation>().IsPlaying("Out"));
		Assert.True(close.transform.FindChild("Sound").GetComponent<AudioSource>().isPlaying);
		Host.Run(40);
		Assert.False(layer.FindChild("OptionPopup").gameObject.activeSelf);
		Assert.True(layer.gameObject.activeSelf);
		Assert.False(CPlayerData.Instance.ispause);

		// The options opened over the shop: closing them keeps the game paused for the shop.
		layer.FindChild("OptionPopup").gameObject.SetActive(true);
		layer.FindChild("Shop").gameObject.SetActive(true);
		CPlayerData.Instance.ispause = true;
		close.close();
		Host.Run(40);
		Assert.False(layer.FindChild("OptionPopup").gameObject.activeSelf);
		Assert.True(CPlayerData.Instance.ispause);

		// A closed popup's button does nothing.
		close.close();
		Assert.False(layer.FindChild("OptionPopup").GetComponent<Animation>().isPlaying);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ClosingATownPopupHidesThePopupLayerUnlessTheShopIsOpen()
	{
		Host.Reset();
		TestScene.Game();
		var ui = new GameObject("UICamera");
		var close = Closable(ui, "OptionPopup");
		// The other popups are created hidden, so only the ones this test turns on count as open.
		foreach (string other in new[] { "Shop", "Info", "Map", "Dragon" }) TestScene.Child(ui, "PopUpUI/" + other).SetActive(false);
		Host.Frame(1f / 30);
		Transform layer = ui.transform.FindChild("PopUpUI");

		// With the shop open, closing the options leaves the popup layer shown. With the shop
		// closed, the layer itself is hidden.
		layer.FindChild("Shop").gameObject.SetActive(true);
		close.close();
		Host.Run(40);
		Assert.False(layer.FindChild("OptionPopup").gameObject.activeSelf);
		Assert.True(layer.gameObject.activeSelf);

		layer.FindChild("Shop").gameObject.SetActive(false);
		layer.FindChild("OptionPopup").gameObject.SetActive(true);
		close.close();
		Host.Run(40);
		Assert.False(layer.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	static GameObject AnimatedPopup(string name)
	{
		// Empty clips named Start and Out give the popup components the clips they play by those
		// names.
		var popup = new GameObject(name);
		var animation = popup.AddComponent<Animation>();
		animation.AddClip(new AnimationClip { name = "Start" }, "Start");
		animation.AddClip(new AnimationClip { name = "Out" }, "Out");
		return popup;
	}

	[Fact]
	public void ReviewPopupOpensTheStoreAndIsNotAskedAgainButCancelOnlyCloses()
	{
		Host.Reset();
		TestScene.Game();
		CPrefabManager.Instance.default_weapone = new GameObject("sw_9999");
		var review = AnimatedPopup("Url_Popup").AddComponent<CUIReviewPopup>();
		var later = AnimatedPopup("Url_Popup2").AddComponent<CUIReviewPopup>();
		Host.Frame(1f / 30);

		// cancel only closes: no URL is opened and isreview stays false.
		later.cancel();
		Host.Run(40);
		Assert.False(later.gameObject.activeSelf);
		Assert.Empty(Host.OpenedUrls);
		Assert.False(CGameSystemManager.Instance.isreview);

		// accept opens the store page, sets isreview and writes review:true to the save at once,
		// then closes the popup.
		review.accept();
		Assert.Equal(new[] { "market://details?id=com.ixdelia.elitehero01" }, Host.OpenedUrls);
		Assert.True(CGameSystemManager.Instance.isreview);
		Assert.Contains("\"review\":true", File.ReadAllText(Path.Combine(TestScene.Save, "Playerdata.dat")));
		Host.Run(40);
		Assert.False(review.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void LinkPopupOpensItsPageOrOnlyCloses()
	{
		Host.Reset();
		TestScene.Game();
		var link = AnimatedPopup("Notice_Link").AddComponent<CUIOpenUrl>();
		link.url = "https://example.invalid/notice";
		var other = AnimatedPopup("Notice_Link2").AddComponent<CUIOpenUrl>();
		Host.Frame(1f / 30);

		// openurl opens the popup's own url and closes it. cancel on the other popup opens
		// nothing, so exactly one URL is recorded.
		link.openurl();
		other.cancel();
		Assert.Equal(new[] { "https://example.invalid/notice" }, Host.OpenedUrls);
		Host.Run(40);
		Assert.False(link.gameObject.activeSelf);
		Assert.False(other.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void OptionButtonsToggleFoldAndHideTheShareOfferOnceShared()
	{
		Host.Reset();
		TestScene.Game();
		var sound = new GameObject("Sound");
		TestScene.Child(sound, "On");
		TestScene.Child(sound, "Off").SetActive(false);
		var toggle = TestScene.Add<CUIButtonToggle>(sound, "Button");
		var window = new GameObject("Notice").AddComponent<CFoldWindow>();
		window.fold = TestScene.Child(window.gameObject, "Fold");
		window.unfold = TestScene.Child(window.gameObject, "Unfold");
		var share = new GameObject("ShareDia").AddComponent<CUIHide>();
		Host.Run(2);

		// Each toggle swaps which of the On and Off children is active, so two toggles return to
		// the start.
		toggle.toggle();
		Assert.False(sound.transform.FindChild("On").gameObject.activeSelf);
		Assert.True(sound.transform.FindChild("Off").gameObject.activeSelf);
		toggle.toggle();
		Assert.True(sound.transform.FindChild("On").gameObject.activeSelf);
		Assert.False(sound.transform.FindChild("Off").gameObject.activeSelf);

		// fold_window and unfold_window each show one of the two children and hide the other.
		window.fold_window();
		Assert.True(window.fold.activeSelf);
		Assert.False(window.unfold.activeSelf);
		window.unfold_window();
		Assert.False(window.fold.activeSelf);
		Assert.True(window.unfold.activeSelf);

		Assert.True(share.gameObject.activeSelf);
		// Setting share to the current time in ticks makes CUIHide hide the share offer on the
		// next frame.
		CPlayerData.Instance.share = System.DateTime.Now.Ticks;
		Host.Frame(1f / 30);
		Assert.False(share.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PauseHoldsABodyStillAndGivesItsSpeedBack()
	{
		Host.Reset();
		TestScene.Game();
		var body = new GameObject("Bat");
		var rigidbody = body.AddComponent<Rigidbody>();
		rigidbody.useGravity = false;
		body.AddComponent<CPause>();
		rigidbody.velocity = new Vector3(3, 0, 0);
		// The body first moves at 3 units per second in x for three frames.
		Host.Run(3);

		// Once ispause is set, the velocity is zeroed and the position held over five frames.
		// Clearing it gives back the stored velocity (3, 0, 0).
		CPlayerData.Instance.ispause = true;
		Host.Frame(1f / 30);
		Vector3 held = body.transform.position;
		Host.Run(5);
		Assert.Equal(Vector3.zero, rigidbody.velocity);
		Assert.Equal(held, body.transform.position);

		CPlayerData.Instance.ispause = false;
		Host.Frame(1f / 30);
		Assert.Equal(new Vector3(3, 0, 0), rigidbody.velocity);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ToastShowsItsMessageUntilItsAnimationEnds()
	{
		Host.Reset();
		TestScene.Game();
		Host.Frame(1f / 30);
		var toast = new GameObject("Toast");
		// The toast is wired up while inactive, with its tost clip and text, and is activated
		// before setToastMessage.
		toast.SetActive(false);
		toast.AddComponent<Animation>().AddClip(new AnimationClip { name = "tost" }, "tost");
		var reset = toast.AddComponent<CUIToastMessageReset>();
		reset._text = TestScene.Add<Text>(toast, "Text");
		reset._textmessage = "";
		toast.SetActive(true);
		// The key popup_0040 is translated into the shown text, which the test expects to read
		// Gold.
		reset.setToastMessage("popup_0040");
		Host.Run(10);
		Assert.True(toast.activeSelf);
		Assert.Equal("Gold", reset._text.text);

		// Once the tost animation has run out, the toast deactivates and its text is reset to
		// empty.
		Host.Run(30);
		Assert.False(toast.activeSelf);
		Assert.Equal("", reset._text.text);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TextIsTypedOutALetterAFrame()
	{
		Host.Reset();
		TestScene.Game();
		var text = new GameObject("Story").AddComponent<Text>();
		text.text = "Hero";
		text.gameObject.AddComponent<CUITextAnimation>();

		// The first frame clears the text, and each later frame adds one letter: H on the second,
		// Her after two more, then Hero, where it stays.
		Host.Frame(1f / 30);
		Assert.Equal("", text.text);
		Host.Frame(1f / 30);
		Assert.Equal("H", text.text);
		Host.Run(2);
		Assert.Equal("Her", text.text);
		Host.Run(5);
		Assert.Equal("Hero", text.text);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BuffTimerDrainsWithTheClockHoldsWhilePausedAndHidesWhenItEnds()
	{
		Host.Reset();
		TestScene.Game();
		var buff = new GameObject("Buff");
		// The buff starts inactive, as it does on the HUD. The timer sits on its Shadow child with
		// a full Image.
		buff.SetActive(false);
		TestScene.Add<Image>(buff, "Image");
		var timer = TestScene.Add<CUITimerFillAmount>(buff, "Shadow");
		timer.gameObject.AddComponent<Image>().fillAmount = 1;
		Host.Frame(1f / 30);

		// A skill's buff: the player sets the timer and shows it.
		var icon = new Sprite();
		// settime takes the duration in seconds and the icon, which goes to the sibling Image
		// child. The buff is shown after that.
		timer.settime(1f, icon);
		buff.SetActive(true);
		Assert.Same(icon, buff.transform.FindChild("Image").GetComponent<Image>().sprite);
		Host.Frame(1f / 30);
		// The fill drains with real time, so the test sleeps. About 0.2 s into a 1 s buff, the
		// fill is between 0.05 and 0.95.
		Thread.Sleep(200);
		Host.Frame(1f / 30);
		float fill = timer.GetComponent<Image>().fillAmount;
		Assert.InRange(fill, 0.05f, 0.95f);

		// While ispause is set the fill does not move, though real time passes. After the pause
		// ends and another second passes, the buff hides.
		CPlayerData.Instance.ispause = true;
		Thread.Sleep(50);
		Host.Frame(1f / 30);
		Assert.Equal(fill, timer.GetComponent<Image>().fillAmount);
		CPlayerData.Instance.ispause = false;

		Thread.Sleep(1000);
		Host.Run(2);
		Assert.False(buff.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>The weapon's info popup: the item panel (CUIPopupdatasetting) with its labels, skills and strength stars.</summary>
	static CUIPopupdatasetting ItemPopup(GameObject ui, string name)
	{
		// The panel sits at PopUpUI/name/name/Item. The inner popup object is hidden at the end,
		// so showing it is left to CButtonInfoPopup.
		GameObject item = TestScene.Child(ui, "PopUpUI/" + name + "/" + name + "/Item");
		var setting = item.AddComponent<CUIPopupdatasetting>();
		setting.label = TestScene.Child(item, "Labels").transform;
		foreach (string label in new[] { "Name", "Grade", "SkillName", "SkillText", "SkillName2", "SkillText2", "AddAtk", "DisplayAtk" })
			TestScene.Add<Text>(item, "Labels/" + label);
		setting._icon = TestScene.Add<Image>(item, "Item_Icon").transform;
		setting._strength = TestScene.Child(item, "Strength").transform;
		// Ten star images numbered 1 to 10. The tests expect as many to be shown as the weapon's
		// maxStrength.
		for (int i = 1; i <= 10; i++) TestScene.Add<Image>(item, "Strength/" + i);
		setting._add = TestScene.Child(item, "add").transform;
		for (int i = 1; i < 4; i++) TestScene.Child(item, "add/Level/" + i);
		// Named on and off sprites let Stars tell lit stars from unlit ones.
		setting._onStrength = new Sprite { name = "on" };
		setting._offStrength = new Sprite { name = "off" };
		TestScene.Add<Image>(item, "Skill_Icon");
		TestScene.Add<Image>(item, "Skill_Icon2");
		TestScene.Child(item, "01_EquioButton");
		TestScene.Add<Text>(item, "InitStrength/DisplayPrice");
		TestScene.Child(ui, "PopUpUI/" + name + "/" + name).SetActive(false);
		return setting;
	}

	static GameObject Weapon(string name, int grade, int maxStrength)
	{
		var weapon = new GameObject(name);
		// Created inactive. The empty skillbullet array means the weapon has no skill, so its
		// skill icon stays hidden.
		weapon.SetActive(false);
		var data = weapon.AddComponent<CPrebfSettingData>();
		data.index = name;
		data.grade = grade;
		data.maxStrength = maxStrength;
		data._icon = new Sprite { name = name };
		TestScene.Add<CCheckWeapontoMob>(weapon, "WeaponArea").skillbullet = new GameObject[0];
		return weapon;
	}

	static string Stars(CUIPopupdatasetting item)
	{
		// Lists the active stars in order, * for the on sprite and o for any other. Hidden stars
		// are skipped, so the length counts the stars shown.
		string stars = "";
		for (int i = 1; i <= 10; i++)
		{
			Transform star = item._strength.FindChild(i.ToString());
			if (star.gameObject.activeSelf) stars += star.GetComponent<Image>().sprite == item._onStrength ? "*" : "o";
		}
		return stars;
	}

	[Fact]
	public void WeaponInfoPopupShowsTheWeaponsNameGradeAttackAndStrength()
	{
		Host.Reset();
		TestScene.Game();
		// The default weapon is also in the weapon list. sw_0003 is owned through a UserWeapon
		// entry, and sw_0002 is not.
		CPrefabManager.Instance.default_weapone = Weapon("sw_9999", 1, 3);
		CPrefabManager.Instance.weapone.Add(CPrefabManager.Instance.default_weapone);
		CPrefabManager.Instance.weapone.Add(Weapon("sw_0003", 3, 5));
		CPrefabManager.Instance.weapone.Add(Weapon("sw_0002", 2, 4));
		CPrefabManager.Instance.userweapons.Add(new UserWeapon("Knight Sword", "sw_0003", 4000, 5, 2, 61, 1));
		var ui = new GameObject("UICamera");
		CUIPopupdatasetting item = ItemPopup(ui, "Popup_Item_R");
		var info = TestScene.Add<CButtonInfoPopup>(ui, "HUD/Weapon_Frame/Info");
		info.callui = "Popup_Item_R";
		TestScene.Add<AudioSource>(ui, "HUD/Weapon_Frame/Info/Sound");
		Host.Frame(1f / 30);

		// popuponWeapon opens the owned sword: Knight Sword from the user entry and grade 3 shown
		// as X 3. It also shows five stars for maxStrength 5, two of them lit, and no skill icon
		// because its skill list is empty.
		info.popuponWeapon("sw_0003");
		Assert.True(item.gameObject.activeInHierarchy);
		Assert.Equal("Knight Sword", item.label.FindChild("Name").GetComponent<Text>().text);
		Assert.Equal("X 3", item.label.FindChild("Grade").GetComponent<Text>().text);
		Assert.Equal("ATK + 61", item.label.FindChild("DisplayAtk").GetComponent<Text>().text);
		Assert.Equal("**ooo", Stars(item));
		Assert.Equal("sw_0003", item._icon.GetComponent<Image>().sprite.name);
		Assert.False(item.transform.FindChild("Skill_Icon").gameObject.activeSelf);
		Assert.True(item.transform.FindChild("InitStrength").gameObject.activeSelf);
		Assert.Equal("3", item.transform.FindChild("InitStrength/DisplayPrice").GetComponent<Text>().text);

		// The shop shows a weapon not owned: its name and its empty stars.
		info.popuponShop("sw_0002");
		Assert.Equal("Steel Sword", item.label.FindChild("Name").GetComponent<Text>().text);
		Assert.Equal("X 2", item.label.FindChild("Grade").GetComponent<Text>().text);
		Assert.Equal("ATK + 35", item.label.FindChild("DisplayAtk").GetComponent<Text>().text);
		// Four stars are shown for maxStrength 4.
		Assert.Equal(4, Stars(item).Length);
		Assert.Empty(Host.Exceptions);
	}
}
