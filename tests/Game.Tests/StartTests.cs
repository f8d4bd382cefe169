/*
 * Starts the game from its first scene, against either a local CDN folder or an address expected
 * to be unreachable. It then reads back the tables the managers hold and the settings written to
 * VolatileData.dat in a fresh temporary save folder. The first test starts twice on the same save,
 * so the second start shows which settings carry over.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	static string NewSave()
	{
		// The N format gives 32 hex digits, so each call gets its own folder.
		string save = Path.Combine(Path.GetTempPath(), "game-start-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(save);
		Host.Reset();
		Host.SetDataPath(Path.Combine(save, "Data"));
		return save;
	}

	[Fact]
	public void IntroDownloadsTheTablesAndLoadsTheTownAndTheNextStartReadsItsSettings()
	{
		string save = NewSave();
		FirstScene.Build(FirstScene.LocalCdn(AppContext.BaseDirectory));

		Assert.True(FirstScene.Play());
		Assert.Equal("tribute_cdn_01", CGameSystemManager.Instance.PrincesstableFile.Table.Rows[0].item);
		Assert.True(File.Exists(Path.Combine(save, "NoticeTable.xml")));
		Assert.Equal("1", Setting(save, "prinver"));
		Assert.Equal("en", Setting(save, "iso"));

		Host.Reset();
		Host.SetDataPath(Path.Combine(save, "Data"));
		FirstScene.Build(FirstScene.LocalCdn(AppContext.BaseDirectory));
		Assert.True(FirstScene.Play(30));
		Assert.Equal("en", CTransLateSystemManager.Instance.laniso);
		Assert.Equal("tribute_cdn_01", CGameSystemManager.Instance.PrincesstableFile.Table.Rows[0].item);
	}

	[Fact]
	public void UnreachableCdnStillStartsWithTheTablesItHas()
	{
		string save = NewSave();
		FirstScene.Build("http://127.0.0.1:9/");

		Assert.True(FirstScene.Play());
		// tribute_build_01 marks the table built into the game, not a downloaded one.
		Assert.Equal("tribute_build_01", CGameSystemManager.Instance.PrincesstableFile.Table.Rows[0].item);
		Assert.Equal("0", Setting(save, "prinver"));
	}

	static string Setting(string save, string key)
	{
		return JsonParser.jsonReader(File.ReadAllText(Path.Combine(save, "VolatileData.dat")))[key].ToString();
	}
}
