/*
 * Checks the pet gacha screen and the draw table behind it. PetGacha builds the game, the pet
 * prefabs, a Google Play controller and an inactive PetGacha screen with its result popup;
 * activating the screen is what draws a pet. A pet the player lacks is added to userpets,
 * equipped, placed in the town and saved both locally and to the cloud. A pet the player already
 * has shows the strengthen button instead, and strength() raises that pet. The last test reads
 * getPetGachaItem's chance bands directly.
 */
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class GachaTests
{
	/// <summary>The town's pet gacha screen ("PetGacha" under the UI camera, opened by CUIController.pet1 once the
	/// diamonds are paid), drawing from the same pet prefabs as CPrefabManager.petlist, and the town's pet corner.</summary>
	static CUIPetGacha PetGacha()
	{
		TestScene.Game();
		PetScene.Pets();
		PlayGamesPlatform.Reset();
		new GameObject("GooglePlayController").AddComponent<CGooglePlayController>();

		var screen = new GameObject("PetGacha");
		// The screen is created inactive, so no pet is drawn until a test activates it.
		screen.SetActive(false);
		var gacha = screen.AddComponent<CUIPetGacha>();
		// The gacha draws from the same object as CPrefabManager.petlist, so the drawn clone's
		// name matches a petlist child and can be compared by reference.
		gacha.petbody = CPrefabManager.Instance.petlist;
		gacha.body = TestScene.Child(screen, "Body").transform;
		gacha.okbutton = TestScene.Child(screen, "OKButton");
		gacha.strengthbutton = TestScene.Child(screen, "StrengthButton");
		gacha.okbutton.SetActive(false);
		gacha.strengthbutton.SetActive(false);
		gacha.success = TestScene.Child(PetScene.Prefabs(), "Success");
		gacha.townpet = new GameObject("TownPet").AddComponent<CTownPetDirection>();

		GameObject item = TestScene.Child(screen, "gachapopup_r/Item");
		var popup = item.AddComponent<CUIPopupdatasetting>();
		popup.label = TestScene.Child(item, "Labels").transform;
		foreach (string name in new[] { "Name", "Grade", "SkillName", "SkillName2", "DisplayAtk", "DisplayHp", "AddAtk", "AddHP" })
			TestScene.Add<TextMesh>(item, "Labels/" + name);
		TestScene.Add<UnityEngine.UI.Text>(item, "Labels/SkillText");
		TestScene.Add<UnityEngine.UI.Text>(item, "Labels/SkillText2");
		popup._icon = TestScene.Add<SpriteRenderer>(item, "Icon").transform;
		TestScene.Add<SpriteRenderer>(item, "Skill_Icon");
		TestScene.Add<SpriteRenderer>(item, "Skill_Icon2");
		TestScene.Child(item, "OKButton").SetActive(false);
		TestScene.Child(screen, "gachapopup_r").SetActive(false);
		Host.Frame();
		return gacha;
	}

	static string Drawn(CUIPetGacha gacha)
	{
		// The shown pet is an instantiated clone, so stripping "(Clone)" gives back its pet index.
		return gacha.body.GetChild(0).name.Replace("(Clone)", "");
	}

	static string TextMesh(CUIPetGacha gacha, string path)
	{
		return gacha.transform.Find("gachapopup_r/Item/Labels/" + path).GetComponent<TextMesh>().text;
	}

	[Fact]
	public void PetGachaGivesANewPetToThePlayerAndTheTownAndSavesIt()
	{
		CUIPetGacha gacha = PetGacha();
		// Signing in first lets the draw's save also reach the cloud, which the test reads back at
		// the end.
		CGooglePlayController.Instance.Init();

		gacha.gameObject.SetActive(true);
		Host.Frame();

		string pet = Drawn(gacha);
		Assert.Contains(pet, new[] { "pet_0001", "pet_0002", "pet_0003" });
		UserPet got = Assert.Single(CPrefabManager.Instance.userpets);
		Assert.Equal(pet, got.itemindex);
		Assert.Equal(CTransLateSystemManager.Instance.getTransLation(pet), got.name);
		Assert.Equal(CGameSystemManager.Instance.getPetMaxStrength(pet), got.maxstrength);
		Assert.True(gacha.body.GetChild(0).GetComponent<Animation>().IsPlaying("fly"));
		Assert.True(gacha.okbutton.activeSelf);
		Assert.False(gacha.strengthbutton.activeSelf);
		Assert.Equal(pet, gacha.townpet.transform.GetChild(0).name);
		Assert.Same(CPrefabManager.Instance.petlist.transform.Find(pet).gameObject, CPrefabManager.Instance.default_pet);
		Dictionary<string, object> saved = PetScene.Saved();
		Assert.Equal(pet, ((Dictionary<string, object>[])saved["userpet"])[0]["itemindex"]);
		Assert.Equal(pet, saved["strEquipPet"]);
		// The cloud data stores Playerdata.dat as a JSON string inside JSON, so it is parsed
		// twice.
		Dictionary<string, object> cloud = JsonParser.jsonReader(JsonParser.jsonReader(TestScene.Cloud())["Playerdata.dat"].ToString());
		Assert.Equal(pet, ((Dictionary<string, object>[])cloud["userpet"])[0]["itemindex"]);

		// Closing removes the shown pet from the body and hides the screen.
		gacha.close();
		Host.Frame();
		Assert.Equal(0, gacha.body.childCount);
		Assert.False(gacha.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PetGachaOfAPetThePlayerHasOffersToStrengthenItInstead()
	{
		CUIPetGacha gacha = PetGacha();
		// All three pets in the table are owned, so whichever one is drawn is a duplicate.
		foreach (string index in new[] { "pet_0001", "pet_0002", "pet_0003" })
			CPrefabManager.Instance.userpets.Add(new UserPet(index, index, CGameSystemManager.Instance.getPetMaxStrength(index), 0));

		gacha.gameObject.SetActive(true);
		Host.Frame();

		string pet = Drawn(gacha);
		Assert.Equal(3, CPrefabManager.Instance.userpets.Count);
		Assert.True(gacha.strengthbutton.activeSelf);
		Assert.False(gacha.okbutton.activeSelf);
		Assert.Equal(0, gacha.townpet.transform.childCount);

		gacha.strength();
		UserPet owned = CPrefabManager.Instance.userpets.Find(p => p.itemindex == pet);
		int up = CGameSystemManager.Instance.getPetUpAtt(pet);
		Assert.Equal(1, owned.strength);
		Assert.Equal(up, CPlayerData.Instance.addatk);
		// The name shows "Lv 2" at strength 1, so the level shown is one more than the strength.
		Assert.Equal(CTransLateSystemManager.Instance.getTransLation(pet) + "Lv 2", TextMesh(gacha, "Name"));
		Assert.Equal("ATK + " + (CGameSystemManager.Instance.getPetAtt(pet) + up), TextMesh(gacha, "DisplayAtk"));
		Assert.Equal("<color=lime>( +" + up + " ) </color>", TextMesh(gacha, "AddAtk"));
		Assert.True(gacha.transform.Find("gachapopup_r/Item/OKButton").gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("Success(Clone)"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PetGachaPicksThePetWhoseChanceBandHoldsTheDraw()
	{
		CGameSystemManager game = TestScene.Game();

		// The bands are 0–59, 60–89 and 90–99, widths 60, 30 and 10; a draw of 100 falls in no
		// band and returns an empty string.
		Assert.Equal("pet_0001", game.getPetGachaItem(0));
		Assert.Equal("pet_0001", game.getPetGachaItem(59));
		Assert.Equal("pet_0002", game.getPetGachaItem(60));
		Assert.Equal("pet_0002", game.getPetGachaItem(89));
		Assert.Equal("pet_0003", game.getPetGachaItem(90));
		Assert.Equal("pet_0003", game.getPetGachaItem(99));
		Assert.Equal("", game.getPetGachaItem(100));
	}
}
