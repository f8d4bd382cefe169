using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

/// <summary>The objects every scene of the game holds (what the first scene leaves behind), built for a test.</summary>
public static class TestScene
{
	/// <summary>A fresh player with the game's managers and their tables; save files go to a new temporary folder.</summary>
	public static string Save;

	/// <summary>
	/// Each call starts from an empty host and a new save folder, so one test never sees another's
	/// objects or files. Save then names that folder.
	/// </summary>
	public static CGameSystemManager Game()
	{
		Host.Reset();
		// The "N" format writes the GUID as 32 hex digits with no dashes, so every call gets a
		// folder name of its own.
		Save = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Save);
		Host.SetDataPath(Path.Combine(Save, "Data"));
		Host.Scenes.Add(FirstScene.Town);
		FirstScene.MainCamera();

		var translation = new GameObject("TransLateSystemManager").AddComponent<CTransLateSystemManager>();
		FirstScene.SetTables(translation, new Dictionary<string, string> {
			{ "TranslationFile", "TranslationTable" }, { "LoadingFile", "TranslationLoading" },
			{ "Shop", "TranslationShop" }, { "Hospital", "TranslationHospital" } });
		translation.laniso = "en";

		var system = new GameObject("GameSystemManager");
		// While the object is inactive, the added components do not wake. They wake only when it
		// is made active below, after vd, the tables and googleAnalytics are in place.
		system.SetActive(false);
		var cdn = system.AddComponent<CUILoadingFromCDN>();
		// Disabled so its own updates never run. It only carries vd for the manager.
		cdn.enabled = false;
		cdn.vd = new VolatileData("0", "0", "0", "0", true, true);
		var manager = system.AddComponent<CGameSystemManager>();
		FirstScene.SetTables(manager, new Dictionary<string, string> { { "PetGachaFile", "PetGachaTable" } });
		manager.googleAnalytics = system.AddComponent<GoogleAnalyticsV4>();
		system.SetActive(true);

		new GameObject("PlayerData").AddComponent<CPlayerData>();
		new GameObject("PrefabManager").AddComponent<CPrefabManager>();
		return manager;
	}

	/// <summary>Finds or makes the child at a path "A/B/C" below root, as the scene file would hold it.</summary>
	public static GameObject Child(GameObject root, string path)
	{
		// Each part of the path is looked up one level down, and existing children are reused.
		// Calling twice with the same path gives the same object.
		Transform t = root.transform;
		foreach (string name in path.Split('/'))
		{
			Transform next = t.Find(name);
			if (next == null)
			{
				next = new GameObject(name).transform;
				// Because worldPositionStays is false, a made child sits at its parent's place
				// with a zero local position.
				next.SetParent(t, false);
			}
			t = next;
		}
		return t.gameObject;
	}

	/// <summary>Adds T to the child at the path (made if missing).</summary>
	public static T Add<T>(GameObject root, string path) where T : Component
	{
		GameObject go = Child(root, path);
		// An existing T is kept, so a second call does not add a second component.
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>The UI camera's public popup (CPublicPopup) with its sounds, animation, label and buttons; label is its path.</summary>
	public static CPublicPopup PublicPopup(GameObject ui, string label = "Label", float length = 1f)
	{
		Add<AudioSource>(ui, "Sound/Accept");
		Add<AudioSource>(ui, "Sound/Cancel");
		GameObject popup = Child(ui, "PopUpUI/Public_Popup");
		// These components are added, not reused: call this once per ui, or the popup gets a
		// second Animation and a second CPublicPopup.
		var animation = popup.AddComponent<Animation>();
		// Both clips last length seconds, 1 by default.
		animation.AddClip(new AnimationClip { name = "Start", length = length }, "Start");
		animation.AddClip(new AnimationClip { name = "Out", length = length }, "Out");
		var publicPopup = popup.AddComponent<CPublicPopup>();
		// label is a path relative to the popup. Its Text sits one level further down, at label +
		// "/Text".
		publicPopup.label = Child(popup, label).transform;
		Add<UnityEngine.UI.Text>(popup, label + "/Text");
		foreach (string button in new[] { "OneButton", "TwoButton", "Frame/OneButton", "Frame/TwoButton" }) Child(popup, button);
		return publicPopup;
	}

	/// <summary>The town's weapon gacha screen ("gacha" under the UI camera, inactive: opening it draws a weapon) with
	/// its buttons, success effect and result popup.</summary>
	public static CUIWeaponGacha WeaponGacha(GameObject ui)
	{
		var screen = Child(ui, "gacha");
		// The screen is made inactive before CUIWeaponGacha is added, so a draw happens only when
		// a test activates it.
		screen.SetActive(false);
		var gacha = screen.AddComponent<CUIWeaponGacha>();
		gacha.okbutton = Child(screen, "OKButton");
		gacha.okbutton.SetActive(false);
		gacha.strengthbutton = Child(screen, "StrengthButton");
		gacha.strengthbutton.SetActive(false);
		gacha.strengthbutton.AddComponent<Animation>();
		Add<AudioSource>(gacha.strengthbutton, "Sound");
		var strength = gacha.strengthbutton.AddComponent<CUISellAnimation>();
		strength._target = gacha.strengthbutton;
		strength._target2 = gacha;
		strength.animationname = "Strength";
		gacha.success = Child(screen, "Success");
		gacha.success.SetActive(false);

		// The result popup starts hidden. Its Item is reached through the popup's path.
		Child(screen, "gachapopup_r").SetActive(false);
		var item = Add<CUIPopupdatasetting>(screen, "gachapopup_r/Item");
		item.label = Child(item.gameObject, "Labels").transform;
		foreach (string label in new[] { "Name", "Grade", "SkillName", "SkillName2", "DisplayAtk", "AddAtk" })
			Add<TextMesh>(item.gameObject, "Labels/" + label);
		foreach (string label in new[] { "Labels/SkillText", "Labels/SkillText2", "Skill_Icon", "Skill_Icon2" })
			Child(item.gameObject, label);
		item._icon = Add<SpriteRenderer>(item.gameObject, "Icon").transform;
		item._strength = Child(item.gameObject, "Strength").transform;
		// Strength marks are named 1 to 10 and level marks 1 to 3.
		for (int i = 1; i <= 10; i++)
			Add<SpriteRenderer>(item.gameObject, "Strength/" + i);
		item._add = Child(item.gameObject, "add").transform;
		for (int i = 1; i <= 3; i++)
			Child(item.gameObject, "add/Level/" + i);
		return gacha;
	}

	/// <summary>The starter weapon (sw_9999) and the bodies the prefab manager holds in the scene.</summary>
	public static void Starter()
	{
		var weapon = new GameObject("sw_9999");
		weapon.SetActive(false);
		// Kept across scene loads, since the prefab manager holds it as its default weapon.
		UnityEngine.Object.DontDestroyOnLoad(weapon);
		weapon.AddComponent<CPrebfSettingData>().price = "0";
		Add<CCheckWeapontoMob>(weapon, "WeaponArea");
		CPrefabManager.Instance.default_weapone = weapon;
		CPrefabManager.Instance.bodybaseidx.AddRange(new[] { "body00", "body01", "body02", "body03" });
	}

	/// <summary>The game's save in the Google Play cloud, as the next load would read it.</summary>
	public static string Cloud()
	{
		// text stays null unless both callbacks have run before the method returns. Nothing here
		// waits for them.
		string text = null;
		PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution("SaveData", DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime, (SavedGameRequestStatus status, ISavedGameMetadata game) =>
				PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, (SavedGameRequestStatus s, byte[] data) => text = Encoding.UTF8.GetString(data)));
		return text;
	}
}
