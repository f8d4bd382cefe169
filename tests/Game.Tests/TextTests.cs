/*
 * Builds language options, translated labels, comment texts and a notice bar under a UICamera
 * object, then runs frames through Host and reads the texts back. Choosing a language through
 * CUIChangeLangague rewrites the labels and the shared button text and saves the language in
 * VolatileData.dat. A key with no text in the chosen language falls back to English.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 4: texts in the chosen language, with English where the language has none.</summary>
public class TextTests
{
	/// <summary>The options' language list: one entry a language, named by its code, with its choice button.</summary>
	static GameObject Languages(GameObject ui)
	{
		GameObject onbutton = TestScene.Child(ui, "Option/Languages/OnButton");
		TestScene.Add<Text>(onbutton, "Text");
		TestScene.Add<Text>(ui, "Option/Languages/en").text = "English";
		TestScene.Add<Text>(ui, "Option/Languages/ko").text = "한국어";
		// Both choices share one OnButton, whose Text shows the chosen language's name.
		TestScene.Add<CUIChangeLangague>(ui, "Option/Languages/en/Choice").onbutton = onbutton.transform;
		TestScene.Add<CUIChangeLangague>(ui, "Option/Languages/ko/Choice").onbutton = onbutton.transform;
		return onbutton;
	}

	[Fact]
	public void ChoosingALanguageRewritesTheLabelsAndIsSaved()
	{
		Host.Reset();
		TestScene.Game();
		var ui = new GameObject("UICamera");
		// The UI stays inactive until every component is in place, so none starts with a field
		// still unset.
		ui.SetActive(false);
		Text name = TestScene.Add<Text>(ui, "HUD/WeaponName");
		TestScene.Add<CTranslationComponent>(ui, "HUD/WeaponName")._LabelMark = "sw_0001";
		Text onbutton = Languages(ui).transform.FindChild("Text").GetComponent<Text>();
		ui.SetActive(true);
		Host.Run(2);

		Assert.Equal("Iron Sword", name.text);
		Assert.Equal("English", onbutton.text);

		GameObject.Find("UICamera/Option/Languages/ko/Choice").GetComponent<CUIChangeLangague>().setLanague();
		Host.Run(2);

		Assert.Equal("철 검", name.text);
		Assert.Equal("한국어", onbutton.text);
		// ui_0099 has no Korean text and falls back to English; an unknown key gives an empty
		// string.
		Assert.Equal("English only", CTransLateSystemManager.Instance.getTransLation("ui_0099"));
		Assert.Equal("", CTransLateSystemManager.Instance.getTransLation("no_such_key"));
		var saved = JsonParser.jsonReader(File.ReadAllText(Path.Combine(TestScene.Save, "VolatileData.dat")));
		Assert.Equal("ko", saved["iso"].ToString());
		Assert.Equal("한국어", saved["langague"].ToString());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void LoadingShopAndHospitalCommentsPickALineOfTheLanguage()
	{
		Host.Reset();
		TestScene.Game();
		CTransLateSystemManager.Instance.laniso = "ko";
		Host.Frame();

		var ui = new GameObject("UICamera");
		ui.SetActive(false);
		string[] tables = { "TranslationLoading", "TranslationShop", "TranslationHospital" };
		var comments = new Text[3];
		// The loop index is both the comment type and the position of its table in tables.
		for (int type = 0; type < 3; type++)
		{
			comments[type] = TestScene.Add<Text>(ui, "Comment" + type);
			TestScene.Add<CUITranslationComment>(ui, "Comment" + type).type = type;
		}
		ui.SetActive(true);

		for (int type = 0; type < 3; type++)
		{
			var table = Resources.Load<TranslationTableFile>("Tables/" + tables[type]);
			// Any Korean line of the table passes, since the component may show any one of them.
			Assert.Contains(table.Table.Rows, r => r.langaue == "ko" && r.text == comments[type].text);
		}
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheNoticeBarShowsTheLanguagesNoticeAndHidesWhenAllHaveExpired()
	{
		Host.Reset();
		CGameSystemManager manager = TestScene.Game();
		CTransLateSystemManager.Instance.laniso = "ko";
		var ui = new GameObject("UICamera");
		Text notice = TestScene.Add<Text>(ui, "HUD/Notice");
		TestScene.Add<CUIScrollText>(ui, "HUD/Notice");
		Host.Run(3);

		Assert.Equal("게임에 오신 것을 환영합니다.", notice.text);
		Assert.True(notice.gameObject.activeSelf);

		// The CDN's notice table arrives with only a notice that has run out.
		File.WriteAllText(Path.Combine(TestScene.Save, "NoticeTable.xml"),
			"<NoticeTable><Row><date>2000/1/1</date><ko>지난 공지</ko><en>Old notice</en></Row></NoticeTable>");
		manager.getDataFromNoticeFile("NoticeTable.xml");
		Host.Run(2);

		Assert.False(notice.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}
}
