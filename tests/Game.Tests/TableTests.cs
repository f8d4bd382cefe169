/*
 * Checks the lookups CGameSystemManager answers from its tables after TestScene.Game builds a
 * fresh scene, keyed by an index or a scene name. The lookups cover weapons, bodies, stages,
 * quests, the shop, monsters, hero notes, pets, strengthening and gacha. The tests also check the
 * defaults a missing index gives, and that notice and compensation files in the save folder
 * replace the built-in tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TableTests
{
	[Fact]
	public void StageLabelShowsTheTranslatedStageNameOfTheLoadedLevel()
	{
		Host.Reset();
		CGameSystemManager game = TestScene.Game();
		Application.loadedLevel = 2;
		Application.loadedLevelName = "Chapter1 Stage 2_0";
		var label = new GameObject("StageName").AddComponent<Text>();
		// The label stays inactive while CGetDataFromTable is added and its prompt set, because
		// Unity defers Awake and OnEnable until activation, so the component starts with stagename
		// already in place.
		label.gameObject.SetActive(false);
		label.gameObject.AddComponent<CGetDataFromTable>().prompt = "stagename";
		label.gameObject.SetActive(true);

		Host.Frame(1f / 30);
		Assert.Equal("Forest 2", label.text);

		// Only the name changes while loadedLevel stays 2, and the label follows one frame later,
		// so the text comes from the scene name.
		Application.loadedLevelName = "Chapter1 Stage 1_0";
		Host.Frame(1f / 30);
		Assert.Equal("Forest 1", label.text);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void WeaponAndPlayerStatusComeFromTheirRows()
	{
		Host.Reset();
		CGameSystemManager game = TestScene.Game();

		Assert.Equal(1500, game.getWeaponPrice("sw_0002"));
		Assert.Equal(35, game.getWeaponAttack("sw_0002"));
		Assert.Equal(2, game.getWeaponGrade("sw_0002"));
		Assert.Equal(4, game.getWeaponStrength("sw_0002"));
		Assert.Equal(30, game.getWeaponDiaPrice("sw_0004"));
		Assert.Equal(0, game.getWeaponPrice("sw_0004"));

		Assert.Equal(170, game.getHitPoint("body01_02"));
		Assert.Equal(17, game.getAttack("body01_02"));
		Assert.Equal(8.5f, game.getJump("body01_02"));
		Assert.Equal(3.3f, game.getSpeed("body01_02"));
		Assert.Equal(800, game.getUpgradeCost("body01_02"));
		// This -1 comes from the body03_02 row, unlike the 0 that a missing index such as
		// body01_05 gives.
		Assert.Equal(-1, game.getUpgradeCost("body03_02"));
	}

	[Fact]
	public void StagesQuestsAndLeaderboardsKeyOnTheSceneName()
	{
		Host.Reset();
		CGameSystemManager game = TestScene.Game();

		Assert.Equal("stage_0103", game.getStageName("Chapter1 Stage 3"));
		Assert.Equal(2, game.getStageState("Chapter1 Stage 3"));
		Assert.Equal(500, game.getStageClearGold("Chapter1 Stage 3"));
		Assert.Equal(90, game.getTimeSheet("Chapter1 Stage 2", 2));
		Assert.Equal("LEADERBOARD_STAGE_0102", game.getLeaderBoardIndex("Chapter1 Stage 2"));
		Assert.Equal("ACHIEVEMENT_PRINCESS_P02", game.getPrincessLeadeBoardIdx("P02"));

		// The same quest reward reads as the string 700 and as the number 700; a missing stage
		// gives null for the string and 0 for the number.
		Assert.Equal("700", game.getReward("Chapter1 Stage 2"));
		Assert.Equal(700, game.getQuestCompleteGold("Chapter1 Stage 2"));
		Assert.Equal(1, game.getMonsterQuest("Chapter1 Stage 2", "item_0002"));
		Assert.Equal(0, game.getMonsterQuest("Chapter1 Stage 2", "item_0001"));
		Assert.Equal("Silver Ring", game.getItemName("item_0002"));

		// bgetMonsterQuest takes no stage and reads the loaded scene name, whose _0 suffix the
		// quest keys lack.
		Application.loadedLevelName = "Chapter1 Stage 2_0";
		Assert.True(game.bgetMonsterQuest("item_0002"));
		Assert.False(game.bgetMonsterQuest("item_0001"));
	}

	[Fact]
	public void ShopOffersTheRowsThePlayersProgressOpens()
	{
		Host.Reset();
		CGameSystemManager game = TestScene.Game();
		Application.loadedLevelName = FirstScene.Town;

		CPlayerData.Instance.clearchapter = 0;
		CPlayerData.Instance.clearstage = 0;
		// With nothing cleared the shop lists sw_0001 to sw_0003; raising clearstage to 2 moves
		// the three-row window to sw_0002 to sw_0004.
		Assert.Equal(new[] { "sw_0001", "sw_0002", "sw_0003" }, game.getShopIndex());

		CPlayerData.Instance.clearstage = 2;
		Assert.Equal(new[] { "sw_0002", "sw_0003", "sw_0004" }, game.getShopIndex());
	}

	[Fact]
	public void MonstersTrainingHeroNoteAndPetsComeFromTheirRows()
	{
		Host.Reset();
		CGameSystemManager game = TestScene.Game();

		Assert.Equal(new[] { 400, 25, 10, 40 }, game.getMobData("HeavyWorrior"));
		// Training set 1 has six slots; an empty name marks a slot with no monster, and its hit
		// points read 0.
		Assert.Equal(new[] { "Mob1", "Mob2", "", "Mob2", "Mob1", "" }, game.getMobTrainning(1));
		Assert.Equal(new[] { 75, 75, 0, 75, 75, 0 }, game.getMobTrainningHp(1));
		Assert.Equal(new[] { 9, 9, 9, 0, 0, 9 }, game.getMobTrainningAtk(2));
		Assert.Equal(new[] { 10, 0, 10, 0, 10, 0 }, game.getMobTrainningGold(0));

		Assert.Equal(2, game.getHeroNoteLength());
		// Hero note 1 lists three items padded with empty strings to seven slots.
		Assert.Equal(new[] { "item_0001", "item_0002", "item_0003", "", "", "", "" }, game.getHeroNoteIndexs(1));
		Assert.Equal(1, game.getHeroNoteRewardTye(2));
		Assert.Equal("sw_0003", game.getHeroNoteRewardValue(2));

		Assert.Equal(200, game.getPetHp("pet_0002"));
		Assert.Equal(10, game.getPetAtt("pet_0002"));
		Assert.Equal(2, game.getPetGrade("pet_0002"));
		Assert.Equal(4, game.getPetMaxStrength("pet_0002"));
		Assert.Equal(30, game.getPetUpHp("pet_0002"));
		Assert.Equal(2, game.getPetUpAtt("pet_0002"));
	}

	[Fact]
	public void StrengtheningAddsTheRowsShareOfTheAttackForTheLevelReached()
	{
		Host.Reset();
		CGameSystemManager game = TestScene.Game();

		// With attack 100 at level 0 the bonus spans 10 to 20; at level 5 the minimum is 0.
		Assert.Equal(10, game.getStrengthMinValue(100, 0));
		Assert.Equal(20, game.getStrengthMaxValue(100, 0));
		Assert.Equal(0, game.getStrengthMinValue(100, 5));

		var shop = new HashSet<int>();
		// Two hundred draws at level 1 give only the two ends, 10 and 20, never a value between
		// them.
		for (int i = 0; i < 200; i++) shop.Add(game.getGreatShopStrength(100, 1));
		Assert.Equal(new HashSet<int> { 10, 20 }, shop);
	}

	[Fact]
	public void GachaPicksTheRowWhoseShareOfTheChanceHoldsTheDraw()
	{
		Host.Reset();
		CGameSystemManager game = TestScene.Game();

		// The draw is a fraction of the total chance: the shares end at 0.5, 0.75 and 0.875, so
		// 0.4999 still falls in sw_0001 and 0.5 starts sw_0002.
		Assert.Equal("sw_0001", game.getGachaItem(0f));
		Assert.Equal("sw_0001", game.getGachaItem(0.4999f));
		Assert.Equal("sw_0002", game.getGachaItem(0.5f));
		Assert.Equal("sw_0003", game.getGachaItem(0.75f));
		Assert.Equal("sw_0004", game.getGachaItem(0.875f));
		Assert.Equal("sw_0004", game.getGachaItem(0.9999f));
		// A draw past the chances picks nothing (the range's upper end is outside the last share).
		Assert.Equal("", game.getGachaItem(1f));

		// Pet draws are whole numbers: 0 to 59 pick pet_0001, 60 to 89 pick pet_0002, and 90 to 99
		// pick pet_0003.
		Assert.Equal("pet_0001", game.getPetGachaItem(0));
		Assert.Equal("pet_0001", game.getPetGachaItem(59));
		Assert.Equal("pet_0002", game.getPetGachaItem(60));
		Assert.Equal("pet_0003", game.getPetGachaItem(90));
		Assert.Equal("pet_0003", game.getPetGachaItem(99));
	}

	[Fact]
	public void IndexNotInTheTableGivesZeroEmptyOrNull()
	{
		Host.Reset();
		CGameSystemManager game = TestScene.Game();

		Assert.Equal(0, game.getWeaponPrice("sw_none"));
		Assert.Equal(0, game.getWeaponAttack("sw_none"));
		Assert.Equal(0, game.getHitPoint("body09_01"));
		Assert.Equal(0f, game.getSpeed("body09_01"));
		Assert.Equal(0, game.getUpgradeCost("body01_05"));
		Assert.Equal("", game.getStageName("Chapter9 Stage 9"));
		Assert.Equal(0, game.getStageClearGold("Chapter9 Stage 9"));
		Assert.Equal("", game.getLeaderBoardIndex("Chapter9 Stage 9"));
		Assert.Null(game.getReward("Chapter9 Stage 9"));
		Assert.Equal(0, game.getQuestCompleteGold("Chapter9 Stage 9"));
		Assert.Equal(0, game.getPetHp("pet_none"));
		Assert.Null(game.getMobData("Mob(Clone)"));
		// A missing training set or hero note still returns a full-length array, of six or seven
		// nulls rather than empty strings.
		Assert.Equal(new string[6], game.getMobTrainning(7));
		Assert.Equal(new string[7], game.getHeroNoteIndexs(9));
	}

	[Fact]
	public void NoticeAndCompensationFilesReplaceTheirTables()
	{
		Host.Reset();
		CGameSystemManager game = TestScene.Game();
		// LocalCdn yields a URI; LocalPath turns it back into a folder, whose numbered files are
		// copied under the names the loaders read.
		string cdn = new Uri(FirstScene.LocalCdn(AppContext.BaseDirectory)).LocalPath;
		File.Copy(Path.Combine(cdn, "NoticeTable_1.xml"), Path.Combine(TestScene.Save, "NoticeTable.xml"));
		File.Copy(Path.Combine(cdn, "IndemnificationTableFile_1.xml"), Path.Combine(TestScene.Save, "IndemnificationTableFile.xml"));
		Assert.Equal("Welcome to the game.", game.NoticeTableFile.Table.Rows[0].en);
		Assert.Equal("BILDGOLD", game.IndemnificationTableFile.Table.Rows[0].coupon);

		game.getDataFromNoticeFile("NoticeTable.xml");
		game.getDataFromIndemnificationTableFile("IndemnificationTableFile.xml");

		Assert.Equal(2, game.NoticeTableFile.Table.Rows.Length);
		Assert.Equal("Notice from the CDN: double gold this week.", game.NoticeTableFile.Table.Rows[0].en);
		Assert.Equal("2000/1/1", game.NoticeTableFile.Table.Rows[1].date);
		Assert.Equal("", game.NoticeTableFile.Table.Rows[1].ja);
		Assert.Equal(4, game.IndemnificationTableFile.Table.Rows.Length);
		IndemnificationContent sword = game.IndemnificationTableFile.Table.Rows[3];
		Assert.Equal("SWRDGIFT", sword.coupon);
		Assert.Equal("player@localhost", sword.email);
		Assert.Equal(3, sword.type);
		Assert.Equal("sw_0002", sword.value);

		// No file: the table keeps what it has.
		game.getDataFromNoticeFile("Missing.xml");
		Assert.Equal(2, game.NoticeTableFile.Table.Rows.Length);
	}
}
