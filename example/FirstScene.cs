// The first scene's objects, as Unity would load them from the scene file: the game's own components,
// their table assets from Resources/Tables, and the intro's five animations. No game logic lives here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class FirstScene
{
	/// <summary>The town is the first scene (build index 0): the intro plays over it at launch, then reloads it.</summary>
	public const string Town = "Chapter0 Stage 1_0";

	/// <summary>Table assets set on a component in the editor: each ScriptableObject field gets Resources/Tables/&lt;asset&gt;.</summary>
	public static void SetTables(MonoBehaviour component, IDictionary<string, string> assetOfField = null)
	{
		foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (!typeof(ScriptableObject).IsAssignableFrom(f.FieldType)) continue;
			string asset = null;
			if (assetOfField == null || !assetOfField.TryGetValue(f.Name, out asset))
				asset = f.FieldType.GetCustomAttribute<CreateAssetMenuAttribute>()?.fileName;
			f.SetValue(component, Resources.Load("Tables/" + asset, f.FieldType));
		}
	}

	/// <summary>Every scene's camera, with the blind the debuffs darken the screen with.</summary>
	public static Camera MainCamera()
	{
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		var blind = new GameObject("Blind");
		blind.AddComponent<SpriteRenderer>();
		blind.transform.parent = camera.transform;
		blind.SetActive(false);
		return camera.AddComponent<Camera>();
	}

	/// <summary>Loads the first scene as the player does at launch; cdnUrl ends with '/'.</summary>
	public static CIntroController Build(string cdnUrl)
	{
		Host.Scenes.Clear();
		Host.RegisterScene(Town, () => Objects(cdnUrl));
		Application.loadedLevel = 0;
		Application.loadedLevelName = Town;
		return Objects(cdnUrl);
	}

	/// <summary>The scene's objects. Loaded again, the managers kept from the first load stay and the new ones remove themselves.</summary>
	static CIntroController Objects(string cdnUrl)
	{
		MainCamera();

		var uiCamera = new GameObject("UICamera");
		new GameObject("HUD").transform.parent = uiCamera.transform;
		var loading = new GameObject("NextSeneLoading");
		loading.transform.parent = uiCamera.transform;
		loading.SetActive(false);

		// The intro plays first: its Start runs before the managers' (the scene's isviewintro is off until the intro has run).
		var intro = new GameObject("Intro");
		var title = new GameObject("Title");
		title.SetActive(false);
		var introController = intro.AddComponent<CIntroController>();
		introController.objects.Add(title);
		for (int i = 0; i < 5; i++)
		{
			var page = new GameObject("Intro" + i);
			page.transform.parent = intro.transform;
			var animation = page.AddComponent<Animation>();
			animation.AddClip(new AnimationClip { name = "IntroAnimation", length = 1f }, "IntroAnimation");
			page.SetActive(i == 0);
			introController._animation.Add(animation);
		}

		new GameObject("AndroidManager").AddComponent<AndroidManager>();
		new GameObject("PlayerData").AddComponent<CPlayerData>();
		new GameObject("PrefabManager").AddComponent<CPrefabManager>();
		var translation = new GameObject("TransLateSystemManager").AddComponent<CTransLateSystemManager>();
		SetTables(translation, new Dictionary<string, string> {
			{ "TranslationFile", "TranslationTable" }, { "LoadingFile", "TranslationLoading" },
			{ "Shop", "TranslationShop" }, { "Hospital", "TranslationHospital" } });
		new GameObject("GooglePlayController").AddComponent<CGooglePlayController>();

		var system = new GameObject("GameSystemManager");
		system.SetActive(false);
		// The loader's Start runs first: the manager's Start reads the settings it loads.
		var cdn = system.AddComponent<CUILoadingFromCDN>();
		cdn.url = new[] { cdnUrl };
		SetTables(cdn);
		var manager = system.AddComponent<CGameSystemManager>();
		manager.isviewintro = false;
		SetTables(manager, new Dictionary<string, string> { { "PetGachaFile", "PetGachaTable" } });
		manager.googleAnalytics = system.AddComponent<GoogleAnalyticsV4>();
		system.SetActive(true);

		// The options' language list: the player picks English on the first launch.
		var languages = new GameObject("Languages");
		languages.SetActive(false);
		var english = new GameObject("en").AddComponent<Text>();
		english.text = "English";
		english.transform.SetParent(languages.transform);
		var onButton = new GameObject("OnButton");
		onButton.transform.SetParent(languages.transform);
		new GameObject("Text").AddComponent<Text>().transform.SetParent(onButton.transform);
		var choice = new GameObject("Choice");
		choice.transform.SetParent(english.transform);
		choice.AddComponent<CUIChangeLangague>().onbutton = onButton.transform;
		languages.SetActive(true);
		return introController;
	}

	/// <summary>Runs frames, tapping the screen, until the intro has loaded the town, then the town's first second; true when it loaded.
	/// realTime paces the frames at 30 a second, as the player does.</summary>
	public static bool Play(int maxFrames = 3000, bool realTime = false)
	{
		int town = 0;
		Func<bool> loaded = () => CPlayerData.Instance.nextlevelprogress != null && CPlayerData.Instance.nextlevelprogress.isDone;
		for (int frame = 0; frame < maxFrames && town < 30; frame++)
		{
			if (loaded()) town++;
			// On the first launch the player picks a language in the options' list.
			if (frame == 10 && CTransLateSystemManager.Instance.laniso.Length == 0)
				GameObject.Find("Languages/en/Choice").GetComponent<CUIChangeLangague>().setLanague();
			if (frame % 15 == 0) Input.PressMouse(0, new Vector3(640, 360, 0));
			if (frame % 15 == 1) Input.ReleaseMouse(0);
			Host.Frame(1f / 30f);
			// A player runs its frames in real time: what it waits for (a download) goes on meanwhile.
			if (realTime) System.Threading.Thread.Sleep(33);
		}
		return loaded() && Application.loadedLevelName == Town;
	}

	/// <summary>The file:// URL of the CDN's stand-in files in stubs/cdn, from a folder inside the repository.</summary>
	public static string LocalCdn(string from)
	{
		string dir = from;
		while (dir != null && !Directory.Exists(Path.Combine(dir, "stubs", "cdn"))) dir = Path.GetDirectoryName(dir);
		return new Uri(Path.Combine(dir ?? from, "stubs", "cdn")).AbsoluteUri + "/";
	}
}
